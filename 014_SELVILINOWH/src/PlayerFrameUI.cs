/*
 * Shows the player's portrait and keeps the health and moral gauges in step with a NeedState. Init
 * swaps in a new NeedState. Enabling or disabling the frame subscribes or unsubscribes the gauge
 * updates on each need's OnValueChange.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELVILIN.OWH
{
    public class PlayerFrameUI : MonoBehaviour
    {
        [SerializeField]
        private Image _characterFace;
        [SerializeField]
        private OWHGauge _healthGauge, _moralGauge;

        private NeedState _playerNeeds;

        public Sprite CharacterSprite { get { return _characterFace.sprite; } set { _characterFace.sprite = value; } }
        /// <summary>
        /// Binds once Init has given the needs; Init binds a frame that is already enabled.
        /// </summary>
        public void OnEnable()
        {
            if (_playerNeeds != null)
                BindNeeds();
        }
        public void OnDisable()
        {
            if (_playerNeeds != null)
                UnbindsNeeds();
        }

        private void UpdateHealthGauge()
        {
            // The animation task is discarded. A newer update cancels the running one through the
            // gauge's shared cancellation source.
            _ = _healthGauge.UpdateValue((int)_playerNeeds.Health.Value, _playerNeeds.Health.PercentValue);
        }
        private void UpdateMoralGauge()
        {
            _ = _moralGauge.UpdateValue((int)_playerNeeds.Moral.Value, _playerNeeds.Moral.PercentValue);
        }

        public void Init(NeedState pNeeds, Sprite pCharacterFace)
        {
            _characterFace.sprite = pCharacterFace;
            // Unsubscribes from the previous NeedState, if there is one, before it is replaced.
            OnDisable();
            _playerNeeds = pNeeds;
            if (isActiveAndEnabled)
                BindNeeds();
        }
        public void BindNeeds()
        {
            // Each gauge is refreshed once before subscribing, so it shows the current values
            // without waiting for a change.
            UpdateHealthGauge();
            _playerNeeds.Health.OnValueChange += UpdateHealthGauge;
            UpdateMoralGauge();
            _playerNeeds.Moral.OnValueChange += UpdateMoralGauge;
        }
        public void UnbindsNeeds()
        {
            _playerNeeds.Health.OnValueChange -= UpdateHealthGauge;
            _playerNeeds.Moral.OnValueChange -= UpdateMoralGauge;
        }
    }
}
