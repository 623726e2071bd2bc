/*
 * Each frame, while the book pickup still exists, tests its collider bounds against the player's;
 * on overlap it destroys the pickup and adds a READ_BOOK button.
 */
using UnityEngine;

namespace SELVILIN.GGJ.TheatreScripts
{
    public class GameRules : MonoBehaviour
    {
        public Collider bookPickup;
        public Collider player;
        public GUIActionButtons GUIActionButtons;


        void Update()
        {
            // Unity treats a destroyed object as false, so the button is added only once.
            if (bookPickup)
            {
                if (bookPickup.bounds.Intersects(player.bounds))
                {
                    Destroy(bookPickup.gameObject);

                    GUIActionButtons.AddButton(TheatreActionsEnum.READ_BOOK);
                }
            }

        }
    }
}
