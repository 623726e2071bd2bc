/*
 * Serializable fighter profile with default attribute and skill data for a character. Attributes
 * and Skills turn this stored data into fresh runtime Attribute and Skill objects on every call.
 * Skills needs an already built profile, because each skill's level depends on one attribute read
 * from that profile. This is the data that LoadPlayer feeds into a new Profile.
 */
using SELVILIN.RPG;
using UnityEngine;

namespace SELVILIN.OWH
{
    [System.Serializable, CreateAssetMenu(fileName = "CharacterProfileData", menuName = "Data/Profile/Character")]
    public class CharacterProfileData : BaseFighterProfileData<Attribute,Skill,AttributeData,SkillData, Attribute.AttributeType, Skill.SkillType>
    {
        /// <summary>
        /// The inspector shows 22 as the starting value for Intelligence and Charisma in new
        /// assets; saved assets keep whatever was serialized.
        /// </summary>
        [Header("Attributes Data")]
        [SerializeField]
        private AttributeData _intelligence = new AttributeData(Attribute.AttributeType.Intelligence, 22);

        [SerializeField]
        private AttributeData _charisma = new AttributeData(Attribute.AttributeType.Charisma, 22);

        [Header("Character Profile Skills Data")]
        [SerializeField]
        private SkillData _metabolism = new SkillData(Skill.SkillType.Metabolism, SkillExpertise.Expertise.Untrained);

        [SerializeField]
        private SkillData _commandment = new SkillData(Skill.SkillType.Commandment, SkillExpertise.Expertise.Untrained);

        [SerializeField]
        private SkillData _intimidation = new SkillData(Skill.SkillType.Intimidation, SkillExpertise.Expertise.Untrained);

        [SerializeField]
        private SkillData _perception = new SkillData(Skill.SkillType.Perception, SkillExpertise.Expertise.Untrained);

        [SerializeField]
        private SkillData _conjuration = new SkillData(Skill.SkillType.Conjuration, SkillExpertise.Expertise.Untrained);

        [SerializeField]
        private SkillData _manipulation = new SkillData(Skill.SkillType.Manipulation, SkillExpertise.Expertise.Untrained);

        [SerializeField]
        private SkillData _occultism = new SkillData(Skill.SkillType.Occultism, SkillExpertise.Expertise.Untrained);

        [SerializeField]
        private SkillData _investigation = new SkillData(Skill.SkillType.Investigation, SkillExpertise.Expertise.Untrained);

        [SerializeField]
        private SkillData _acrobatics = new SkillData(Skill.SkillType.Acrobatics, SkillExpertise.Expertise.Untrained);

        [SerializeField]
        private SkillData _persuasion = new SkillData(Skill.SkillType.Persuasion, SkillExpertise.Expertise.Untrained);

        [SerializeField]
        private SkillData _mentalResilience = new SkillData(Skill.SkillType.MentalResilience, SkillExpertise.Expertise.Untrained);
        public AttributeData Intelligence => _intelligence;
        public AttributeData Charisma => _charisma;


        /// <summary>
        /// Each read builds seven new Attribute objects from the serialized data, in the order
        /// Strength, Endurance, Dexterity, Agility, Intelligence, Charisma, Mind. Editing a
        /// returned object does not change the asset.
        /// </summary>
        public override Attribute[] Attributes => new[]
        {
            new Attribute(_strength), new Attribute(_endurance), new Attribute(_dexterity), new Attribute(_agility),new Attribute(_intelligence),new Attribute(_charisma),new Attribute(_mind)
        };

        /// <summary>
        /// pProfile is cast to Profile for every entry, so any other BaseProfile subtype throws
        /// InvalidCastException. The fourteen skills are each tied to a governing attribute. For
        /// example, Occultism, Investigation and Perception all read Intelligence, Conjuration and
        /// MentalResilience read Mind, and Acrobatics and stealth read Agility.
        /// </summary>
        public override Skill[] Skills(BaseProfile<Attribute, Skill> pProfile) => new[]
        {
            new Skill(_melee, ((Profile)pProfile).Strength), new Skill(_shooting, ((Profile)pProfile).Dexterity), new Skill(_persuasion, ((Profile)pProfile).Charisma),
            new Skill(_metabolism, ((Profile)pProfile).Endurance), new Skill(_intimidation, ((Profile)pProfile).Strength), new Skill(_commandment, ((Profile)pProfile).Charisma),
            new Skill(_conjuration, ((Profile)pProfile).Mind), new Skill(_manipulation, ((Profile)pProfile).Dexterity), new Skill(_occultism, ((Profile)pProfile).Intelligence), 
            new Skill(_investigation, ((Profile)pProfile).Intelligence), new Skill(_perception, ((Profile)pProfile).Intelligence), new Skill(_acrobatics, ((Profile)pProfile).Agility),
            new Skill(_mentalResilience,((Profile)pProfile).Mind) , new Skill(_stealth, ((Profile)pProfile).Agility)
        };

        public SkillData Persuasion => _persuasion;

        public SkillData Metabolism => _metabolism;

        public SkillData Intimidation => _intimidation;

        public override SkillData Commandment => _commandment;

        public override SkillData Perception => _perception;

        public SkillData Conjuration => _conjuration;

        public SkillData Manipulation => _manipulation;

        public SkillData Occultism => _occultism;

        public SkillData Investigation => _investigation;

        public SkillData Acrobatics => _acrobatics;

        public SkillData MentalResilience => _mentalResilience;
    }
}
