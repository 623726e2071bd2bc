/*
 * Serializable pair of a skill kind and its expertise level, passed to the generic base.
 */
using SELVILIN.RPG;

namespace SELVILIN.OWH
{
    [System.Serializable]
    public class SkillData : BaseSkillData<Skill.SkillType>
    {
        public SkillData(Skill.SkillType pType, SkillExpertise.Expertise pExpertise) : base(pType, pExpertise) { }
    }
}
