/*
 * Fighter profile for creatures, without experience, rerolls or items; every constructor passes
 * straight to BaseFighterProfile.
 */
namespace SELVILIN.RPG
{
    public abstract class BaseCreatureProfile<A, S, R> : BaseFighterProfile<A, S, R> where A : BaseAttribute where S : BaseSkill where R : BaseSecondaryAttribute<A>
    {
        public BaseCreatureProfile(A[] pAttributes, S[] pSkills, int pHp, int pHpMax) : base(pAttributes, pSkills, pHp, pHpMax)
        {

         }

        public BaseCreatureProfile(BaseProfileData<A, S> pData) : base(pData) { }

        public BaseCreatureProfile() { }

        /// <summary>
        /// Opposite default to character profiles: creatures never dodge, and deal 0 weapon damage,
        /// unless a subclass overrides these.
        /// </summary>
        public override bool TryDodge(BaseTest.Difficulty pDifficulty, bool pResolve, BaseTest.TestModifier[] pModifiers = null)
        {
            return false;
        }

        public override int WeaponDamages(bool isMeleeAttack)
        {
            //Raw damages
            return 0;
        }
    }
}
