/*
 * Models the two character needs, health and moral, as 0 to 100 range values that also track a
 * fill state. Each Need fills a delegate table keyed by threshold with lambdas that set its State
 * to Mid, Low or VeryLow. The three OnXState properties read and write those same entries.
 * NeedState creates one Need per type at fixed indexes and exposes them by property, by index or
 * by type lookup.
 */
using SELVILIN.Extensions;
using CustomDelegate = SELVILIN.Extensions.CustomDelegate;
namespace SELVILIN.OWH
{
    public class Need : RangeValue
    {
        public static float MID_TRIGGER_VALUE = 0.6f;
        public static float LOW_TRIGGER_VALUE = 0.3f;
        public static float VERY_LOW_TRIGGER_VALUE = 0.15f;

        /// <summary>
        /// Setting this replaces the delegate stored under the threshold, including the lambda that
        /// updates State. Combining with += keeps that lambda, because the getter first returns the
        /// current entry.
        /// </summary>
        public CustomDelegate.VoidDelegate OnMidState { get { return _triggersBelowValue[MID_TRIGGER_VALUE]; } set { _triggersBelowValue[MID_TRIGGER_VALUE] = value; } }
        public CustomDelegate.VoidDelegate OnLowState { get { return _triggersBelowValue[LOW_TRIGGER_VALUE]; } set { _triggersBelowValue[LOW_TRIGGER_VALUE] = value; } }
        public CustomDelegate.VoidDelegate OnVeryLowState { get { return _triggersBelowValue[VERY_LOW_TRIGGER_VALUE]; } set { _triggersBelowValue[VERY_LOW_TRIGGER_VALUE] = value; } }

        public override string Name => _type.ToString();
        public FillState State => _state;
        public NeedType Type => _type;

        private NeedType _type;
        private FillState _state;

        public Need(NeedType pType, int pMinVal, int pMaxVal, CustomDelegate.VoidDelegate pOnValueChange = null, float pVal = -1) : base(pMinVal, pMaxVal, pOnValueChange, pVal)
        {
            // The keys are taken from the static threshold fields as they stand when the Need is
            // constructed.
            _triggersBelowValue = new()
            {
                {VERY_LOW_TRIGGER_VALUE, () => _state = FillState.VeryLow },
                {LOW_TRIGGER_VALUE, () => _state = FillState.Low },
                {MID_TRIGGER_VALUE, () => _state = FillState.Mid }
            };
            _type = pType;
        }
        public override string ToString()
        {
            return $"Type: {_type} State: {_state} {base.ToString()}";
        }
    }

    public class NeedState
    {
        public Need Health => _needs[0];
        public Need Moral => _needs[1];
        public Need[] All => _needs;
        public Need this[int i] => _needs[i];
        /// <summary>
        /// Fixed at two entries: index 0 is health and index 1 is moral, matching the properties
        /// above.
        /// </summary>
        private readonly Need[] _needs = new Need[2];
        public NeedState()
        {
            _needs[0] = new Need(NeedType.health, 0, 100, null, -1);
            _needs[1] = new Need(NeedType.moral, 0, 100, null, -1);
        }
        /// <summary>
        /// pOnValueChange must hold at least two delegates, the first for health and the second for
        /// moral. A shorter array throws IndexOutOfRangeException.
        /// </summary>
        public NeedState(CustomDelegate.VoidDelegate[] pOnValueChange)
        {
            _needs[0] = new Need(NeedType.health, 0, 100, pOnValueChange[0]);
            _needs[1] = new Need(NeedType.moral, 0, 100, pOnValueChange[1]);
        }
        /// <summary>
        /// Does a linear search over both needs and returns null for a type that has no matching
        /// Need.
        /// </summary>
        public Need Get(NeedType pType)
        {
            foreach (Need need in _needs)
            {
                if (need.Type.Equals(pType)) return need;
            }
            return null;
        }
    }

}
