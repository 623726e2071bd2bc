/*
 * Map button for one investigation location: it sets its sprites, interactability, title placement
 * and pawn container from the location's Visited and Locked flags, and blocks input so a locked or
 * occupied room cannot be activated. Init must run first, because it records the title's visited
 * position, stores the callback that OnSelect invokes and does the first refresh. UpdateRoom can
 * then be called again whenever the location's progress changes. Hovering with the pointer clears
 * any keyboard or gamepad selection held by another map button.
 */
using System;
using static SELVILIN.Extensions.CustomDelegate; 
using SELVILIN.Story;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;

/// <summary>
///     Bouton pour chaque room/lieux sur une map
/// </summary>
public class MapLocationBtn : Polygon2DButton
{
    /// <summary>
    /// Sprite sets for the three progress groups named by the regions, plus a shared disabled
    /// sprite; UpdateRoomSprite copies one group into the button's SpriteState. Only the getters
    /// are read, and the private setters are not called in the code shown.
    /// </summary>
    [Serializable]
    private struct LocationSprite
    {
        #region VISITEE LOCKED

        [SerializeField] private Sprite fa;
        [SerializeField] private Sprite fb;
        [SerializeField] private Sprite fc;
        [SerializeField] private Sprite fd;

        public Sprite VL_Normal
        {
            get => fa;
            private set => fa = value;
        } // 100% OPAQUE
        public Sprite VL_Selected
        {
            get => fb;
            private set => fb = value;
        } // 100% OPAQUE
        public Sprite VL_Hoover
        {
            get => fc;
            private set => fc = value;
        } // SelectColorTint
        public Sprite VL_Pressed
        {
            get => fd;
            private set => fd = value;
        } // SelectColorTint

        #endregion

        #region VISITEE OUVERT

        [SerializeField] private Sprite fe;
        [SerializeField] private Sprite ff;
        [SerializeField] private Sprite fg;
        [SerializeField] private Sprite fh;

        public Sprite VO_Normal
        {
            get => fe;
            private set => fe = value;
        } // 100% OPAQUE
        public Sprite VO_Selected
        {
            get => ff;
            private set => ff = value;
        } // 100% OPAQUE
        public Sprite VO_Hoover
        {
            get => fg;
            private set => fg = value;
        } // SelectColorTint
        public Sprite VO_Pressed
        {
            get => fh;
            private set => fh = value;
        } // SelectColorTint

        #endregion

        #region NON VISITEE

        [SerializeField] private Sprite fi;
        [SerializeField] private Sprite fj;
        [SerializeField] private Sprite fk;
        [SerializeField] private Sprite fl;

        public Sprite UO_Normal
        {
            get => fi;
            private set => fi = value;
        } // SelectColorTint NORMAL TransitionType
        public Sprite UO_Selected
        {
            get => fj;
            private set => fj = value;
        }   // 100% OPAQUE Si OnPointerEnter => UO_Hoover
        public Sprite UO_Hoover
        {
            get => fk;
            private set => fk = value;
        }   // 100% OPAQUE 
        public Sprite UO_Pressed
        {
            get => fl;
            private set => fl = value;
        } // SelectColorTint

        #endregion

        /// <summary>
        /// Used as the disabledSprite in all four branches of UpdateRoomSprite, including the
        /// unvisited locked case where the button is made non-interactable.
        /// </summary>
        [SerializeField] public Sprite Disabled; // 25% opaque
    }

    /// <summary>
    /// Serialized through its backing field, so the location is assigned in the inspector; the
    /// visuals read its Visited and Locked values and the input guards also read Player.
    /// </summary>
    [field: SerializeField]
    public InvestigationSpaceLocation Location { get; private set; } // pour que je sache d'ou vient la map et la location

    [SerializeField] private LocationSprite _sprites;
    [SerializeField] private GameObject _roomTitleGo;
    /// <summary>
    /// Anchored position given to the room title only when the room is unvisited and open; the
    /// visited position is captured in Init instead.
    /// </summary>
    [SerializeField] private Vector2 _roomTitleUnknowPosition;

    /// <summary>
    /// Shown only for a visited, unlocked room and hidden in the other three cases.
    /// </summary>
    [field: SerializeField] public Transform PawnsParent { get; private set; }

    private Vector2 _titleFrameVisitedPosition;

    private Action<RectTransform> _onSelect;

    /// <summary>
    /// The title position must be read before UpdateRoom runs: for an unvisited open room
    /// UpdateRoom moves the title to _roomTitleUnknowPosition, so reading it afterwards would store
    /// that position as the visited one. The cancel delegate is wrapped in a listener only when one
    /// is given.
    /// </summary>
    public void Init(Action<RectTransform> OnSelect, VoidDelegate pCancel = null)
    {
        _titleFrameVisitedPosition = _roomTitleGo
                                     .GetComponent<RectTransform>().anchoredPosition;

        if (pCancel != null)
            CancelEvent.AddListener(() =>
                                    {
                                        pCancel.Invoke();
                                    });
        _onSelect = OnSelect;
        UpdateRoom();
    }

    /// <summary>
    /// The title is hidden for any locked room, visited or not, and shown otherwise, after the
    /// sprites have been refreshed.
    /// </summary>
    public void UpdateRoom()
    {
        UpdateRoomSprite();
        // Ne pas montrer l'indication de salle si la salle est verrouillee
        _roomTitleGo.SetActive(!Location.Locked);
    }

    /// <summary>
    ///     Mets a jour le sprite sur le bouton de cette salle en fonction de l'avancement
    /// </summary>
    private void UpdateRoomSprite()
    {
        // Four cases from Visited and Locked. Example: a visited but locked room stays
        // interactable with its locked sprites, so it can be hovered and selected, while OnSubmit
        // and the pointer overrides still refuse to activate it.
        if (Location.Visited)
        {
            // VISITEE
            interactable = true;

            _roomTitleGo.GetComponent<RectTransform>().anchoredPosition = _titleFrameVisitedPosition;

            if (Location.Locked)
            {
                // VERROUILLEE
                image.sprite      = _sprites.VL_Normal;
                spriteState       = new SpriteState
                                    {
                                        pressedSprite     = _sprites.VL_Pressed,
                                        disabledSprite    = _sprites.Disabled,
                                        highlightedSprite = _sprites.VL_Hoover,
                                        selectedSprite    = _sprites.VL_Selected
                                    };
                PawnsParent.gameObject.SetActive(false);
            }
            else
            {
                // OUVERTE
                image.sprite      = _sprites.VO_Normal;
                spriteState       = new SpriteState
                                    {
                                        pressedSprite     = _sprites.VO_Pressed,
                                        disabledSprite    = _sprites.Disabled,
                                        highlightedSprite = _sprites.VO_Hoover,
                                        selectedSprite    = _sprites.VO_Selected
                                    };
                PawnsParent.gameObject.SetActive(true);
            }
        }
        else
        {
            // NON VISITEE
            if (Location.Locked)
            {
                // NON VISITEE & VERROUILLEE
                interactable   = false;
                // This branch only turns interactivity off and sets a disabled sprite; it leaves
                // image.sprite and the title position as they were.
                spriteState = new SpriteState
                              {
                                  pressedSprite  = null,
                                  disabledSprite = _sprites.Disabled
                              };
                PawnsParent.gameObject.SetActive(false);
            }
            else
            {
                // NON VISITEE & OUVERTE
                _roomTitleGo.GetComponent<RectTransform>().anchoredPosition = _roomTitleUnknowPosition;

                interactable = true;
                image.sprite = _sprites.UO_Normal;
                spriteState = new SpriteState
                              {
                                  pressedSprite     = _sprites.UO_Pressed,
                                  disabledSprite    = _sprites.Disabled,
                                  highlightedSprite = _sprites.UO_Hoover
                              };
                PawnsParent.gameObject.SetActive(false);
            }
        }
    }

    #region OVERRIDES

    /// <summary>
    /// _onSelect is invoked before the base handling, with this button's RectTransform; it is set
    /// only by Init, so selecting the button before Init throws.
    /// </summary>
    public override void OnSelect(BaseEventData pEventData)
    {
        // OnSelectRoom
        _onSelect.Invoke(GetComponent<RectTransform>());

        base.OnSelect(pEventData);
    }

    /// <summary>
    /// A locked room, or one whose Location.Player is set, drops the submit entirely because the
    /// base call is skipped.
    /// </summary>
    public override void OnSubmit(BaseEventData pEventData)
    {
        // Si la salle n'est pas verrouillée & quelle n'est pas occupée
        if (!Location.Locked && Location.Player == null)
            base.OnSubmit(pEventData);
    }

    /// <summary>
    /// Same guard as OnSubmit, applied when the press starts.
    /// </summary>
    public override void OnPointerDown(PointerEventData pEventData)
    {
        // Si la salle n'est pas verrouillée & quelle n'est pas occupée
        if (!Location.Locked && Location.Player == null)
            base.OnPointerDown(pEventData);
    }

    public override void OnPointerClick(PointerEventData pEventData)
    {
        // Si la salle n'est pas verrouillée & quelle n'est pas occupée
        // la difference avec pointer down, c'est qu'il faut attendre le release du clic
        if (!Location.Locked && Location.Player == null)
            base.OnPointerClick(pEventData);
    }

    /// <summary>
    /// Non-interactable rooms ignore hover. When hovered, SetAsLastSibling moves this button to the
    /// end of its parent's children so it renders above neighbouring buttons.
    /// </summary>
    public override void OnPointerEnter(PointerEventData pEventData)
    {
        if (!interactable)
            return;
        base.OnPointerEnter(pEventData);

        // if Cursor is hovered
        if (IsHovered)
        {
            transform.SetAsLastSibling();

            // CANCEL Select

            if (EventSystem.current.currentSelectedGameObject == null)
                return;
            // If the current selection is a map button, it is deselected and the EventSystem
            // selection is cleared, so the hovered room is not shown next to a stale keyboard or
            // gamepad selection; other selected objects are left alone.
            if (EventSystem.current.currentSelectedGameObject.TryGetComponent(out MapLocationBtn oldBtn))
            {
                oldBtn.OnDeselect(pEventData);
                EventSystem.current.SetSelectedGameObject(null);
            }
        }
    }

    /// <summary>
    /// Exit and move events are dropped for non-interactable rooms, matching OnPointerEnter.
    /// </summary>
    public override void OnPointerExit(PointerEventData pEventData)
    {
        if (!interactable)
            return;
        base.OnPointerExit(pEventData);
    }

    public override void OnPointerMove(PointerEventData pEventData)
    {
        if (!interactable)
            return;
        base.OnPointerMove(pEventData);
    }

    #endregion
}
