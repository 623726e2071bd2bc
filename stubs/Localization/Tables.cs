// Stand-in for Unity Localization's string tables (the package is not available here): a table holds,
// for one locale, the entries read from the data files; an entry keeps its text, its smart flag, its
// metadata and its parsed smart format.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Localization.Metadata;
using UnityEngine.Localization.Pseudo;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.SmartFormat.Core.Parsing;
using UnityEngine.Localization.SmartFormat.PersistentVariables;

namespace UnityEngine.Localization.Tables
{
	public class TableEntry
	{
		public string Key { get; internal set; }
		public string Value { get; set; }
		public List<IMetadata> MetadataEntries { get; } = new List<IMetadata>();
		public void AddMetadata(IMetadata metadata) => MetadataEntries.Add(metadata);
	}

	public class FormatCache
	{
		public Format Format { get; internal set; }
	}

	public class StringTableEntry : TableEntry
	{
		private FormatCache _cache;
		private string _cachedText;

		public StringTable Table { get; internal set; }
		public bool IsSmart { get; set; }

		/// <summary>The entry text parsed as a smart string.</summary>
		public FormatCache FormatCache
		{
			get
			{
				if (_cache == null || _cachedText != Value) { _cache = new FormatCache { Format = Parser.ParseFormat(Value ?? "") }; _cachedText = Value; }
				return _cache;
			}
		}

		public string GetLocalizedString(params object[] args) => GetLocalizedString(null, args, null);

		/// <summary>
		/// The pseudoLocale argument is ignored in this stub; Unity Localization passes the result
		/// through the pseudo locale when one is given.
		/// </summary>
		public string GetLocalizedString(IFormatProvider formatProvider, IList<object> args, PseudoLocale pseudoLocale)
		{
			IFormatProvider provider = formatProvider ?? Table?.Locale?.Formatter;
			if (!IsSmart)
				return args != null && args.Count > 0 ? string.Format(provider, Value, args.ToArray()) : Value;
			return LocalizationSettings.StringDatabase.SmartFormatter.Format(provider, FormatCache.Format, args, MetadataEntries.OfType<IMetadataVariable>());
		}

		public override string ToString() => Value;
	}

	public class StringTable
	{
		private readonly Dictionary<string, StringTableEntry> _entries = new Dictionary<string, StringTableEntry>();

		public string TableCollectionName { get; }
		public Locale Locale { get; }
		public LocaleIdentifier LocaleIdentifier => Locale.Identifier;
		public int Count => _entries.Count;
		public IEnumerable<StringTableEntry> Values => _entries.Values;

		public StringTable(string collectionName, Locale locale) { TableCollectionName = collectionName; Locale = locale; }

		public StringTableEntry GetEntry(string key) => key != null && _entries.TryGetValue(key, out StringTableEntry e) ? e : null;

		public StringTableEntry AddEntry(string key, string value)
		{
			// Any value containing '{' is marked smart here; Unity Localization's AddEntry leaves
			// IsSmart false until it is set.
			var entry = new StringTableEntry { Key = key, Value = value, Table = this, IsSmart = value != null && value.Contains('{') };
			_entries[key] = entry;
			return entry;
		}

		public override string ToString() => $"{TableCollectionName}({Locale?.Identifier.Code})";
	}
}
