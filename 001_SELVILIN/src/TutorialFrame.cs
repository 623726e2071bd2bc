/*
 * Shows one tutorial entry as a paged popup, measures how long each page stays on screen, and lets
 * a caller await its closing. Open stores the entry, allocates one timer slot per page and jumps
 * to page 0. Every later page change goes through the CurrentPage setter, which adds the elapsed
 * time to the old page, restarts the clock and refreshes the page count, description, arrows and
 * sprite. The close button advances until the last page and then hides the frame, which ends the
 * awaited Open call and leaves the totals in PageTime.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Threading.Tasks;
using SELVILIN.Async;
using UnityEngine.EventSystems;
using SELVILIN;
using SELVILIN.Extensions;
using UnityEngine.InputSystem;
using SELVILIN.Localization;
using SELVILIN.UserInputs;

public class TutorialFrame : MonoBehaviour, IActiveGoTrigger
{
    public static string TUTORIAL_TABLE_NAME = "Tutorial";
    public static string TUTORIAL_CLOSE = "Close_Btn";
    public static string TUTORIAL_NEXT = "Next_Btn";

    [SerializeField]
    private Image _image;

    [SerializeField]
    private TMP_Text _title;

    [SerializeField]
    private TMP_Text _description;

    [SerializeField]
    private TMP_Text _pageCountTxt;

    [SerializeField]
    private Button _leftArrow;

    [SerializeField]
    private Button _rightArrow;

    [SerializeField]
    private TMP_Text _closeButtonTxt;

    [SerializeField]
    private GameObject _defaultSelectedGameObject;

    private int _currentPage;
    /// <summary>
    /// Order matters here: StopTime must run while _currentPage still holds the old page, so the
    /// elapsed time goes to the page that was shown. The update methods read _currentEntry, so the
    /// entry must be set before any assignment.
    /// </summary>
    private int CurrentPage { get
        {
            return _currentPage;
        } set
        {
            StopTime();
            _currentPage = value;
            StartTime();

            UpdateTitle();
            UpdateDescription();
            UpdateArrowVisibility();
            UpdateSprite();
        }
    }

    /// <summary>
    /// Pages is a count, so with 3 pages the last index is 2.
    /// </summary>
    private bool IsLastPage { get
        {
            return CurrentPage == _currentEntry.Pages - 1;
        }
    }

    private TutorialEntry _currentEntry;
    /// <summary>
    /// Seconds spent on each page during the current opening, indexed by page. Revisiting a page
    /// adds to its slot, and Open replaces the array each time.
    /// </summary>
    private float[] _pageTime;
    public float[] PageTime { get
        {
            return _pageTime;
        }
    }

    private float _pageStartingTime;
    private bool _hasTimeStarted;

    /// <summary>
    /// Invoked with true when the frame is shown and false when it is hidden.
    /// </summary>
    public Action<bool> ActiveTrigger { get; set; }

    private void OnEnable()
    {
        UserInputController.Instance.Input.onControlsChanged += OnControlsChanged;
    }

    private void OnDisable()
    {
        UserInputController.Instance.Input.onControlsChanged -= OnControlsChanged;
    }

    private void StopTime()
    {
        if (!_hasTimeStarted)
        {
            return;
        }

        // realtimeSinceStartup ignores Time.timeScale, so pages are timed even while the game is
        // paused by time scale.
        float lStartingTime = (Time.realtimeSinceStartup - _pageStartingTime);

        _pageTime[_currentPage] += lStartingTime;
        // Clearing the flag keeps a repeated StopTime from counting the same interval twice.
        _hasTimeStarted = false;
    }

    private void StartTime()
    {
        _pageStartingTime = Time.realtimeSinceStartup;
        _hasTimeStarted = true;
    }

    private void SetSelectedGameObject()
    {
        EventSystem.current.SetSelectedGameObject(_defaultSelectedGameObject);
    }

    private void UpdateArrowVisibility()
    {
        // With 3 pages, page 0 shows only the right arrow, page 1 shows both, and page 2 shows
        // only the left.
        _leftArrow.gameObject.SetActive(_currentPage > 0);
        _rightArrow.gameObject.SetActive(_currentPage < _currentEntry.Pages - 1);
    }

    private void UpdateTitle()
    {
        // Displays the page one-based, e.g. index 1 of 3 pages reads "2/3".
        _pageCountTxt.SetText($"{_currentPage + 1}/{_currentEntry.Pages}");
    }

    private void UpdateDescription()
    {
        string lDescriptionKey = _currentEntry.GetPageDescription(_currentPage);
        _description.SetText(LocalizationManager.Instance.GetLocalizedString(TUTORIAL_TABLE_NAME, lDescriptionKey));
    }

    private void UpdateSprite()
    {
        _image.sprite = _currentEntry.GetSprite(_currentPage);
        // Hides the Image when the page has no sprite instead of drawing an empty one.
        _image.enabled = _image.sprite != null;
    }

    private void OnControlsChanged(PlayerInput pPlayerInput)
    {
        // Re-fetches the localized description whenever the input scheme changes. On gamepad the
        // default object is reselected so navigation has a starting point.
        UpdateDescription();

        if (pPlayerInput.currentControlScheme == "Gamepad")
        {
            SetSelectedGameObject();
        }
    }

    private void UpdateCloseButtonText()
    {
        // Uses the close label on the last page and the next label elsewhere, matching what
        // TryClose does.
        _closeButtonTxt.SetText(LocalizationManager.Instance.GetLocalizedString(TUTORIAL_TABLE_NAME, IsLastPage ? TUTORIAL_CLOSE : TUTORIAL_NEXT));
    }

    /// <summary>
    /// Handler for the close button: it closes on the last page and otherwise behaves like
    /// NextPage.
    /// </summary>
    public void TryClose()
    {
        if (CurrentPage == _currentEntry.Pages - 1)
        {
            Close();
        } else
        {
            NextPage();
        }
    }

    public void Close()
    {
        StopTime();
        OnDeactive();
    }

    public void NextPage()
    {
        if (IsLastPage)
        {
            return;
        }

        CurrentPage++;

        // Only reaching the last page changes the label, because every earlier page already shows
        // the next text.
        if (IsLastPage)
        {
            UpdateCloseButtonText();
        }
    }

    public void PreviousPage()
    {
        if (CurrentPage <= 0)
        {
            return;
        }

        CurrentPage--;
        // Stepping back can leave the last page, so the label is refreshed on every step back.
        UpdateCloseButtonText();
    }

    public async Task Open(TutorialEntry pEntry)
    {
        // Activation and selection happen before the entry is set. The first CurrentPage
        // assignment then starts the clock for page 0.
        OnActive();
        SetSelectedGameObject();

        _currentEntry = pEntry;
        // A fresh array is made for each opening, so a caller that kept the previous PageTime
        // array keeps its totals.
        _pageTime = new float[pEntry.Pages];
        CurrentPage = 0;

        _image.preserveAspect = true;

        UpdateCloseButtonText();
        _title.SetText(
            LocalizationManager.Instance.GetLocalizedString(TUTORIAL_TABLE_NAME, pEntry.LocalizedName)
        );

        // Completes once the frame is deactivated, normally through Close, which has already
        // stopped the timer.
        await AsyncUtility.WaitUntil(() => !gameObject.activeSelf);
    }

    public void OnActive()
    {
        gameObject.SetActive(true);
        ActiveTrigger?.Invoke(true);
    }

    public void OnDeactive()
    {
        gameObject.SetActive(false);
        ActiveTrigger?.Invoke(false);
    }
}
