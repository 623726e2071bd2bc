using System.Linq;
using UnityEngine;
using TMPro;

namespace SELVILIN.RPG
{
    /// <summary>
    /// Base class to manage skill visual on the game
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class SkillIcon<T> : RPGIcon where T : BaseSkill
    {
        public T Skill { get; private set; }

        /// <summary>
        /// Init the icon, give the icon sprite and skill value
        /// </summary>
        /// <param name="pSkill">Skill related to this icon</param>
        public virtual void Init(T pSkill)
        {
            Skill = pSkill;
            // Hands the skill's sprite and value to the RPGIcon setup.
            Init(pSkill.Icon, pSkill.Value);
        }
    }

    /// <summary>
    /// Base class to manage skill with expertise visual
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class SkillExpertiseIcon<T> : SkillIcon<T> where T : SkillExpertise
    {
        [SerializeField] private GameObject[] _expertiseStars = null;

        private SkillExpertise.Expertise _currentExpertise;
        protected override bool _canIncreaseValue
        {
            get
            {
                // Increase is blocked only at the last value declared in SkillExpertise.Expertise,
                // so the enum order must run from lowest to highest.
                return _currentExpertise != System.Enum.GetValues(typeof(SkillExpertise.Expertise)).Cast<SkillExpertise.Expertise>().Last();
            }
        }

        /// <summary>
        /// Update the visual of expertise indication
        /// </summary>
        /// <param name="pExp">expertise to apply</param>
        private void UpdateExpertiseIcons(SkillExpertise.Expertise pExp)
        {
            // Stars fill from the left, one per level above Incompetent; _expertiseStars needs at
            // least four entries. Any other value changes no star.
            switch (pExp)
            {
                case SkillExpertise.Expertise.Incompetent:
                    _expertiseStars[0].SetActive(false);
                    _expertiseStars[1].SetActive(false);
                    _expertiseStars[2].SetActive(false);
                    _expertiseStars[3].SetActive(false);
                    break;

                case SkillExpertise.Expertise.Beginner:
                    _expertiseStars[0].SetActive(true);
                    _expertiseStars[1].SetActive(false);
                    _expertiseStars[2].SetActive(false);
                    _expertiseStars[3].SetActive(false);
                    break;

                case SkillExpertise.Expertise.Amateur:
                    _expertiseStars[0].SetActive(true);
                    _expertiseStars[1].SetActive(true);
                    _expertiseStars[2].SetActive(false);
                    _expertiseStars[3].SetActive(false);
                    break;

                case SkillExpertise.Expertise.Professional:
                    _expertiseStars[0].SetActive(true);
                    _expertiseStars[1].SetActive(true);
                    _expertiseStars[2].SetActive(true);
                    _expertiseStars[3].SetActive(false);
                    break;

                case SkillExpertise.Expertise.Expert:
                    _expertiseStars[0].SetActive(true);
                    _expertiseStars[1].SetActive(true);
                    _expertiseStars[2].SetActive(true);
                    _expertiseStars[3].SetActive(true);
                    break;
            }
        }

        public override void Init(T pSkill)
        {
            base.Init(pSkill);

            _currentExpertise = pSkill.Exp;
            UpdateExpertiseIcons(pSkill.Exp);
        }

        /// <summary>
        /// Level up the skill, including display it.
        /// </summary>
        public override void LevelUp()
        {
            base.LevelUp();
            // The shown value is refreshed from the skill after the base level up.
            ValueTxt.SetText(Skill.Value.ToString());

            // Uses the skill's own expertise, undoing any TempLevelUp preview.
            _currentExpertise = Skill.Exp;
            UpdateExpertiseIcons(Skill.Exp);
        }

        /// <summary>
        /// Temporarily level up the skill to the given expertise, including display it.
        /// </summary>
        public void TempLevelUp(SkillExpertise.Expertise pExp, bool pUpdateColor = true)
        {
            // Value the given expertise adds to the skill for its related attribute.
            var lToAdd = SkillExpertise.GetValue(pExp, Skill.RelatedAttribute);

            // Stored so _canIncreaseValue checks against the previewed level.
            _currentExpertise = pExp;
            UpdateExpertiseIcons(pExp);
            base.TempLevelUp(lToAdd, pUpdateColor);
        }

    }
}
