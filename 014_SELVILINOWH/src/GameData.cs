/*
 * Global game asset holding the list of clues and the inspector tables that map skill and
 * attribute kinds to their icon sprites. The GetIcon overloads look up one entry by kind.
 */
using UnityEngine;
using SELVILIN.Clues;
using SELVILIN.Extensions;

namespace SELVILIN.OWH
{
    [System.Serializable, CreateAssetMenu(fileName = "GameData", menuName = "Data/Game")]
    public class GameData : ScriptableObject
    {
        /// <summary>
        /// Serializable so that Unity can edit the pairs as array elements; the private fields are
        /// read only through the properties.
        /// </summary>
        [System.Serializable]
        public struct SkillIcon
        {
            [SerializeField]
            private Skill.SkillType _type;

            [SerializeField]
            private Sprite _icon;
            public Skill.SkillType Type => _type;

            public Sprite Icon => _icon;
        }
        [System.Serializable]
        public struct AttributeIcon
        {
            [SerializeField]
            private Attribute.AttributeType _type;

            [SerializeField]
            private Sprite _icon;
            
            public Attribute.AttributeType Type => _type;
            public Sprite Icon => _icon;
        }
        
        [field: SerializeField] 
        public Clue[] Clues {get; private set; }
        
        [ArrayElementTitle("_type")]
        [SerializeField]
        private SkillIcon[] _skillIcons;

        [ArrayElementTitle("_type")]
        [SerializeField]
        private AttributeIcon[] _attributeIcons;
        
        
        /// <summary>
        /// Scans the array for the first entry whose type matches the requested skill; with
        /// duplicate types the earlier entry wins.
        /// </summary>
        public Sprite GetIcon(Skill.SkillType pSkill) => _skillIcons.FirstOrDefault(x => x.Type == pSkill).Icon;
        public Sprite GetIcon(Attribute.AttributeType pAttribute)=> _attributeIcons.FirstOrDefault(x => x.Type == pAttribute).Icon;
    }
}
