// Stand-in for Unity Localization's persistent variables (the package is not available here): typed
// variables and groups that smart strings read by name; changing a value refreshes the live strings.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Localization.Metadata;
using UnityEngine.Localization.SmartFormat.Core.Extensions;
using UnityEngine.Localization.SmartFormat.Extensions;

namespace UnityEngine.Localization.SmartFormat.PersistentVariables
{
	public interface IVariable
	{
		object GetSourceValue(ISelectorInfo selector);
	}

	public interface IVariableGroup
	{
		bool TryGetValue(string key, out IVariable value);
	}

	public interface IVariableValueChanged : IVariable
	{
		event Action<IVariable> ValueChanged;
	}

	/// <summary>A variable that lives on a table entry as metadata, read under VariableName.</summary>
	public interface IMetadataVariable : IMetadata
	{
		string VariableName { get; }
		object GetSourceValue(ISelectorInfo selector);
	}

	[Serializable]
	public class Variable<T> : IVariableValueChanged
	{
		[SerializeField] private T m_Value;

		public event Action<IVariable> ValueChanged;

		public T Value
		{
			get => m_Value;
			set
			{
				if (EqualityComparer<T>.Default.Equals(m_Value, value)) return;
				m_Value = value;
				ValueChanged?.Invoke(this);
				PersistentVariablesSource.NotifyChanged();
			}
		}

		public object GetSourceValue(ISelectorInfo selector) => Value;
		public override string ToString() => Value?.ToString();
	}

	[Serializable] public class StringVariable : Variable<string> { }
	[Serializable] public class IntVariable : Variable<int> { }
	[Serializable] public class BoolVariable : Variable<bool> { }

	/// <summary>A group of named variables.</summary>
	public class VariablesGroupAsset : ScriptableObject, IVariableGroup, IEnumerable<KeyValuePair<string, IVariable>>
	{
		private readonly Dictionary<string, IVariable> _variables = new Dictionary<string, IVariable>();

		public int Count => _variables.Count;
		public IEnumerable<string> Keys => _variables.Keys;
		public IVariable this[string name]
		{
			get => _variables[name];
			set { _variables[name] = value; PersistentVariablesSource.NotifyChanged(); }
		}
		public void Add(string name, IVariable variable) => _variables.Add(name, variable);
		public bool Remove(string name) => _variables.Remove(name);
		public bool ContainsKey(string name) => _variables.ContainsKey(name);
		public bool TryGetValue(string name, out IVariable value) => _variables.TryGetValue(name, out value);
		public IEnumerator<KeyValuePair<string, IVariable>> GetEnumerator() => _variables.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>A variable whose value is another group, so selectors can go down: Story.Characters.Player.Name.</summary>
	[Serializable]
	public class NestedVariablesGroup : Variable<VariablesGroupAsset> { }
}
