/*
 * Puts a Selectable on each character that turns EventSystem events into the chooser's behaviour.
 * Select and deselect, coming from gamepad navigation or from the chooser's pointer raycast,
 * change the outline colour and show or hide the info frame. Submit and cancel call the chooser's
 * SelectCharacter and DeSelectCharacter. Init, called from the chooser's Awake, must run before
 * any event arrives. The trigger BoxCollider is off while the character is chosen, so pointer
 * raycasts skip it until the character has walked back.
 */
using SELVILIN.Extensions;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SELVILIN
{
    [RequireComponent(typeof(BaseCharacterController))]
    public class CharacterSelectable : Selectable, ISubmitHandler, ICancelHandler
    {
        /// <summary>
        /// Set by Init; every handler below depends on it.
        /// </summary>
        private BaseChooseYourCharacter _chooseYourCharacter;
        private BaseCharacterController _controller;
        private BoxCollider _triggerColider;

        [SerializeField] private Color _outlineDefaultColor = Color.black;
        [SerializeField] private Color _outlineHoverColor = Color.yellow;
        [SerializeField] private Renderer[] _renderer;
        /// <summary>
        /// Shader names are matched exactly, and each is paired with the name of its outline colour
        /// property. Materials using any other shader keep their colour.
        /// </summary>
        public const string UNITY_TOON_SHADER = "Toon";
        public const string UNITY_TOON_OUTLINE = "_Outline_Color";
        public const string FLATKIT_SHADER = "FlatKit/Stylized Surface";
        public const string FLATKIT_OUTLINE = "_OutlineColor";

        /// <summary>
        /// One list is reused across renderers; GetMaterials fills it for each renderer, and it is
        /// cleared afterwards so one renderer's materials are never processed twice.
        /// </summary>
        private void ChangeCharacterOutline(Color pColor)
        {
            List<Material> lMatTab = new List<Material>();

            for (int i = 0; i < _renderer.Length; i++)
            {
                _renderer[i].GetMaterials(lMatTab);

                for (int j = 0; j < lMatTab.Count; j++)
                {
                    if (lMatTab[j] != null)
                    {
                        if (lMatTab[j].shader.name == CharacterSelectable.FLATKIT_SHADER)
                        {
                            lMatTab[j].SetColor(CharacterSelectable.FLATKIT_OUTLINE, pColor);
                        }
                        else if (lMatTab[j].shader.name == CharacterSelectable.UNITY_TOON_SHADER)
                        {
                            lMatTab[j].SetColor(CharacterSelectable.UNITY_TOON_OUTLINE, pColor);
                        }
                    }
                    else
                    {
                        // Reached for an empty material slot, not for a different shader.
                        Debug.LogWarning("Le shader n'est pas le shader Toon attendu.");
                    }
                }
                lMatTab.Clear();
            }
        }

        /// <summary>
        /// The chosen character keeps its look. The info frame follows hover only while nothing is
        /// chosen; once a choice exists, hovering another character changes just its outline.
        /// </summary>
        private void SetHover()
        {
            if (_chooseYourCharacter.CurrentSelectedCharacter != null && _chooseYourCharacter.CurrentSelectedCharacter.Controller == _controller)
            {
                return;
            }
            if (_chooseYourCharacter.CurrentSelectedCharacter == null)
            {
                _chooseYourCharacter.DisplayCharacterInfo(_controller);
            }
            ChangeCharacterOutline(_outlineHoverColor);
        }

        /// <summary>
        /// Mirrors SetHover: the chosen character is untouched, and the info frame is hidden only
        /// when no choice exists.
        /// </summary>
        private void SetExitHover()
        {
            if (_chooseYourCharacter.CurrentSelectedCharacter != null && _chooseYourCharacter.CurrentSelectedCharacter.Controller == _controller)
            {
                return;
            }
            if (_chooseYourCharacter.CurrentSelectedCharacter == null)
            {
                _chooseYourCharacter.HideCharacterInfo();
            }
            ChangeCharacterOutline(_outlineDefaultColor);
        }

        /// <summary>
        /// Both components are read from this GameObject.
        /// </summary>
        public void Init(BaseChooseYourCharacter pChoose)
        {
            _chooseYourCharacter = pChoose;
            _controller = GetComponent<BaseCharacterController>();
            _triggerColider = GetComponent<BoxCollider>();
        }

        #region EventSystem

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            SetHover();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            SetExitHover();
        }

        /// <summary>
        /// Accepts only when interactable, when the chooser is unlocked, when this character is not
        /// already chosen, and when it is not walking. The collider is disabled before the await so
        /// the raycast no longer hits it. A refused submit re-applies the hover state instead.
        /// </summary>
        public async void OnSubmit(BaseEventData eventData)
        {
            if (interactable && _chooseYourCharacter.IsSelectable(_controller) && _controller.IsWalking == false)
            {
                ChangeCharacterOutline(_outlineDefaultColor);

                _triggerColider.enabled = false;
                await _chooseYourCharacter.SelectCharacter(_controller);
            }
            else
            {
                OnSelect(eventData);
            }
        }

        /// <summary>
        /// Acts only for the chosen character after its walk has finished. The collider comes back
        /// only once the walk to the origin completes.
        /// </summary>
        public async void OnCancel(BaseEventData eventData)
        {
            if (interactable == false || _chooseYourCharacter.IsSelected(_controller) == false)
            {
                return;
            }

            ChangeCharacterOutline(_outlineDefaultColor);

            await _chooseYourCharacter.DeSelectCharacter(_controller);
            _triggerColider.enabled = true;
        }

        #endregion
    }
}
