/*
 * Static helpers for Unity terrain data, 2D arrays and points. RotateData clones a TerrainData,
 * remaps its height, splat and detail grids, and turns its tree positions about the terrain
 * centre. It uses RotatePointAroundPivotAndAxis to turn each point, which Rotate2DArray also uses.
 * Scan walks a grid of world x/z points over a terrain. At each point it asks TerrainLayerAtPos
 * for the strongest layer and groups the points by the layers the caller asked for.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace SELVILIN.Extensions
{
    public static class TerrainExtensions
    {
        /// <summary>
        /// Returns a clone made with Object.Instantiate, so the source asset is never written to.
        /// The height, alphamap and detail grids use one fixed index remap: the value at [x, y]
        /// goes to [res-1-y, x]. With a resolution of 513, [0, 0] goes to [512, 0] and [0, 512]
        /// goes to [0, 0]. Only the tree positions use pYRotValue.
        /// </summary>
        public static TerrainData RotateData(this TerrainData pTerrainData, float pYRotValue)
        {
            var lResultData = Object.Instantiate(pTerrainData);

            var heights = pTerrainData.GetHeights(0, 0, pTerrainData.heightmapResolution, pTerrainData.heightmapResolution);
            var transHeights = new float[heights.GetLength(0), heights.GetLength(1)];

            for (int y = 0; y < pTerrainData.heightmapResolution; y++)
            {
                for (int x = 0; x < pTerrainData.heightmapResolution; x++)
                {
                    transHeights[(pTerrainData.heightmapResolution - 1) - y, x] = heights[x, y];
                }
            }

            lResultData.SetHeights(0, 0, transHeights);

            var alphaMaps = pTerrainData.GetAlphamaps(0, 0, pTerrainData.alphamapWidth, pTerrainData.alphamapHeight);
            var transAlphaMaps = new float[alphaMaps.GetLength(0), alphaMaps.GetLength(1), alphaMaps.GetLength(2)];
            for (int y = 0; y < pTerrainData.alphamapHeight; y++)
            {
                for (int x = 0; x < pTerrainData.alphamapWidth; x++)
                {
                    // The inner loop counts layers from terrainLayers.Length, which sets how many
                    // splat channels are copied.
                    for (int z = 0; z < pTerrainData.terrainLayers.Length; z++)
                    {
                        transAlphaMaps[(pTerrainData.alphamapHeight - 1) - y, x, z] = alphaMaps[x, y, z];
                    }
                }
            }

            lResultData.SetAlphamaps(0, 0, transAlphaMaps);

            // Each detail prototype has its own int density layer, so the remap runs once per
            // prototype index.
            for (int y = 0; y < pTerrainData.detailPrototypes.Length; y++)
            {
                var details = pTerrainData.GetDetailLayer(0, 0, pTerrainData.detailWidth, pTerrainData.detailHeight, y);
                var transDetails = new int[details.GetLength(0), details.GetLength(1)];
                for (int x = 0; x < pTerrainData.detailHeight; x++)
                {
                    for (int z = 0; z < pTerrainData.detailWidth; z++)
                    {
                        transDetails[(pTerrainData.detailHeight - 1) - x, z] = details[z, x];
                    }
                }
                lResultData.SetDetailLayer(0, 0, y, transDetails);
            }

            // TreeInstance positions are normalized 0..1 across the terrain, so (0.5, 0, 0.5) is
            // the centre. With 90° about up, a tree at (1, 0, 0.5) moves to (0.5, 0, 0).
            var treeInstances = pTerrainData.treeInstances;

            for (int i = 0; i < treeInstances.Length; i++)
            {
                treeInstances[i].position = RotatePointAroundPivotAndAxis(treeInstances[i].position, new Vector3(0.5f, 0.0f, 0.5f), pYRotValue, Vector3.up);
            }
            // treeInstances gives back an array, so the edited positions take effect only when the
            // array is assigned here.
            lResultData.treeInstances = treeInstances;

            return lResultData;
        }
        
        /// <summary>
        /// Each source cell is pushed to its rounded rotated spot, so cells that nothing lands on
        /// stay default(T). For a 4x4 array turned 90° about Vector3.forward, with pivot (2, 2),
        /// the cell at j=3, i=2 goes to (1, 0), then to (0, 1), then to [2, 3].
        /// </summary>
        public static T[,] Rotate2DArray<T>(T[,] array, float rotationAngle, Vector3 rotationAxis)
        {
            int width = array.GetLength(0);
            int height = array.GetLength(1);
            T[,] rotatedArray = new T[width, height];

            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    // Convert the current index to a 3D point
                    Vector3 point = new Vector3(j, i, 0); // Z-coordinate is zero because we only have 2 dimensions

                    // Rotate the point using the provided rotation angle and axis
                    Vector3 rotatedPoint = RotatePointAroundPivotAndAxis(point, new Vector3(width / 2f, height / 2f, 0), rotationAngle, rotationAxis);

                    // Calculate the new row and column indices based on the rotated point
                    int newRow = Mathf.RoundToInt(rotatedPoint.x);
                    int newCol = Mathf.RoundToInt(rotatedPoint.y);

                    // Check if the new indices are within bounds and update the rotated array
                    if (newRow >= 0 && newRow < width && newCol >= 0 && newCol < height)
                    {
                        rotatedArray[newRow, newCol] = array[j, i];
                    }
                }
            }

            return rotatedArray;
        }
        
        /// <summary>
        /// Moves the point into pivot-relative space, turns it by angles degrees about pAxis, then
        /// moves it back.
        /// </summary>
        public static Vector3 RotatePointAroundPivotAndAxis(this Vector3 point, Vector3 pivot, float angles, Vector3 pAxis)
        {
            return Quaternion.AngleAxis(angles, pAxis) * (point - pivot) + pivot;
        }
        
        /// <summary>
        /// Returns one TerrainLayerPos per entry in pLayersToScan, in input order. Each holds the
        /// world x/z points (y is world z) where that layer had the largest weight.
        /// </summary>
        public static List<TerrainLayerPos> Scan(this Terrain pTerrain, TerrainLayer[] pLayersToScan, Vector2 pScanArea, Vector2 pScanStartPosition, Vector2 pScanStep)
        {
            TerrainLayer lLayer;

            // The scan is centred on pScanStartPosition. If the far edge (start plus area) passes
            // the terrain's far side, the start moves back by the overshoot. With terrain x at 0,
            // size 100, centre 95 and area 20, the start is 85 and the offset is 5, so the scan
            // covers 80..100. The near side is not clamped.
            Vector2 lScanStartPos = pScanStartPosition - (pScanArea / 2);

            Vector2 lStartOffset = new Vector2((lScanStartPos.x - pTerrain.transform.position.x) + pScanArea.x - pTerrain.terrainData.size.x,
                                (lScanStartPos.y - pTerrain.transform.position.z) + pScanArea.y - pTerrain.terrainData.size.z);
            Debug.Log(lStartOffset);
            lStartOffset.x = lStartOffset.x > 0 ? lStartOffset.x : 0;
            lStartOffset.y = lStartOffset.y > 0 ? lStartOffset.y : 0;
            Debug.Log(lStartOffset);
            lScanStartPos -= lStartOffset;

            float lScanXStartPosStamp = lScanStartPos.x;

            List<TerrainLayerPos> lTerrainLayerWithPos = new List<TerrainLayerPos>();

            foreach (var item in pLayersToScan)
            {
                lTerrainLayerWithPos.Add(new TerrainLayerPos(item));
            }
            Debug.Log($"to scan terrain Layer count {lTerrainLayerWithPos.Count}");

            // Both bounds are inclusive, so a row of area 10 with step 2 samples 6 points.
            for (float y = 0; y <= pScanArea.y; y += pScanStep.y)
            {
                for (float x = 0; x <= pScanArea.x; x += pScanStep.x)
                {
                    lLayer = pTerrain.TerrainLayerAtPos(lScanStartPos);

                    if (pLayersToScan.Contain(lLayer))
                    {
                        // If a layer appears twice in pLayersToScan, First adds the point only to
                        // its first entry.
                        lTerrainLayerWithPos.First(x => x.Layer == lLayer).Pos.Add(lScanStartPos);
                    }

                    lScanStartPos.x = (lScanStartPos.x + (pScanStep.x)).RoundToXDecimalNumber(2);
                }
                // Each row starts again from the x it began at after the offset, and only y moves
                // forward.
                lScanStartPos.x = lScanXStartPosStamp;
                lScanStartPos.y = (lScanStartPos.y + (pScanStep.y)).RoundToXDecimalNumber(2);
            }
            return lTerrainLayerWithPos;
        }
        
        /// <summary>
        /// The position is not range-checked here; TerrainLayerAtPosWithCheck rejects points off
        /// the terrain.
        /// </summary>
        public static TerrainLayer TerrainLayerAtPos(this Terrain pTerrain, Vector2 pPosition)
        {
            Vector2 lMapPos = new Vector2((pPosition.x - pTerrain.transform.position.x) / pTerrain.terrainData.size.x,
                                (pPosition.y - pTerrain.transform.position.z) / pTerrain.terrainData.size.z);
            // The cast truncates, so normalized 0.5 on a 512-wide alphamap reads column 256.
            // Normalized 1 (the far edge) reads the last column or row.
            int lPosX = Mathf.Min((int)(lMapPos.x * pTerrain.terrainData.alphamapWidth), pTerrain.terrainData.alphamapWidth - 1);
            int lPosY = Mathf.Min((int)(lMapPos.y * pTerrain.terrainData.alphamapHeight), pTerrain.terrainData.alphamapHeight - 1);
            float[,,] lAlpha = pTerrain.terrainData.GetAlphamaps(lPosX, lPosY, 1, 1);
            float temp = 0;
            int tempIndex = 0;

            // A strict greater-than keeps the lowest index on ties, and a sample with all weights
            // zero gives layer 0.
            for (int i = 0; i < pTerrain.terrainData.alphamapLayers; i++)
            {
                if (lAlpha[0, 0, i] > temp)
                {
                    temp = lAlpha[0, 0, i];
                    tempIndex = i;
                }
            }

            return pTerrain.terrainData.terrainLayers[tempIndex];
        }
        
        public static TerrainLayer TerrainLayerAtPosWithCheck(this Terrain pTerrain, Vector2 pPosition)
        {
            Vector2 lMapPos = new Vector2((pPosition.x - pTerrain.transform.position.x) / pTerrain.terrainData.size.x,
                                (pPosition.y - pTerrain.transform.position.z) / pTerrain.terrainData.size.z);

            // Returns null for points outside the terrain. Both edges, 0 and 1, count as inside.
            if (lMapPos.x < 0 || lMapPos.x > 1 || lMapPos.y < 0 || lMapPos.y > 1)
            {
                return null;
            }

            int lPosX = Mathf.Min((int)(lMapPos.x * pTerrain.terrainData.alphamapWidth), pTerrain.terrainData.alphamapWidth - 1);
            int lPosY = Mathf.Min((int)(lMapPos.y * pTerrain.terrainData.alphamapHeight), pTerrain.terrainData.alphamapHeight - 1);
            float[,,] lAlpha = pTerrain.terrainData.GetAlphamaps(lPosX, lPosY, 1, 1);
            float temp = 0;
            int tempIndex = 0;

            for (int i = 0; i < pTerrain.terrainData.alphamapLayers; i++)
            {
                if (lAlpha[0, 0, i] > temp)
                {
                    temp = lAlpha[0, 0, i];
                    tempIndex = i;
                }
            }

            return pTerrain.terrainData.terrainLayers[tempIndex];
        }
    }
}
