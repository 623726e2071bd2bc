/*
 * Adds UI Toolkit buttons under the "TheatreButtons" element of the UIDocument and tracks mouse
 * hover over them in IsOverSomeButton. Mouse enter sets the flag, while mouse leave and detaching
 * from the panel clear it.
 */
using UnityEngine;
using UnityEngine.UIElements;

namespace SELVILIN.GGJ.TheatreScripts
{
    [RequireComponent(typeof(UIDocument))]
    public class GUIActionButtons : MonoBehaviour
    {

        public UIDocument canvas;

        void Start()
        {
            // Replaces any canvas reference set in the Inspector with the UIDocument on this
            // object.
            canvas = GetComponent<UIDocument>();

        }


        /// <summary>
        /// One flag is shared by every button added.
        /// </summary>
        public bool IsOverSomeButton { get; private set; }


        public void DeleteButton(Button button)
        {
        }


        public void AddButton(TheatreActionsEnum action)
        {
            // Every call creates a new button labelled "Book", whatever the action; the lambda
            // captures the action for ButtonOnclicked.
            var buttons = new Button();
            buttons.AddToClassList("inventory-button");

            buttons.RegisterCallback<MouseEnterEvent>(_OnHover);
            buttons.RegisterCallback<MouseLeaveEvent>(_OutUI);
            buttons.RegisterCallback<DetachFromPanelEvent>(_DestroyButton);

            buttons.clickable.clicked += () => ButtonOnclicked(action);
            buttons.text = "Book";

            canvas.rootVisualElement.Q<VisualElement>("TheatreButtons").Add(buttons);
        }



        private void _OnHover(MouseEnterEvent p)
        {
            IsOverSomeButton = true;
        }
        private void _OutUI(MouseLeaveEvent p)
        {
            IsOverSomeButton = false;
        }
        private void _DestroyButton(DetachFromPanelEvent p)
        {
            IsOverSomeButton = false;
        }



        void ButtonOnclicked(TheatreActionsEnum action)
        {


        }
    }
}
