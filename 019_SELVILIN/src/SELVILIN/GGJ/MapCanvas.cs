/*
 * Drives the investigation map screen. Init must run first: it stores the game canvas, level,
 * input controller and raycaster that every other method uses. SetPawns builds one pawn image per
 * character, and pawns are later matched to characters by sprite identity. Open refreshes the
 * rooms, selects the nearest reachable room and centers the view. Travel starts the level's GoTo
 * and moves the matching pawns room by room as the level reports each next point, then parks them
 * under the destination. During travel, inputs and raycasts are locked; EndTravel restores
 * raycasts, but navigator listeners come back only through Open.
 */
using SELVILIN.Async;
using SELVILIN.Extensions;
using static SELVILIN.Extensions.CustomDelegate;
using SELVILIN.Story;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SELVILIN.GGJ
{
    public class MapCanvas : MonoBehaviour, IActiveGoTrigger
    {
        /// <summary>
        /// Seconds each pawn takes to move to the next room on the path.
        /// </summary>
        [SerializeField] private float _moveDuration = 2f;
        /// <summary>
        /// Pause after every hop before the level is asked for the next point.
        /// </summary>
        [SerializeField] private float _crossWaitDuration = 0.5f;
        [SerializeField] private AnimationCurve _moveCurve;
        [SerializeField] private MapLocationBtn[] _roomButtons;
        [SerializeField] private Button _backButton;
        [SerializeField] private Map2DNavigator _mapNavigator;
        /// <summary>
        /// The template object itself becomes the player's pawn at index 0; NPC pawns are clones
        /// placed under _pawnMovingParent.
        /// </summary>
        [SerializeField] private GameObject _pawnModel;
        [SerializeField] private RectTransform _pawnMovingParent;

        /// <summary>
        /// Index 0 is the player; lookups compare MapSprite references, so two characters sharing a
        /// sprite resolve to the first such pawn.
        /// </summary>
        private Image[] _charactersPawns;

        public Action<bool> ActiveTrigger { get; set; }
        private GameCanvas _gameCanvas;
        private InvestigationLevel _level;
        private UserInputs.UserInputController _userInput;
        private GraphicRaycaster _raycaster;

        /// <summary>
        /// Linear scan of the room buttons; returns null when no button holds the location.
        /// </summary>
        private MapLocationBtn GetLocationBtn(InvestigationSpaceLocation pLocation)
        {
            for (int i = 0; i < _roomButtons.Length; i++)
            {
                if (_roomButtons[i].Location == pLocation)
                    return _roomButtons[i];
            }
            return null;
        }

        public void OnActive()
        {
            gameObject.SetActive(true);
            AudioManager.Instance.PlayOpenFrame();
            ActiveTrigger?.Invoke(true);
        }

        public void OnDeactive()
        {
            AudioManager.Instance.PlayCloseFrame();
            // Passing true removes the navigator's input listeners but leaves UI raycasts enabled.
            LockInputs(true);
            gameObject.SetActive(false);
            ActiveTrigger?.Invoke(false);
        }

        public void Init(GameCanvas pGameCanvas, InvestigationLevel pLevel)
        {
            _gameCanvas = pGameCanvas;
            _level = pLevel;
            for (int i = 0; i < _roomButtons.Length; i++)
            {
                // Each room button receives the navigator's CenterOn and this canvas's return
                // handler.
                _roomButtons[i].Init(_mapNavigator.CenterOn, OnReturnBtnClick);
            }
            _userInput = UserInputs.UserInputController.Instance;
            _raycaster = GetComponent<GraphicRaycaster>();
        }

        public void SetPawns(OWH.OWHPlayerCharacter pPlayer, params OWH.OWHAICharacter[] pNpcs)
        {
            // One slot per NPC plus one for the player.
            _charactersPawns = new Image[pNpcs.Length + 1];

            SetPawn(_pawnModel, pPlayer.MapSprite, pPlayer.Name, 0);
            for (int i = 0; i < pNpcs.Length; i++)
            {
                SetPawn(Instantiate(_pawnModel, _pawnMovingParent), pNpcs[i].MapSprite, pNpcs[i].Name, i + 1);
            }
        }

        private void SetPawn(GameObject pImageGo, Sprite pSprite, string pName, int pIndex)
        {
            _charactersPawns[pIndex] = pImageGo.GetComponent<Image>();
            _charactersPawns[pIndex].sprite = pSprite;
            _charactersPawns[pIndex].name = pName;
        }

        /// <summary>
        /// For every character the level reports at a location, moves that character's pawn under
        /// the room button's PawnsParent; characters with no matching pawn are skipped.
        /// </summary>
        private void UpdateCharacters()
        {
            List<InvestigationLevel.CharactersLocation> lCharsLocts = _level.GetCharactersLocation();
            for (int i = 0; i < lCharsLocts.Count; i++)
            {
                for (int j = 0; j < lCharsLocts[i].Characters.Length; j++)
                {
                    for (int k = 0; k < _charactersPawns.Length; k++)
                    {
                        if (lCharsLocts[i].Characters[j].MapSprite == _charactersPawns[k].sprite)
                        {
                            _charactersPawns[k].transform.SetParent(GetLocationBtn(lCharsLocts[i].Location).PawnsParent);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With the default false, raycasts are also disabled, so the map ignores pointer clicks
        /// while pawns travel.
        /// </summary>
        private void LockInputs(bool pEnableRaycast = false)
        {
            _mapNavigator.RemoveInputsListeners(_userInput);
            _raycaster.enabled = pEnableRaycast;
        }

        public void UpdateMap()
        {
            for (int i = 0; i < _roomButtons.Length; i++)
            {
                _roomButtons[i].UpdateRoom();
            }
            UpdateCharacters();
        }

        public async Task Travel(InvestigationSpaceLocation pDest, OWH.OWHCharacter[] pCharacters)
        {
            Task lGotoTask = _level.GoTo(pDest, pCharacters);
            InvestigationSpaceLocation lLastLocation = _level.CurrentLocation;

            Image[] lMovingPawns = new Image[pCharacters.Length];
            MapLocationBtn lDestBtn = GetLocationBtn(pDest);
            MapLocationBtn lActualLocationtBtn = GetLocationBtn(lLastLocation);

            LockInputs();
            // The view follows the player's pawn even when the player is not among the travelling
            // characters.
            _mapNavigator.Follow(_charactersPawns[0].rectTransform);

            // Matching pawns are pulled out of their room into _pawnMovingParent so they can be
            // animated freely; an entry of lMovingPawns stays null if no pawn has that sprite.
            for (int i = 0; i < pCharacters.Length; i++)
            {
                for (int j = 0; j < _charactersPawns.Length; j++)
                {
                    if (pCharacters[i].MapSprite == _charactersPawns[j].sprite)
                    {
                        lMovingPawns[i] = _charactersPawns[j];
                        _charactersPawns[j].transform.SetParent(_pawnMovingParent);
                        break;
                    }
                }
            }

            EventSystem.current.SetSelectedGameObject(null);

            // Waits up to two seconds, adding deltaTime after each end of frame, for the level to
            // report a travel in progress (FinishTravel becoming false).
            float lTimer = 0f;
            int lTimeout = 2;
            while (lTimeout > lTimer && _level.FinishTravel)
            {
                await Awaitable.EndOfFrameAsync();
                lTimer += Time.deltaTime;
            }
            // If the travel never began, the GoTo task is disposed and the pawns are placed at the
            // destination without animation.
            if (_level.FinishTravel)
            {
                LogManager.Gameplay.LogError("bug", "No travel after 2 seconds !");
                lGotoTask.Dispose();
                EndTravel(lActualLocationtBtn, lDestBtn, lMovingPawns);
                return;
            }

            // Each pass advances the level by one point. The pawns then move to that room button's
            // anchored position shifted by half its width right and half its height down. Example:
            // anchored (100, -50) and size (80, 40) give a target of (140, -70).
            while (!_level.FinishTravel)
            {
                lLastLocation = _level.TravelNextPoint();
                lActualLocationtBtn = GetLocationBtn(lLastLocation);
                RectTransform lBtnRect = lActualLocationtBtn.GetComponent<RectTransform>();
                await UpdateTravel(lActualLocationtBtn, lBtnRect.anchoredPosition + new Vector2(lBtnRect.sizeDelta.x, -lBtnRect.sizeDelta.y) / 2f, lMovingPawns);
            }
            EndTravel(lActualLocationtBtn, lDestBtn, lMovingPawns);
            // The level's own travel task is awaited last, so callers resume only after both the
            // animation and the level have finished.
            await lGotoTask;
        }

        private void EndTravel(MapLocationBtn pActualLocationtBtn, MapLocationBtn pDestBtn, Image[] pMovingPawns)
        {
            // Only raycasts are restored here; the navigator's input listeners stay removed until
            // Open runs again.
            _raycaster.enabled = true;
            _mapNavigator.StopFollow();
            _mapNavigator.CenterOnAsync(pActualLocationtBtn.GetComponent<RectTransform>());
            for (int i = 0; i < pMovingPawns.Length; i++)
            {
                pMovingPawns[i].transform.SetParent(pDestBtn.PawnsParent);
            }
        }

        /// <summary>
        /// The first moving pawn leads to the target, and the others line up behind it against its
        /// direction of travel, spaced by half its width. Example: a leader 40 wide moving from (0,
        /// 0) to (100, 0) gives direction (-20, 0), so followers target (80, 0) and (60, 0). If the
        /// leader is already on the target, the normalized vector is zero and all pawns share one
        /// spot.
        /// </summary>
        private async Task UpdateTravel(MapLocationBtn pDestBtn, Vector2 pTargetAnchoredPosition, Image[] pMovingPawns)
        {
            LogManager.Gameplay.Log($"UpdateTravel {pDestBtn.Location.KeyText} to this anchoredPos {pTargetAnchoredPosition}");
            Vector2[] lTargetAnchoredPositions = new Vector2[pMovingPawns.Length];
            lTargetAnchoredPositions[0] = pTargetAnchoredPosition;

            if (pMovingPawns.Length > 1)
            {
                float lRadius = pMovingPawns[0].rectTransform.rect.width * 0.5f;
                Vector2 lDirection = -(lTargetAnchoredPositions[0] - pMovingPawns[0].rectTransform.anchoredPosition).normalized * lRadius;

                for (int i = 1; i < pMovingPawns.Length; i++)
                {
                    lTargetAnchoredPositions[i] = lTargetAnchoredPositions[0] + lDirection * i;
                }
            }

            Task[] lMoveTasks = new Task[pMovingPawns.Length];
            for (int i = 0; i < lMoveTasks.Length; i++)
            {
                lMoveTasks[i] = pMovingPawns[i].GetComponent<RectTransform>().MoveAnchoredPos(lTargetAnchoredPositions[i], _moveDuration, _moveCurve);
            }
            // All pawns move at the same time; the room refresh and the pause come only after
            // every move finishes.
            await Task.WhenAll(lMoveTasks);

            pDestBtn.UpdateRoom();
            await Awaitable.WaitForSecondsAsync(_crossWaitDuration);
        }

        private Vector2 WorldToAnchoredPosition(Vector3 pWorldPos, RectTransform pTargetRect)
        {
            // A null camera is passed to both conversions; the result is a local point inside the
            // target's parent rect.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(pTargetRect.parent as RectTransform, RectTransformUtility.WorldToScreenPoint(null, pWorldPos), null, out Vector2 lPos);
            LogManager.Gameplay.Log($"WorldToAnchoredPosition of WorldPos {pWorldPos} to this parent {pTargetRect.name} result {lPos}");
            return lPos;
        }

        /// <summary>
        /// Being async void, callers cannot await it; the centering happens after the end of the
        /// current frame.
        /// </summary>
        public async void Open(InvestigationSpaceLocation pCurentLocation)
        {
            RectTransform lCurrentLocationBtnTransfrom = null;
            List<MapLocationBtn> lAccesibles = new List<MapLocationBtn>();

            // Restores the navigator listeners that LockInputs removed.
            _mapNavigator.AddInputsListeners(_userInput);
            for (int i = 0; i < _roomButtons.Length; i++)
            {
                _roomButtons[i].UpdateRoom();
                if (_roomButtons[i].Location == pCurentLocation)
                {
                    lCurrentLocationBtnTransfrom = _roomButtons[i].GetComponent<RectTransform>();
                    // Sorts candidate buttons by their UI distance to the current room's button,
                    // so the first entry is the nearest.
                    DistanceComparerUI<MapLocationBtn> lSorter = new DistanceComparerUI<MapLocationBtn>(lCurrentLocationBtnTransfrom, null);

                    InvestigationSpaceLocation[] lAccesibleLocations = pCurentLocation.AccessibleLocation;

                    for (int j = 0; j < lAccesibleLocations.Length; j++)
                    {
                        // Unlocked neighbours are preferred; locked ones are offered only when no
                        // neighbour is unlocked, so a button can still receive selection.
                        if (!lAccesibleLocations[j].Locked)
                            lAccesibles.Add(GetLocationBtn(lAccesibleLocations[j]));
                    }
                    if (lAccesibles.Count == 0)
                    {
                        for (int j = 0; j < lAccesibleLocations.Length; j++)
                        {
                            if (lAccesibleLocations[j].Locked)
                                lAccesibles.Add(GetLocationBtn(lAccesibleLocations[j]));
                        }
                    }
                    lAccesibles.Sort(lSorter);
                    lAccesibles[0].Select();
                }
            }
            // Pawns are placed after every room has been refreshed.
            UpdateCharacters();

            OnActive();
            await Awaitable.EndOfFrameAsync();

            _mapNavigator.CenterOn(lCurrentLocationBtnTransfrom);

        }

        public void OnReturnBtnClick()
        {
            OnDeactive();
        }
        public void SubmitLocation(MapLocationBtn pLocationBtn)
        {
            // Passes the chosen room's location to the GameCanvas stored by Init.
            _gameCanvas.SelectMapLocation(pLocationBtn.Location);
        }
    }
}
