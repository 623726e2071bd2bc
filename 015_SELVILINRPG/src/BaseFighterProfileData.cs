/*
 * Data asset base that, on top of BaseProfileData, holds inspector-set entries for five attributes
 * and three fighter skills, typed by the A and S data classes and their TA and TS enums.
 * Commandment and Perception are left abstract, so each subclass decides where those two skills
 * come from. The getters return the fields as stored, so an unset entry comes back null.
 */
using System;
using UnityEngine;

namespace SELVILIN.RPG
{
    public abstract class BaseFighterProfileData<BA, BS, A, S, TA, TS> : BaseProfileData<BA, BS> where BA : BaseAttribute where BS : BaseSkill where A : BaseAttributeData<TA> where S : BaseSkillData<TS> where TA : Enum where TS : Enum
    {
        //Data
        [Header("Attributes Data"), SerializeField] protected A _strength = null;
        [SerializeField] protected A _endurance = null;
        [SerializeField] protected A _dexterity = null;
        [SerializeField] protected A _agility = null;
        [SerializeField] protected A _mind = null;
        [Header("Base Fighter Skills Data"), SerializeField] protected S _melee = null;
        [ SerializeField] protected S _shooting = null;
        [SerializeField] protected S _stealth = null;

        public abstract S Commandment { get; }
        public abstract S Perception { get; }

        //Attribute Getters/setters
        public A Strenght => _strength;
        public A Endurance => _endurance;
        public A Dexterity => _dexterity;
        public A Agility => _agility;
        public A Mind => _mind;

        //Skill Getters
        public S Melee => _melee;
        public S Shooting => _shooting;
        public S Stealth => _stealth;
    }
}
