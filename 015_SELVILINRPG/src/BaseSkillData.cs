/*
 * Serializable pair of a skill type enum and a SkillExpertise.Expertise level, set in the
 * inspector or through the constructor and read through getters.
 */
using System;
using UnityEngine;

namespace SELVILIN.RPG
{
    [Serializable]
    public abstract class BaseSkillData<T> where T : Enum
    {
        //Data
        [SerializeField] private T _type;
        [SerializeField] private SkillExpertise.Expertise _expertise;

        //getter
        public T Type => _type;
        public SkillExpertise.Expertise Expertise => _expertise;

        public BaseSkillData(T pType, SkillExpertise.Expertise pExpertise)
        {
            _type = pType;
            _expertise = pExpertise;
        }
    }
}
