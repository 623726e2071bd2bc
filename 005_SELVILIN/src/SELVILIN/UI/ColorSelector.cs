/*
 * Passes a chosen color to a serialized UnityEvent. It also has a logging method that can be
 * attached as a listener.
 */
using UnityEngine;
using SELVILIN.Extensions;

namespace SELVILIN.UI
{
	internal class ColorSelector : MonoBehaviour
	{
        [SerializeField]
		private UnityEventColor _OnSelectColor;

        public void SelectColor(Color color)
        {
            _OnSelectColor.Invoke(color);
        }

        public void DebugColor(Color color)
        {
            Debug.Log("OnSelectColor invoked with color " + color);
        }
    }
}
