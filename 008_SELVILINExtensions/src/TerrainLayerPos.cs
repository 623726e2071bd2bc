using System.Collections.Generic;
using UnityEngine;

namespace SELVILIN.Extensions
{
    /// <summary>
    /// A terrain layer and the positions (world x, z) where a scan found it dominant.
    /// </summary>
    public class TerrainLayerPos
    {
        public TerrainLayer Layer;

        public List<Vector2> Pos = new List<Vector2>();

        public TerrainLayerPos(TerrainLayer pLayer)
        {
            Layer = pLayer;
        }
    }
}
