/*
 * Base asset that maps control names to sprites for one device kind. Subclasses supply the lookup,
 * and UpdateControlSprite pushes its result into a control display.
 */
using System;
using UnityEngine;

namespace SELVILIN.PlayerInputs
{
	[System.Serializable]
    public abstract class ControlMapSprites : ScriptableObject
	{
        [SerializeField]
        protected Sprite _deviceSprite;

		public abstract Sprite GetControlSprite(string pControlName);

        public Sprite DeviceSprite => _deviceSprite;

        public void UpdateControlSprite<T>(BaseControlSprite<T> pControlSprite, string pControlName) where T : Enum
        {
            // A name the subclass doesn't map returns null, and null is assigned as the sprite.
            pControlSprite.SetSprite(GetControlSprite(pControlName));
        }
    }
}
