using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELVILIN.Extensions
{
    /// <summary>
    /// Orders UI elements by their anchored distance to an origin, nearest first. The rect of an
    /// element is given by pGetRect, or is its own RectTransform when that is null.
    /// </summary>
    public class DistanceComparerUI<T> : IComparer<T> where T : Component
    {
        private readonly RectTransform _origin;
        private readonly Func<T, RectTransform> _getRect;

        public DistanceComparerUI(RectTransform pOrigin, Func<T, RectTransform> pGetRect)
        {
            _origin = pOrigin;
            _getRect = pGetRect ?? (x => x.GetComponent<RectTransform>());
        }

        public int Compare(T pA, T pB)
        {
            return Distance(pA).CompareTo(Distance(pB));
        }

        private float Distance(T pElement)
        {
            return (_getRect(pElement).anchoredPosition - _origin.anchoredPosition).sqrMagnitude;
        }
    }
}
