/*
 * Extends the fighter profile with a level and experience tracked against the Rules.XP_LEVELS
 * thresholds, a reroll pool for tests, and inventory, equipment and armor held per body part. The
 * full constructor ends in ConstructorEnd, which fills the reroll pool, derives the level from
 * total Xp and builds the body-part dictionaries; the data-asset and empty constructors leave that
 * to subclasses. EarnExp climbs levels as thresholds are passed, and LevelUp spends Xp per raised
 * entry.
 */
using System.Collections.Generic;

namespace SELVILIN.RPG
{
    public abstract class BaseCharacterProfile<A, S, R> : BaseFighterProfile<A, S, R> where A : BaseAttribute where S : BaseSkill where R : BaseSecondaryAttribute<A>
    {
        /// <summary>
        /// Level n is reached once TotalXp is at least entry n-1 of this array.
        /// </summary>
        protected int[] _xpLevels = null;

        public int Level { get; private set; }
        public int Xp { get; private set; }
        public int TotalXp { get; private set; }

        public int ReRollMaxNumber { get; protected set; } = 0;
        public int ReRollNumber { get; protected set; } = 0;

        protected List<IRPGItem> _inventory = null;
        protected Dictionary<Rules.BodyPart, IRPGEquipement> _equipments = null;
        protected Dictionary<Rules.BodyPart, IRPGArmor> _armors = null;

        //Making calculation to get the nb xp inside the current level
        public int NextLevelXP => Level < _xpLevels.Length ? _xpLevels[Level] - _xpLevels[Level - 1] : _xpLevels[^1] - _xpLevels[^2];

        protected void SetInitialHpAndXp(int pHp, int pHpMax, int pXp, int pTotalXp)
        {
            SetInitialHp(pHp, pHpMax);
            SetInitialXp(pXp, pTotalXp);
        }

        /// <summary>
        /// Scans thresholds from the top and sets Level to the highest one reached, counted from 1:
        /// with thresholds 0, 100, 300 and TotalXp 150 the loop stops at index 1 and Level is 2. If
        /// none is reached, Level keeps its previous value; pXp is stored as given, not derived
        /// from TotalXp.
        /// </summary>
        protected void SetInitialXp(int pXp, int pTotalXp)
        {
            _xpLevels = Rules.XP_LEVELS;
            TotalXp = pTotalXp;
            Xp = pXp;

            for (int i = _xpLevels.Length - 1; i >= 0; i--)
            {
                if (_xpLevels[i] <= TotalXp)
                {
                    Level = i + 1;
                    break;
                }
            }
        }

        /// <summary>
        /// The inventory becomes a new list over pInventory's items, and each body part maps to the
        /// last equipment or armor in its array whose flags include that part.
        /// </summary>
        protected void SetItems(IRPGItem[] pInventory, IRPGEquipement[] pEquipments, IRPGArmor[] pArmor)
        {
            _inventory = new List<IRPGItem>(pInventory);

            _equipments = new Dictionary<Rules.BodyPart, IRPGEquipement>();
            _armors = new Dictionary<Rules.BodyPart, IRPGArmor>();

            //Fill the equipements dictionary
            foreach (IRPGEquipement lEquipement in pEquipments)
            {
                //Compute each currentbody part with the equipement bodypart
                foreach (Rules.BodyPart lNoArmorBodyPart in Rules.NO_ARMOR_BODY_PARTS)
                {
                    //Add the bodypart equipement inside dictionary
                    if ((lEquipement.EquipableBodyPart & lNoArmorBodyPart) > 0)
                    {
                        // Indexer assignment overwrites, so a later equipment sharing a part
                        // replaces an earlier one and also replaces a null placeholder.
                        _equipments[lNoArmorBodyPart] = lEquipement;
                    }
                    //Add a null bodypart in dictionary
                    else if (!_equipments.ContainsKey(lNoArmorBodyPart))
                    {
                        // Placeholder for a part no equipment has covered yet; with an empty
                        // pEquipments array no keys are added at all.
                        _equipments.Add(lNoArmorBodyPart, null);
                    }
                }
            }

            //Fill the armor dictionary
            foreach (IRPGArmor lArmor in pArmor)
            {
                //Compute each currentbody part with the equipement bodypart
                foreach (Rules.BodyPart lArmorBodyPart in Rules.ARMOR_BODY_PARTS)
                {
                    // Same bitwise test as IRPGEquipement.Equipable, run over
                    // Rules.ARMOR_BODY_PARTS.
                    if ((lArmor.EquipableBodyPart & lArmorBodyPart) > 0)
                    {
                        _armors[lArmorBodyPart] = lArmor;
                    }
                    else if (!_armors.ContainsKey(lArmorBodyPart))
                    {
                        _armors.Add(lArmorBodyPart, null);
                    }
                }
            }
        }

        /// <summary>
        /// Called from the constructor body, so an override runs before the derived class's own
        /// constructor body.
        /// </summary>
        protected virtual void ConstructorEnd(int pXp, int pTotalXp, int pRerollMax, IRPGItem[] pInventory, IRPGEquipement[] pEquipments, IRPGArmor[] pArmor)
        {
            ReRollMaxNumber = pRerollMax;
            // The pool starts full; ReRoll spends it and ResetReRollNumber refills it.
            ReRollNumber = ReRollMaxNumber;

            // Only Xp is set here because HP already went through the base constructor.
            SetInitialXp(pXp, pTotalXp);

            SetItems(pInventory, pEquipments, pArmor);
        }

        public BaseCharacterProfile(A[] pAttributes, S[] pSkills, int pHp, int pHpMax, int pXp, int pTotalXp, int pRerollMax, IRPGItem[] pInventory, IRPGEquipement[] pEquipments, IRPGArmor[] pArmor) : base(pAttributes, pSkills, pHp, pHpMax)
        {
            ConstructorEnd(pXp, pTotalXp, pRerollMax, pInventory, pEquipments, pArmor);
        }

        /// <summary>
        /// Leaves _xpLevels and the item collections null, so a subclass must run SetInitialXp and
        /// SetItems (or ConstructorEnd) before NextLevelXP, EarnExp or LevelUp are used.
        /// </summary>
        public BaseCharacterProfile(BaseProfileData<A, S> pData) : base(pData)
        {
        }

        public BaseCharacterProfile() { }

        public void ReRoll(BaseTest pTest)
        {
            // No check that rerolls remain; called at zero the count goes negative.
            ReRollNumber--;
            pTest.ReRoll();
        }

        public void ResetReRollNumber()
        {
            ReRollNumber = ReRollMaxNumber;
        }

        public void EarnExp(int pXpValue)
        {
            Xp += pXpValue;
            TotalXp += pXpValue;

            // Loops so one large gain can raise several levels; reaching a threshold reaches its
            // level, as in SetInitialXp. The last level has no threshold above it.
            while (Level < _xpLevels.Length && _xpLevels[Level] <= TotalXp)
            {
                // Xp restarts from each passed threshold: with thresholds 0, 100, 300, Level 1 and
                // TotalXp 0, gaining 350 sets Xp to 250 then 50 and ends at Level 3.
                Xp = TotalXp - _xpLevels[Level];
                Level++;
            }

            LogManager.Player.Log($"Earn {pXpValue} Xp. new {Xp}/{TotalXp} level {Level}");
        }

        /// <summary>
        /// Each entry is one level bought on the character sheet, paid with one level's worth of
        /// Xp; subclasses raise the values.
        /// </summary>
        public virtual void LevelUp(IList<A> pAttributes, IList<S> pSkills)
        {
            // Example: two attributes and one skill with NextLevelXP 200 remove 600 Xp; nothing
            // here keeps Xp from going negative or changes Level.
            Xp -= (pAttributes.Count + pSkills.Count) * NextLevelXP;
        }

        /// <summary>
        /// Default lets every dodge succeed until a subclass overrides it.
        /// </summary>
        public override bool TryDodge(BaseTest.Difficulty pDifficulty, bool pResolve, BaseTest.TestModifier[] pModifiers = null)
        {
            return true;
        }

        public override int WeaponDamages(bool isMeleeAttack)
        {
            //Raw damages
            return 0;
        }
    }
}
