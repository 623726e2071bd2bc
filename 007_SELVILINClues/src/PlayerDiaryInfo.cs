/*
 * Carries one mutable flag, set at construction, that marks whether it has been viewed.
 */
namespace SELVILIN.Clues
{
    public class PlayerDiaryInfo
    {
        public bool HasBeenViewed;

        public PlayerDiaryInfo(bool pHasBeenViewed)
        {
            HasBeenViewed = pHasBeenViewed;
        }
    }
}
