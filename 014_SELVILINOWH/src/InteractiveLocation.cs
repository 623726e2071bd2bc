using System.Threading.Tasks;
using UnityEngine;

namespace SELVILIN.OWH
{
    /// <summary>
    /// A place the player can interact with; the player's input stays locked until Interact ends.
    /// </summary>
    public abstract class InteractiveLocation : MonoBehaviour
    {
        public abstract Task Interact(OWHPlayerCharacter pPlayer);
    }
}
