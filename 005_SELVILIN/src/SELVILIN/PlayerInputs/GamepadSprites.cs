/*
 * Asset that holds one sprite per gamepad control and resolves control names such as buttonSouth
 * or dpad/up to those sprites. The same sprites are also exposed as read-only properties for
 * direct use. It inherits the device sprite and UpdateControlSprite from ControlMapSprites.
 */
using UnityEngine;

namespace SELVILIN.PlayerInputs
{
	[System.Serializable]
    [CreateAssetMenu(fileName = "Gamepad", menuName = "Data/ControlMap/GamepadSprites", order = 1)]
	public class GamepadSprites : ControlMapSprites
	{
        /// <summary>
        /// The display name of the device. It is exposed only through DeviceName, and the name
        /// lookup doesn't use it.
        /// </summary>
        [SerializeField]
        private string _deviceName;
        [SerializeField]
		private Sprite _southButton;
        [SerializeField]
        private Sprite _northButton;
        [SerializeField]
        private Sprite _eastButton;
        [SerializeField]
        private Sprite _westButton;
        [SerializeField]
        private Sprite _leftShoulder;
        [SerializeField]
        private Sprite _rightShoulder;
        /// <summary>
        /// The stick movement sprites, along with start and select, have properties but no case in
        /// GetControlSprite, so a name lookup never returns them.
        /// </summary>
        [SerializeField]
        private Sprite _leftStick;
        [SerializeField]
        private Sprite _leftStickPress;
        [SerializeField]
        private Sprite _rightStick;
        [SerializeField]
        private Sprite _rightStickPress;
        [SerializeField]
        private Sprite _leftTrigger;
        [SerializeField]
        private Sprite _rightTrigger;
        [SerializeField]
        private Sprite _downDpad;
        [SerializeField]
        private Sprite _upDpad;
        [SerializeField]
        private Sprite _rightDpad;
        [SerializeField]
        private Sprite _leftDpad;
        [SerializeField]
        private Sprite _startButton;
        [SerializeField]
        private Sprite _selectButton;

        public string DeviceName => _deviceName;

        public Sprite SouthButton => _southButton;

        public Sprite NorthButton => _northButton;

        public Sprite EastButton => _eastButton;

        public Sprite WestButton => _westButton;

        public Sprite LeftShoulder => _leftShoulder;

        public Sprite RightShoulder => _rightShoulder;

        public Sprite LeftStick => _leftStick;
        public Sprite LeftStickPress => _leftStickPress;

        public Sprite RightStick => _rightStick;
        public Sprite RightStickPress => _rightStickPress;

        public Sprite LeftTrigger => _leftTrigger;

        public Sprite RightTrigger => _rightTrigger;

        public Sprite DownDpad => _downDpad;

        public Sprite UpDpad => _upDpad;

        public Sprite RightDpad => _rightDpad;

        public Sprite LeftDpad => _leftDpad;

        public Sprite StartButton => _startButton;

        public Sprite SelectButton => _selectButton;

        /// <summary>
        /// The lookup covers fourteen names: both stick presses, both shoulders, both triggers, the
        /// four face buttons and the four dpad directions.
        /// </summary>
        public override Sprite GetControlSprite(string pControlName)
        {
            // Matching is exact and case-sensitive. For example, "dpad/left" returns _leftDpad,
            // but "DPad/Left" or a prefixed form such as "<Gamepad>/dpad/left" falls to default.
            switch (pControlName)
            {
                case "rightStickPress":
                    return _rightStickPress;
                case "leftStickPress":
                    return _leftStickPress;
                case "leftShoulder":
                    return _leftShoulder;
                case "rightShoulder":
                    return _rightShoulder;
                case "leftTrigger":
                    return _leftTrigger;
                case "rightTrigger":
                    return _rightTrigger;
                case "buttonSouth":
                    return _southButton;
                case "buttonNorth":
                    return _northButton;
                case "buttonEast":
                    return _eastButton;
                case "buttonWest":
                    return _westButton;
                case "dpad/left":
                    return _leftDpad;
                case "dpad/up":
                    return _upDpad;
                case "dpad/right":
                    return _rightDpad;
                case "dpad/down":
                    return _downDpad;
                // Unmapped names, and a null name, return null.
                default:
                    return null;
            }
        }
    }
}
