// Stand-in for Unity Localization's LocalizationSettings and string database (the package is not
// available here). What the editor keeps in the settings asset comes from data files beside the
// assembly: Localization/Settings.json (locales, extra formatter types, persistent variable groups)
// and one Localization/<Table>.json per table: { "Key": { "en": "text", "fr": { "Text": "texte",
// "Metadata": { "Namespace.Type, Assembly": "value" } } } }. A text with '{' is a smart string.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Localization.Metadata;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.Localization.SmartFormat.Extensions;
using UnityEngine.Localization.SmartFormat.PersistentVariables;
using UnityEngine.Localization.Tables;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.StandIn;

namespace UnityEngine.Localization.Settings
{
	public class LocalesProvider
	{
		public List<Locale> Locales { get; } = new List<Locale>();
		public Locale GetLocale(string code) => Locales.FirstOrDefault(l => l.Identifier.Code == code);
	}

	public class LocalizationSettings : ScriptableObject
	{
		private static LocalizationSettings _instance;
		private Locale _selected;
		private AsyncOperationHandle<LocalizationSettings> _init;
		private bool _initStarted;
		private Action<Locale> _selectedLocaleChanged;

		/// <summary>Stand-in only: the folder of the data files (default: Localization beside the assembly).</summary>
		public static string DataFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Localization");

		private static LocalizationSettings Instance => _instance ??= Load();

		private readonly LocalesProvider _locales = new LocalesProvider();
		private readonly LocalizedStringDatabase _database = new LocalizedStringDatabase();

		public static LocalesProvider AvailableLocales => Instance._locales;
		public static LocalizedStringDatabase StringDatabase => Instance._database;

		/// <summary>Completes on the next frame, once the settings are loaded; as in Unity, the start locale's selection is then announced.</summary>
		public static AsyncOperationHandle<LocalizationSettings> InitializationOperation
		{
			get
			{
				LocalizationSettings s = Instance;
				if (!s._initStarted)
				{
					s._initStarted = true;
					s._init = AsyncOperationHandle<LocalizationSettings>.Create();
					Engine.PostToMain(() => { s._init.Complete(s); s._selectedLocaleChanged?.Invoke(s._selected); });
				}
				return s._init;
			}
		}

		public static Locale SelectedLocale
		{
			get => Instance._selected;
			set
			{
				LocalizationSettings s = Instance;
				if (s._selected == value) return;
				s._selected = value;
				s._selectedLocaleChanged?.Invoke(value);
			}
		}

		public static event Action<Locale> SelectedLocaleChanged
		{
			add => Instance._selectedLocaleChanged += value;
			remove => Instance._selectedLocaleChanged -= value;
		}

		/// <summary>Forgets the loaded settings (the engine stand-in calls this on Reset).</summary>
		internal static void ResetState()
		{
			_instance = null;
			PersistentVariablesSource.ResetState();
		}

		private static LocalizationSettings Load()
		{
			var s = CreateInstance<LocalizationSettings>();
			SmartFormatter formatter = s._database.SmartFormatter;
			var variables = new PersistentVariablesSource();
			formatter.SourceExtensions.Add(variables);
			formatter.FormatterExtensions.Add(new PluralLocalizationFormatter());
			formatter.FormatterExtensions.Add(new ChooseFormatter());
			string path = Path.Combine(DataFolder, "Settings.json");
			if (File.Exists(path))
			{
				using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path));
				JsonElement root = doc.RootElement;
				if (root.TryGetProperty("Locales", out JsonElement locales))
					foreach (JsonElement code in locales.EnumerateArray()) s._locales.Locales.Add(Locale.CreateLocale(code.GetString()));
				if (root.TryGetProperty("Formatters", out JsonElement formatters))
					foreach (JsonElement type in formatters.EnumerateArray())
						formatter.FormatterExtensions.Add((SmartFormat.Core.Extensions.IFormatter)Activator.CreateInstance(FindType(type.GetString())));
				if (root.TryGetProperty("Variables", out JsonElement groups))
					foreach (JsonProperty group in groups.EnumerateObject()) variables.Add(group.Name, ReadGroup(group.Value));
			}
			formatter.FormatterExtensions.Add(new DefaultFormatter());
			string language = Application.systemLanguage.ToString();
			// Only Application.systemLanguage is matched, by the locale's English name, and
			// otherwise the first listed locale is used, whereas Unity runs its configurable list
			// of startup locale selectors to choose the start locale.
			s._selected = s._locales.Locales.FirstOrDefault(l => l.Identifier.CultureInfo.EnglishName == language) ?? s._locales.Locales.FirstOrDefault();
			return s;
		}

		private static VariablesGroupAsset ReadGroup(JsonElement element)
		{
			var group = CreateInstance<VariablesGroupAsset>();
			foreach (JsonProperty p in element.EnumerateObject())
			{
				switch (p.Value.ValueKind)
				{
					case JsonValueKind.Object: group.Add(p.Name, new NestedVariablesGroup { Value = ReadGroup(p.Value) }); break;
					case JsonValueKind.Number: group.Add(p.Name, new IntVariable { Value = p.Value.GetInt32() }); break;
					case JsonValueKind.True: case JsonValueKind.False: group.Add(p.Name, new BoolVariable { Value = p.Value.GetBoolean() }); break;
					default: group.Add(p.Name, new StringVariable { Value = p.Value.GetString() }); break;
				}
			}
			return group;
		}

		internal static Type FindType(string name) =>
			Type.GetType(name) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name.Split(',')[0].Trim())).FirstOrDefault(t => t != null)
			?? throw new TypeLoadException("Localization data names an unknown type: " + name);
	}

	public class LocalizedStringDatabase
	{
		private readonly Dictionary<(string table, string locale), StringTable> _tables = new Dictionary<(string, string), StringTable>();

		public struct TableEntryResult
		{
			public StringTableEntry Entry { get; }
			public StringTable Table { get; }
			public TableEntryResult(StringTableEntry entry, StringTable table) { Entry = entry; Table = table; }
		}

		public SmartFormatter SmartFormatter { get; } = new SmartFormatter();

		/// <summary>The table for the locale (default: the selected one), or null when no data file has it.</summary>
		public StringTable GetTable(TableReference tableReference, Locale locale = null)
		{
			string name = tableReference.TableCollectionName;
			if (string.IsNullOrEmpty(name)) throw new ArgumentException("Empty table reference");
			locale ??= LocalizationSettings.SelectedLocale;
			if (locale == null) return null;
			if (_tables.TryGetValue((name, locale.Identifier.Code), out StringTable table)) return table;
			string path = Path.Combine(LocalizationSettings.DataFolder, name + ".json");
			if (File.Exists(path)) table = Read(name, locale, path);
			_tables[(name, locale.Identifier.Code)] = table;
			return table;
		}

		public AsyncOperationHandle<IList<StringTable>> GetAllTables(Locale locale = null)
		{
			IList<StringTable> tables = Directory.Exists(LocalizationSettings.DataFolder)
				? Directory.GetFiles(LocalizationSettings.DataFolder, "*.json").Select(Path.GetFileNameWithoutExtension)
					.Where(n => n != "Settings").OrderBy(n => n).Select(n => GetTable(n, locale)).Where(t => t != null).ToList()
				: new List<StringTable>();
			// The handle is already complete when it is returned, while Unity loads the tables
			// asynchronously, so callers there may have to wait for completion.
			var handle = AsyncOperationHandle<IList<StringTable>>.Create();
			handle.Complete(tables);
			return handle;
		}

		public TableEntryResult GetTableEntry(TableReference tableReference, TableEntryReference tableEntryReference, Locale locale = null)
		{
			StringTable table = GetTable(tableReference, locale);
			return new TableEntryResult(table?.GetEntry(tableEntryReference.Key), table);
		}

		public string GetLocalizedString(TableReference tableReference, TableEntryReference tableEntryReference, params object[] arguments) =>
			GetLocalizedString(tableReference, tableEntryReference, arguments, null);

		/// <summary>The entry's text, formatted; a missing entry gives Unity's "No translation found" text and a warning.</summary>
		public string GetLocalizedString(TableReference tableReference, TableEntryReference tableEntryReference, IList<object> arguments, Locale locale)
		{
			if (string.IsNullOrEmpty(tableEntryReference.Key)) throw new ArgumentException("Empty table entry reference");
			StringTableEntry entry = GetTableEntry(tableReference, tableEntryReference, locale).Entry;
			if (entry != null) return entry.GetLocalizedString(null, arguments, null);
			string missing = $"No translation found for '{tableEntryReference.Key}' in {tableReference.TableCollectionName}";
			Debug.LogWarning(missing);
			return missing;
		}

		private static StringTable Read(string name, Locale locale, string path)
		{
			var table = new StringTable(name, locale);
			using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path));
			foreach (JsonProperty entry in doc.RootElement.EnumerateObject())
			{
				// An entry with no text for this locale is left out of the table and no fallback
				// locale is tried, unlike Unity, whose string database can be set to fall back to
				// another locale's table.
				if (!entry.Value.TryGetProperty(locale.Identifier.Code, out JsonElement text)) continue;
				if (text.ValueKind == JsonValueKind.String) { table.AddEntry(entry.Name, text.GetString()); continue; }
				StringTableEntry e = table.AddEntry(entry.Name, text.GetProperty("Text").GetString());
				if (text.TryGetProperty("Metadata", out JsonElement metadata))
					foreach (JsonProperty m in metadata.EnumerateObject()) e.AddMetadata(CreateMetadata(m.Name, m.Value.GetString()));
			}
			return table;
		}

		/// <summary>A metadata object of the named type; a variable gets the value (enum names parsed).</summary>
		private static IMetadata CreateMetadata(string typeName, string value)
		{
			Type type = LocalizationSettings.FindType(typeName);
			object metadata = Activator.CreateInstance(type);
			PropertyInfo valueProp = type.GetProperty("Value");
			if (valueProp != null && value != null)
			{
				Type t = valueProp.PropertyType;
				valueProp.SetValue(metadata, t.IsEnum ? Enum.Parse(t, value) : Convert.ChangeType(value, t, System.Globalization.CultureInfo.InvariantCulture));
			}
			return (IMetadata)metadata;
		}
	}
}
