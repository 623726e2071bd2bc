/*
 * Wraps a fighter for one fight with its initiative, its side and a floating canvas spawned as a
 * child of its controller.
 */
using System.Text;
using UnityEngine;

namespace SELVILIN.RPG
{
    public class InCombatFighter<A, S, SA, FA> where A : BaseAttribute where S : BaseSkill where SA : BaseSecondaryAttribute<A> where FA : System.Enum
    {
        public IFighter<A, S, SA, FA> Fighter { get; private set; } = null;
        /// <summary>
        /// Public field so the fight manager can set it from the profile after creation.
        /// </summary>
        public int Initiative = 0;
        /// <summary>
        /// Side is fixed at construction; true for allies.
        /// </summary>
        public bool Ally { get; private set; }

        public Fighter3DCanvas Canvas { get; private set; } = null;

        public InCombatFighter(IFighter<A, S, SA, FA> pFighter, int pInitiative, bool pAlly, GameObject pFighter3DCanvasPrefab, Camera pCamera)
        {
            Fighter = pFighter;
            Initiative = pInitiative;
            Ally = pAlly;

            //Instanciate UI
            GameObject lCanvasInstance = Object.Instantiate(pFighter3DCanvasPrefab, pFighter.Controller.transform);
            // The instance is a child of the controller, so the offset is relative to the fighter
            // and the canvas follows it; the prefab needs a RectTransform and a Fighter3DCanvas.
            lCanvasInstance.GetComponent<RectTransform>().localPosition = pFighter.UI3DCanvasOffset;
            Canvas = lCanvasInstance.GetComponent<Fighter3DCanvas>();
            // Init receives the fight camera passed in by StartCombat.
            Canvas.Init(pCamera);
        }

        public override string ToString()
        {
            StringBuilder lSb = new StringBuilder("InCombatFighter[");
            lSb.AppendFormat("Profile:{0}", Fighter);
            lSb.AppendFormat("Initiative:{0}", Initiative);
            lSb.AppendFormat("Ally:{0}", Ally);
            lSb.Append("]");

            return lSb.ToString();
        }
    }
}
