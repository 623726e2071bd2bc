// Stand-in for Unity's TerrainData (UnityEngine is not available here): height, splat (alphamap), detail and
// tree data held in arrays, read and written by rectangle as Unity does ([y, x] order, y along the terrain's z).
using System;

namespace UnityEngine
{
	public class TerrainData : Object
	{
		private int _heightRes = 33;
		private float[] _heights = new float[33 * 33];
		private int _alphaRes = 16;
		private float[] _alphamaps = new float[0];
		private TerrainLayer[] _terrainLayers = new TerrainLayer[0];
		private int _detailRes;
		private int[][] _details = new int[0][];
		private DetailPrototype[] _detailPrototypes = new DetailPrototype[0];
		private TreeInstance[] _trees = new TreeInstance[0];

		public Vector3 size { get; set; } = new Vector3(1000f, 600f, 1000f);

		/// <summary>
		/// Any resolution is stored as given and the heights are reset to zero, while Unity clamps
		/// the value to its allowed range and rounds it to a power of two plus one.
		/// </summary>
		public int heightmapResolution { get => _heightRes; set { _heightRes = value; _heights = new float[value * value]; } }

		public int alphamapResolution { get => _alphaRes; set { _alphaRes = value; _alphamaps = new float[value * value * alphamapLayers]; } }
		public int alphamapWidth => _alphaRes;
		public int alphamapHeight => _alphaRes;
		public int alphamapLayers => _terrainLayers.Length;
		public TerrainLayer[] terrainLayers
		{
			get => (TerrainLayer[])_terrainLayers.Clone();
			set { _terrainLayers = (TerrainLayer[])value.Clone(); _alphamaps = new float[_alphaRes * _alphaRes * value.Length]; }
		}

		public int detailWidth => _detailRes;
		public int detailHeight => _detailRes;
		public DetailPrototype[] detailPrototypes
		{
			get => (DetailPrototype[])_detailPrototypes.Clone();
			set { _detailPrototypes = (DetailPrototype[])value.Clone(); Array.Resize(ref _details, value.Length); for (int i = 0; i < value.Length; i++) _details[i] ??= new int[_detailRes * _detailRes]; }
		}
		/// <summary>
		/// The per-patch resolution is ignored here, while Unity uses it to split detail data into
		/// patches; every existing detail layer is cleared to zero.
		/// </summary>
		public void SetDetailResolution(int detailResolution, int resolutionPerPatch)
		{
			_detailRes = detailResolution;
			for (int i = 0; i < _details.Length; i++) _details[i] = new int[detailResolution * detailResolution];
		}

		public TreeInstance[] treeInstances { get => (TreeInstance[])_trees.Clone(); set => _trees = (TreeInstance[])value.Clone(); }

		private static void Check(int x, int y, int w, int h, int res)
		{
			if (x < 0 || y < 0 || w < 0 || h < 0 || x + w > res || y + h > res)
				throw new ArgumentException($"Rectangle ({x}, {y}, {w}, {h}) lies outside the {res}x{res} map.");
		}

		public float[,] GetHeights(int xBase, int yBase, int width, int height)
		{
			Check(xBase, yBase, width, height, _heightRes);
			var r = new float[height, width];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++) r[y, x] = _heights[(yBase + y) * _heightRes + xBase + x];
			return r;
		}
		public void SetHeights(int xBase, int yBase, float[,] heights)
		{
			Check(xBase, yBase, heights.GetLength(1), heights.GetLength(0), _heightRes);
			for (int y = 0; y < heights.GetLength(0); y++)
				for (int x = 0; x < heights.GetLength(1); x++) _heights[(yBase + y) * _heightRes + xBase + x] = heights[y, x];
		}

		public float[,,] GetAlphamaps(int x, int y, int width, int height)
		{
			Check(x, y, width, height, _alphaRes);
			int layers = alphamapLayers;
			var r = new float[height, width, layers];
			for (int j = 0; j < height; j++)
				for (int i = 0; i < width; i++)
					for (int l = 0; l < layers; l++) r[j, i, l] = _alphamaps[((y + j) * _alphaRes + x + i) * layers + l];
			return r;
		}
		public void SetAlphamaps(int x, int y, float[,,] map)
		{
			int layers = alphamapLayers;
			if (map.GetLength(2) != layers) throw new ArgumentException("The alphamap's layer count must equal alphamapLayers.");
			Check(x, y, map.GetLength(1), map.GetLength(0), _alphaRes);
			for (int j = 0; j < map.GetLength(0); j++)
				for (int i = 0; i < map.GetLength(1); i++)
					for (int l = 0; l < layers; l++) _alphamaps[((y + j) * _alphaRes + x + i) * layers + l] = map[j, i, l];
		}

		public int[,] GetDetailLayer(int xBase, int yBase, int width, int height, int layer)
		{
			Check(xBase, yBase, width, height, _detailRes);
			var r = new int[height, width];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++) r[y, x] = _details[layer][(yBase + y) * _detailRes + xBase + x];
			return r;
		}
		public void SetDetailLayer(int xBase, int yBase, int layer, int[,] details)
		{
			Check(xBase, yBase, details.GetLength(1), details.GetLength(0), _detailRes);
			for (int y = 0; y < details.GetLength(0); y++)
				for (int x = 0; x < details.GetLength(1); x++) _details[layer][(yBase + y) * _detailRes + xBase + x] = details[y, x];
		}
	}
}
