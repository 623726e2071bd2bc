using System.Collections.Generic;
using CustomDelegate = SELVILIN.Extensions.CustomDelegate;

namespace SELVILIN.OWH
{
    /// <summary>
    /// A value kept between a minimum and a maximum. Each entry of _triggersBelowValue fires once
    /// when the value drops below that fraction of the range; OnValueChange fires on every set.
    /// </summary>
    public class RangeValue
    {
        protected Dictionary<float, CustomDelegate.VoidDelegate> _triggersBelowValue = new();

        public CustomDelegate.VoidDelegate OnValueChange;

        private readonly int _minValue;
        private int _maxValue;
        private float _value;

        public virtual string Name => GetType().Name;

        /// <summary>
        /// Lowering the maximum under the value brings the value down to it.
        /// </summary>
        public int MaxValue
        {
            get => _maxValue;
            set
            {
                _maxValue = value;
                if (_value > _maxValue)
                    _value = _maxValue;
            }
        }

        public float PercentValue => _maxValue == _minValue ? 0 : (_value - _minValue) / (_maxValue - _minValue);

        public float Value
        {
            get => _value;
            set
            {
                float lOldPercent = PercentValue;
                _value = value < _minValue ? _minValue : value > _maxValue ? _maxValue : value;

                // Thresholds crossed on the way down fire from the highest to the lowest, so the
                // last one reached speaks last.
                List<float> lThresholds = new List<float>(_triggersBelowValue.Keys);
                lThresholds.Sort((a, b) => b.CompareTo(a));
                foreach (float lThreshold in lThresholds)
                {
                    if (PercentValue < lThreshold && lOldPercent >= lThreshold)
                        _triggersBelowValue[lThreshold]?.Invoke();
                }

                OnValueChange?.Invoke();
            }
        }

        /// <summary>
        /// A negative pVal starts the value at the maximum.
        /// </summary>
        public RangeValue(int pMinValue, int pMaxValue, CustomDelegate.VoidDelegate pOnValueChange = null, float pVal = -1)
        {
            _minValue = pMinValue;
            _maxValue = pMaxValue;
            _value = pVal < 0 ? pMaxValue : pVal;
            OnValueChange = pOnValueChange;
        }

        public override string ToString()
        {
            return $"{Name}: {_value} ({_minValue}..{_maxValue})";
        }
    }
}
