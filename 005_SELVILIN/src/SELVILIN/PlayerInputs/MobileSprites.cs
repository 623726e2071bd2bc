/*
 * Asset for touch controls that resolves only the name "doubleTap" to a sprite.
 */
using UnityEngine;

namespace SELVILIN.PlayerInputs
{
	[System.Serializable]
    [CreateAssetMenu(fileName = "Mobile", menuName = "Data/ControlMap/Mobile", order = 1)]
	public class MobileSprites : ControlMapSprites
	{
        [SerializeField]
        private Sprite _doubleTap;

        public Sprite DoubleTap => _doubleTap;

        public override Sprite GetControlSprite(string pControlName)
        {
            // Exact, case-sensitive comparison, so "DoubleTap" returns null.
            if (pControlName == "doubleTap")
            {
                return _doubleTap;
            }
            else
            {
                return null;
            }
        }
	}
}
