/*
 * Base for anything placed on the graph, holding a title and a position.
 */
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public abstract class GraphElementData
    {
        [SerializeField] private string _title;
        [SerializeField] private Vector2 _position;

        public string Title => _title;
        public Vector2 Position => _position;

        public GraphElementData(string pTitle, Vector2 Pposition)
        {
            _title = pTitle;
            // Rounds each coordinate to a whole number, so (10.6, -3.2) is stored as (11, -3).
            // AddPosOffset later adds offsets without rounding.
            _position = new Vector2(Mathf.RoundToInt(Pposition.x), Mathf.RoundToInt(Pposition.y));
        }
        public void AddPosOffset(Vector2 pPosOffest)
        {
            _position += pPosOffest;
        }
    }
}
