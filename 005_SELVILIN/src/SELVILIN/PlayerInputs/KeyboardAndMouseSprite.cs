/*
 * Asset that maps the three mouse button names to sprites. It also holds a generic key sprite that
 * this lookup doesn't return.
 */
using UnityEngine;

namespace SELVILIN.PlayerInputs
{
	[System.Serializable]
    [CreateAssetMenu(fileName = "KeyboardAndMouse", menuName = "Data/ControlMap/KeyboardAndMouse", order = 1)]
	public class KeyboardAndMouseSprite : ControlMapSprites
	{
        [SerializeField]
        private Sprite _leftButton;
        [SerializeField]
        private Sprite _middleButton;
        [SerializeField]
        private Sprite _rightButton;
        /// <summary>
        /// Reached only through KeyBoardKey; GetControlSprite has no case that returns it.
        /// </summary>
        [SerializeField]
        private Sprite _keyBoardKey;

        public Sprite LeftButton => _leftButton;
        public Sprite MiddleButton => _middleButton;
        public Sprite RightButton => _rightButton;
        public Sprite KeyBoardKey => _keyBoardKey;

        public override Sprite GetControlSprite(string pControlName)
		{
            switch (pControlName)
            {
                case "leftButton":
                    return _leftButton;
                case "middleButton":
                    return _middleButton;
                case "rightButton":
                    return _rightButton;
                // Any keyboard key name, such as "space", lands here, so keys get a null sprite
                // from this lookup.
                default:
                    return null;
            }
        }
    }
}
