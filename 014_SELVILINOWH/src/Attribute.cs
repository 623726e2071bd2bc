/*
 * Holds one of seven attribute kinds with a value kept by the base class. The enum name is used
 * three ways: as the key name, to find the icon through StaticReferenceManager, and as the
 * localization key for the display name. ToString puts that localized name in front of the base
 * class text.
 */
using SELVILIN.Localization;
using SELVILIN.RPG;
using UnityEngine;
using UnityEngine.Localization.Components;

namespace SELVILIN.OWH
{
    public class Attribute : BaseAttribute
    {
        private readonly AttributeType _type;

        public override string KeyName => _type.ToString();
        /// <summary>
        /// Reading this always throws NotSupportedException, so any UI listing attributes must not
        /// ask these for a description.
        /// </summary>
        public override string LocalizedDescription => throw new System.NotSupportedException();
        public override Sprite Icon => StaticReferenceManager.Instance.GetIcon(_type);
        protected override int ValueModifiers => 0;
        public override string LocalizedName => LocalizationManager.Instance.RPG(KeyName);

        public Attribute(AttributeType pType, int pValue) : base(pValue)
        {
            _type = pType;
        }

        public Attribute(AttributeData pData) : base(pData.Value)
        {
            _type = pData.Type;
        }

        public override string ToString()
        {
            return LocalizedName + " " + base.ToString();
        }

        public enum AttributeType
        {
            Strength, 
            Endurance, 
            Dexterity, 
            Agility,
            Intelligence,
            Charisma,
            Mind,
        }
    }
}
