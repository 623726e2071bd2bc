/*
 * Stores a numeric attribute as a base value clamped to 0..100 and an actual value that adds the
 * subclass's ValueModifiers and is clamped to the same range. Every base change, including
 * IncreaseValue and DecreaseValue, goes through the BaseValue setter, which recomputes
 * ActualValue.
 */
using SELVILIN.Localization;
using UnityEngine;

namespace SELVILIN.RPG
{
    public abstract class BaseAttribute : INommable
    {
        protected int _baseValue;

        protected int _actualValue;

        public int BaseValue
        {
            get => _baseValue;
            private set
            {
                if (value >= 100)
                {
                    _baseValue = 100;
                }
                else if (value <= 0)
                {
                    _baseValue = 0;
                }
                else
                {
                    _baseValue = value;
                }

                // ActualValue is recomputed only here, so a change in ValueModifiers shows up
                // after the next base change. Example: base 90 with modifiers +15 gives 105,
                // stored as 100.
                ActualValue = _baseValue + ValueModifiers;
            }
        }

        public int ActualValue
        {
            get => _actualValue;
            private set
            {
                if (value >= 100)
                {
                    _actualValue = 100;
                }
                else if (value <= 0)
                {
                    _actualValue = 0;
                }
                else
                {
                    _actualValue = value;
                }
            }
        }

        protected abstract int ValueModifiers { get; }

        public BaseAttribute(int pValue)
        {
            BaseValue = pValue;
            // Overwrites the modifier-adjusted value just stored, so a new attribute starts with
            // ActualValue equal to its clamped base; pValue 120 gives 100 for both.
            _actualValue = _baseValue;
        }

        public void IncreaseValue(int pNumber)
        {
            // Base 95 raised by 10 is clamped to 100 by the setter; a negative pNumber lowers the
            // value.
            BaseValue = _baseValue + pNumber;
        }

        public void DecreaseValue(int pNumber)
        {
            BaseValue = _baseValue - pNumber;
        }

        public override string ToString()
        {
            return $"BaseAttribute: BaseValue = {_baseValue} ActualValue = {_actualValue} ValueModifiers = {ValueModifiers}";
        }

        // Localization
        public abstract string LocalizedName { get; }

        public abstract Sprite Icon { get; }

        public abstract string KeyName { get; }

        public abstract string LocalizedDescription { get; }
    }

}
