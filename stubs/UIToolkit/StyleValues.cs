// Stand-in for UI Toolkit's style values (UnityEngine.UIElements; UnityEngine is not available here): a value,
// or a keyword when none is set.
namespace UnityEngine.UIElements
{
	public enum StyleKeyword { Undefined, Null, Auto, None, Initial }

	public struct StyleEnum<T> where T : struct, System.IConvertible
	{
		public T value;
		public StyleKeyword keyword;
		public static implicit operator StyleEnum<T>(T pValue) => new StyleEnum<T> { value = pValue };
		public static implicit operator StyleEnum<T>(StyleKeyword pKeyword) => new StyleEnum<T> { keyword = pKeyword };
	}

	public struct StyleLength
	{
		/// <summary>
		/// A plain float here, unlike Unity's StyleLength, whose value is a Length carrying a unit.
		/// </summary>
		public float value;
		public StyleKeyword keyword;
		public static implicit operator StyleLength(float pValue) => new StyleLength { value = pValue };
		public static implicit operator StyleLength(StyleKeyword pKeyword) => new StyleLength { keyword = pKeyword };
	}

	public struct StyleFloat
	{
		public float value;
		public StyleKeyword keyword;
		public static implicit operator StyleFloat(float pValue) => new StyleFloat { value = pValue };
		public static implicit operator StyleFloat(StyleKeyword pKeyword) => new StyleFloat { keyword = pKeyword };
	}
}
