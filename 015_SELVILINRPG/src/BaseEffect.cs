/*
 * Contract for an effect that tells whether it applies to an attribute or a skill and returns an
 * integer result when executed on one.
 */
namespace SELVILIN.RPG
{
    public abstract class BaseEffect
    {
        public abstract bool HasEffect(BaseAttribute pAttribute);
        public abstract int ExecuteEffect(BaseAttribute pAttribute);
        public abstract bool HasEffect(BaseSkill pSkill);
        public abstract int ExecuteEffect(BaseSkill pSkill);
    }
}
