// Stand-in for the ink runtime's Story (inkle's Ink.Runtime): each call is handed to an inkjs story
// run inside Jint (see InkJs.cs); externals, variables, observers, choices and flows map one to one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Jint;
using Jint.Native;

namespace Ink.Runtime
{
	public class Story
	{
		public delegate void VariableObserver(string variableName, object newValue);

		internal readonly InkJs Js;
		internal readonly JsValue Obj;
		readonly Dictionary<string, VariableObserver> _observers = new();

		public Story(string jsonString)
		{
			Js = new InkJs();
			Obj = Js.New("Story", jsonString);
			variablesState = new VariablesState(this);
			state = new StoryState(this);
		}

		internal Story(InkJs pJs, JsValue pStory)
		{
			Js = pJs;
			Obj = pStory;
			variablesState = new VariablesState(this);
			state = new StoryState(this);
		}

		public VariablesState variablesState { get; }
		public StoryState state { get; }

		public bool canContinue => Obj.Get("canContinue").AsBoolean();

		public string Continue() => Call("Continue").AsString();

		/// <summary>
		/// Each read builds new Choice objects from the inkjs list. Ink's currentChoices hands back
		/// the story state's own Choice instances instead.
		/// </summary>
		public List<Choice> currentChoices => Obj.Get("currentChoices").AsArray()
			.Select(c => new Choice { text = c.Get("text").AsString(), index = (int)c.Get("index").AsNumber() }).ToList();

		public void ChooseChoiceIndex(int choiceIdx) => Call("ChooseChoiceIndex", choiceIdx);

		public void ChoosePathString(string path, bool resetCallstack = true, params object[] arguments)
			=> Call("ChoosePathString", path, resetCallstack, Args(arguments));

		public void SwitchFlow(string flowName) => Call("SwitchFlow", flowName);
		public void SwitchToDefaultFlow() => Call("SwitchToDefaultFlow");
		public void RemoveFlow(string flowName) => Call("RemoveFlow", flowName);

		public object EvaluateFunction(string functionName, params object[] arguments)
			=> Js.FromJs(Call("EvaluateFunction", functionName, Args(arguments)), this);

		/// <summary>Binds an EXTERNAL to any Action or Func: ink's arguments are coerced to its parameter types.</summary>
		public void BindExternalFunction(string funcName, Delegate func, bool lookaheadSafe = false)
		{
			var lTypes = func.GetType().GetMethod("Invoke").GetParameters().Select(p => p.ParameterType).ToArray();
			Call("BindExternalFunctionGeneral", funcName, Js.Function(a =>
			{
				var lArgs = a[0].AsArray();
				var lValues = lTypes.Select((t, i) => InkJs.Coerce(Js.FromJs(lArgs[(uint)i], this), t)).ToArray();
				try { return Js.ToJs(func.DynamicInvoke(lValues)); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			}), lookaheadSafe);
		}

		public void UnbindExternalFunction(string funcName) => Call("UnbindExternalFunction", funcName);

		public void ObserveVariable(string variableName, VariableObserver observer)
		{
			if (!_observers.ContainsKey(variableName))
			{
				Call("ObserveVariable", variableName, Js.Function(a =>
				{
					_observers[variableName]?.Invoke(variableName, variablesState[variableName]);
					return JsValue.Undefined;
				}));
				_observers[variableName] = null;
			}
			_observers[variableName] += observer;
		}

		/// <summary>Removes this observer (or all when null) from this variable (or from all when null).</summary>
		public void RemoveVariableObserver(VariableObserver observer = null, string specificVariableName = null)
		{
			foreach (var lName in _observers.Keys.Where(k => specificVariableName == null || k == specificVariableName).ToList())
				_observers[lName] = observer == null ? null : _observers[lName] - observer;
		}

		JsValue Args(object[] pArgs) => new JsArray(Js.Engine, (pArgs ?? Array.Empty<object>()).Select(Js.ToJs).ToArray());

		internal JsValue Call(string pMethod, params object[] pArgs) => Js.Call(Obj, pMethod, pArgs.Select(Js.ToJs).ToArray());
	}

	public class Choice
	{
		/// <summary>
		/// Only text and index are carried here. Ink's Choice also has fields such as sourcePath
		/// and targetPath.
		/// </summary>
		public string text;
		public int index;
	}

	/// <summary>The story's global variables, read and written by name.</summary>
	public class VariablesState
	{
		readonly Story _story;
		internal VariablesState(Story pStory) { _story = pStory; }

		JsValue Js => _story.Obj.Get("variablesState");

		/// <summary>
		/// Only this indexer is given here. Ink's VariablesState also enumerates the global
		/// variable names and has further members.
		/// </summary>
		public object this[string variableName]
		{
			get
			{
				var lValue = _story.Js.Call(Js, "GetVariableWithName", variableName);
				return lValue.IsNull() || lValue.IsUndefined() ? null
					: _story.Js.FromJs(lValue.Get("valueObject"), _story, (int)lValue.Get("valueType").AsNumber());
			}
			set => _story.Js.Call(Js, "$", variableName, _story.Js.ToJs(value));
		}
	}

	/// <summary>
	/// Only visit counts and the current pointer are given here. Ink's StoryState also saves and
	/// loads JSON and holds the turn index and the current output.
	/// </summary>
	public class StoryState
	{
		readonly Story _story;
		internal StoryState(Story pStory) { _story = pStory; }

		JsValue Js => _story.Obj.Get("state");

		public int VisitCountAtPathString(string pathString) => (int)_story.Js.Call(Js, "VisitCountAtPathString", pathString).AsNumber();

		public int VisitCountForContainer(Container container) => (int)_story.Js.Call(Js, "VisitCountForContainer", container.Js).AsNumber();

		public Pointer currentPointer
		{
			get
			{
				var lPointer = _story.Js.Call(Js.Get("currentPointer"), "copy");
				return new Pointer(lPointer, new Container(lPointer.Get("container")), (int)lPointer.Get("index").AsNumber());
			}
			set => Js.AsObject().Set("currentPointer", value.Js);
		}
	}

	public struct Pointer
	{
		internal readonly JsValue Js;
		public Container container;
		public int index;
		internal Pointer(JsValue pJs, Container pContainer, int pIndex) { Js = pJs; container = pContainer; index = pIndex; }
	}

	public class Container
	{
		internal readonly JsValue Js;
		internal Container(JsValue pJs) { Js = pJs; }
		public string name => Js.IsNull() ? null : Js.Get("name") is var n && n.IsString() ? n.AsString() : null;
	}
}
