/*
 * Drives a numeric fill gauge whose background sprite changes with the fill level. Awake sorts the
 * inspector-set states from highest to lowest threshold. Each text-and-value update first picks
 * the background for the target fill, then hands the counting text and the fill animation to the
 * base gauge.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace SELVILIN.OWH
{
    public class OWHGauge : TextFillGauge
    {
        [Serializable]
        public struct GaugeState
        {
            [Range(0f, 1f)]
            public float threshold;
            public Sprite background;
        }

        [SerializeField]
        private GaugeState[] _states;
        [SerializeField]
        private Image _backgroundImage;
        private void Awake()
        {
            SortStates();
        }

        private void SortStates()
        {
            if (_states == null || _states.Length <= 1)
                return;

            // Ordre décroissant : 1.0 → 0.0
            Array.Sort(_states, (a, b) =>
                b.threshold.CompareTo(a.threshold)
            );
        }

        /// <summary>
        /// Picks the first state whose threshold the percent reaches, which relies on the
        /// descending order set in Awake. With thresholds 0.6, 0.3 and 0.0 and a percent of 0.45,
        /// the 0.6 state fails and the 0.3 state is chosen.
        /// </summary>
        private void ApplyBackground(float percent)
        {
            if (_backgroundImage == null || _states == null || _states.Length == 0)
                return;

            // Parcours des états (déjà triés décroissant)
            for (int i = 0; i < _states.Length; i++)
            {
                if (percent >= _states[i].threshold)
                {
                    // A state without a sprite leaves the current background in place, and the
                    // search still stops here.
                    if (_states[i].background != null && _backgroundImage.sprite != _states[i].background)
                    {
                        _backgroundImage.sprite = _states[i].background;
                    }
                    return;
                }
            }

            // Aucun seuil atteint → on applique le dernier état (le plus bas)
            GaugeState lowestState = _states[_states.Length - 1];
            if (lowestState.background != null && _backgroundImage.sprite != lowestState.background)
            {
                _backgroundImage.sprite = lowestState.background;
            }
        }

        public Task UpdateValue(int pValue, float pFillValue)
        {
            return SetTextAndValueAsync(GetNumberSuite(pValue), pFillValue);
        }

        public override Task SetTextAndValueAsync(string[] pText, float pFillValue)
        {
            // The background switches at once to match the target fill, before the animation
            // reaches it.
            ApplyBackground(pFillValue);
            return base.SetTextAndValueAsync(pText, pFillValue);
        }
    }
}
