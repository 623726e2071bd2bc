/*
 * Item equipped on Rules.BodyPart flags; Equipable is true when pBodyPart shares any flag.
 */
namespace SELVILIN.RPG
{
    public interface IRPGEquipement : IRPGItem
    {
        public Rules.BodyPart EquipableBodyPart { get; }

        public bool Equipable(Rules.BodyPart pBodyPart)
        {
            return (EquipableBodyPart & pBodyPart) > 0;
        }
    }
}
