/*
 * Gives the scene access to the GameData asset for clues and for skill or attribute icons. The
 * first instance to wake becomes Instance, and any later one destroys its own GameObject.
 */
using SELVILIN.Clues;
using UnityEngine;

namespace SELVILIN.OWH
{
    public class StaticReferenceManager : MonoBehaviour
    {
        [SerializeField]
        private GameData _data;

        public Clue[] Clues { get { return _data.Clues; } }

        public static StaticReferenceManager Instance;

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else if (Instance != this)
            {
                Destroy(gameObject);
            }
        }

        public Sprite GetIcon(Skill.SkillType pSkill) => _data.GetIcon(pSkill);
        public Sprite GetIcon(Attribute.AttributeType pAttribute) => _data.GetIcon(pAttribute);
    }
}
