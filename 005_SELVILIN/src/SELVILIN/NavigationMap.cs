using SELVILIN.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace SELVILIN
{
    /// <summary>
    /// A column of selectables whose explicit navigation is rebuilt on demand, so that only the items
    /// shown at that moment are chained.
    /// </summary>
    public class NavigationMap : MonoBehaviour
    {
        [SerializeField]
        private Selectable[] _selectables;
        [SerializeField]
        private Selectable _left;
        [SerializeField]
        private Selectable _top;
        [SerializeField]
        private Selectable _right;
        [SerializeField]
        private Selectable _bottom;

        public void UpdateNavigation()
        {
            _selectables.MapVerticalExplicitNavigation(_left, _top, _right, _bottom);
        }
    }
}
