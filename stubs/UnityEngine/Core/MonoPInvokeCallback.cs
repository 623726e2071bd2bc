// Stand-in for Unity's AOT.MonoPInvokeCallbackAttribute (UnityEngine is not available here): marks a static
// method that native code calls back; nothing to do without an AOT compiler.
using System;

namespace AOT
{
	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type) { }
	}
}
