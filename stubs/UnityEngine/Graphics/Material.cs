// Stand-in for Unity's Shader and Material (UnityEngine is not available here): named properties,
// keywords and render queue held as values; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
		/// <summary>
		/// Any name gives a new shader here, while Unity's Shader.Find gives null for a shader it
		/// does not know.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
		public static int PropertyToID(string name)
		{
			if (!_ids.TryGetValue(name, out int id)) _ids[name] = id = _ids.Count + 1;
			return id;
		}
	}

	public class Material : Object
	{
		private readonly Dictionary<int, object> _values = new Dictionary<int, object>();
		private readonly HashSet<string> _keywords = new HashSet<string>();
		private readonly Dictionary<string, string> _tags = new Dictionary<string, string>();

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = -1;

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			renderQueue = source.renderQueue;
			foreach (var p in source._values) _values[p.Key] = p.Value;
			_keywords.UnionWith(source._keywords);
			foreach (var p in source._tags) _tags[p.Key] = p.Value;
		}

		private T Get<T>(int id, T fallback) => _values.TryGetValue(id, out object v) && v is T t ? t : fallback;

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public void SetColor(string name, Color value) => _values[Shader.PropertyToID(name)] = value;
		public void SetColor(int id, Color value) => _values[id] = value;
		public Color GetColor(string name) => Get(Shader.PropertyToID(name), Color.white);
		public Color GetColor(int id) => Get(id, Color.white);
		public void SetFloat(string name, float value) => _values[Shader.PropertyToID(name)] = value;
		public void SetFloat(int id, float value) => _values[id] = value;
		public float GetFloat(string name) => Get(Shader.PropertyToID(name), 0f);
		public float GetFloat(int id) => Get(id, 0f);
		public void SetInt(string name, int value) => SetFloat(name, value);
		public int GetInt(string name) => (int)GetFloat(name);
		public void EnableKeyword(string keyword) => _keywords.Add(keyword);
		public void DisableKeyword(string keyword) => _keywords.Remove(keyword);
		public bool IsKeywordEnabled(string keyword) => _keywords.Contains(keyword);
		public void SetOverrideTag(string tag, string val) => _tags[tag] = val;
		/// <summary>
		/// Only tags set with SetOverrideTag are found and searchFallbacks is ignored; Unity also
		/// reads the shader's own tags.
		/// </summary>
		public string GetTag(string tag, bool searchFallbacks, string defaultValue = "") => _tags.TryGetValue(tag, out string v) ? v : defaultValue;
	}
}
