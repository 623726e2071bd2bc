// Stand-in for Unity Localization's Locale, LocaleIdentifier and LocalizedString (the package is not
// available here): a locale is a culture; a LocalizedString reads its table entry for the selected
// locale and, while someone listens to StringChanged, tells them again when the locale or a variable changes.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.SmartFormat.Extensions;

namespace UnityEngine.Localization
{
	[Serializable]
	public struct LocaleIdentifier
	{
		public string Code { get; }
		public CultureInfo CultureInfo { get; }
		public LocaleIdentifier(string code) { Code = code; CultureInfo = new CultureInfo(code); }
		public override string ToString() => Code;
	}

	public class Locale : ScriptableObject
	{
		public LocaleIdentifier Identifier { get; set; }
		public string LocaleName => Identifier.CultureInfo.EnglishName;
		public IFormatProvider Formatter => Identifier.CultureInfo;

		public static Locale CreateLocale(string code)
		{
			var locale = CreateInstance<Locale>();
			locale.Identifier = new LocaleIdentifier(code);
			locale.name = locale.LocaleName;
			return locale;
		}

		public override string ToString() => $"{LocaleName} ({Identifier.Code})";
	}

	/// <summary>The name the editor shows for a type (e.g. a formatter).</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class DisplayNameAttribute : Attribute
	{
		public string Name { get; }
		public DisplayNameAttribute(string name) { Name = name; }
	}

	[Serializable]
	public struct TableReference
	{
		public string TableCollectionName { get; }
		public TableReference(string name) { TableCollectionName = name; }
		public static implicit operator TableReference(string name) => new TableReference(name);
		public override string ToString() => TableCollectionName;
	}

	[Serializable]
	public struct TableEntryReference
	{
		public string Key { get; }
		public TableEntryReference(string key) { Key = key; }
		public static implicit operator TableEntryReference(string key) => new TableEntryReference(key);
		public override string ToString() => Key;
	}

	[Serializable]
	public class LocalizedString
	{
		public delegate void ChangeHandler(string value);

		private TableReference _table;
		private TableEntryReference _entry;
		private ChangeHandler _changed;

		public LocalizedString() { }
		public LocalizedString(TableReference tableReference, TableEntryReference entryReference)
		{
			_table = tableReference; _entry = entryReference;
		}

		public TableReference TableReference { get => _table; set { _table = value; RefreshString(); } }
		public TableEntryReference TableEntryReference { get => _entry; set { _entry = value; RefreshString(); } }
		public IList<object> Arguments { get; set; }
		public bool IsEmpty => string.IsNullOrEmpty(_table.TableCollectionName) || string.IsNullOrEmpty(_entry.Key);


		public string GetLocalizedString() => GetLocalizedString(Arguments);
		public string GetLocalizedString(params object[] arguments) => GetLocalizedString((IList<object>)arguments);
		private string GetLocalizedString(IList<object> arguments) =>
			LocalizationSettings.StringDatabase.GetLocalizedString(_table, _entry, arguments, LocalizationSettings.SelectedLocale);

		/// <summary>Listeners get the string at once, then again whenever it may have changed.</summary>
		public event ChangeHandler StringChanged
		{
			add
			{
				if (_changed == null)
				{
					LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged;
					PersistentVariablesSource.VariablesChanged += OnVariablesChanged;
				}
				_changed += value;
				if (!IsEmpty) value(GetLocalizedString());
			}
			remove
			{
				_changed -= value;
				if (_changed != null) return;
				LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged;
				PersistentVariablesSource.VariablesChanged -= OnVariablesChanged;
			}
		}

		private void OnLocaleChanged(Locale locale) => RefreshString();
		private void OnVariablesChanged() => RefreshString();

		/// <summary>Sends the current string to the StringChanged listeners; false when there are none.</summary>
		public bool RefreshString()
		{
			if (_changed == null || IsEmpty) return false;
			_changed(GetLocalizedString());
			return true;
		}

		public override string ToString() => $"{_table}/{_entry}";
	}
}

namespace UnityEngine.Localization.Pseudo
{
	/// <summary>A locale that marks texts for layout checks; the stand-in writes them unchanged.</summary>
	public class PseudoLocale : Locale { }
}

namespace UnityEngine.Localization.PropertyVariants
{
	/// <summary>Localizes component properties per locale in the editor; the project only imports its namespace.</summary>
	public class GameObjectLocalizer : MonoBehaviour { }
}
