/*
 * Runs the dialogue panel. Each line is appended as a pooled text object, prefixed with the
 * speaker tag, any test result and the style for its message type, then revealed character by
 * character or shown at once, after which the continue control is enabled. ContinueStory plays the
 * next queued line or hands control back to the story manager. DisplayChoice builds numbered
 * choice buttons and can start a countdown that picks one at random; SetChoice reports the pick
 * and moves on. Any button press cancels whichever reveal source _playTextCancel holds at that
 * moment, and each reveal installs a fresh source. Opening the window stops game time and closing
 * resumes it.
 */
using SELVILIN.Extensions;
using SELVILIN.RPG;
using SELVILIN.Localization;
using SELVILIN.Async;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using TMPro;
using System.Threading.Tasks;
using System.Threading;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;

namespace SELVILIN.Story
{
    /// <summary>
    /// Acts as the UI handler for move and select events and as a trigger whose ActiveTrigger
    /// callback receives true when the window opens and false when it closes.
    /// </summary>
    public class BaseDialogWindow : MonoBehaviour, IMoveHandler, ISelectHandler, IActiveGoTrigger
    {
        #region ReferencesFields

        [Header("References")]
        [SerializeField] private BaseCameraController _cameraController;
        [SerializeField] private GameObject _textPrefab;
        [SerializeField] private GameObject _choicePrefab;
        [SerializeField] private RectTransform _textParentGroup = default;
        [SerializeField] private GameObject _choicesPanel = default;
        [SerializeField] private Selectable _continueGrp = default;
        [SerializeField] private Selectable _dialogGrp = default;
        [SerializeField] private Scrollbar _scrollbar = default;
        [SerializeField] private Image _timedChoiceImage = default;
        [SerializeField] private GameObject _timedChoiceBackground = default;
        [SerializeField] private Selectable _choicesRightSelectable = default;
        #endregion
        #region ScrollFields

        [Header("Scroll Parameters")]
        [SerializeField] private int _maxScrollHeight = 50;
        /// <summary>
        /// Awake converts this into a number of fixed steps. For example, 0.5 s with a fixed
        /// timestep of 0.02 s gives 25 steps.
        /// </summary>
        [SerializeField] private float _scrollbarUpdateDuration = 0.5f;
        #endregion

        #region ColorFields

        [Header("Color Parameters")]
        [SerializeField] private string _speakerTagHexadecimalColor = "FFFFFF";
        [SerializeField] private Color _oldTextColor = Color.gray;
        /// <summary>
        /// Lerp factor toward _oldTextColor. It is applied once to a line, when the next line is
        /// added.
        /// </summary>
        [SerializeField] private float _oldTextColorLerp = 0.5f;

        [SerializeField] private float _defaultFontSize = 25f;
        [SerializeField] private bool _playDialog = true;

        [SerializeField] private bool _typeWritterDisplay = true;
        [SerializeField] protected bool _displayNarratorTag = true;

        /// <summary>
        /// Seconds per revealed character. It also sets the wait for non-typewriter lines, which is
        /// character count times this value.
        /// </summary>
        [SerializeField] private float _playSpeed = 0.015f;
        #endregion

        #region RPGFields

        [Header("RPG Parameters")]
        [SerializeField] private RPGTestPreview _testPreview;
        /// <summary>
        /// Filled through SetTestPreview in choice order. Entry i belongs to choice i, and entries
        /// may be null.
        /// </summary>
        private readonly List<BaseTest> _previewTest = new List<BaseTest>();
        /// <summary>
        /// Set by SetTestResult. The next AddText consumes it and resets it to null.
        /// </summary>
        private string _testResult;
        [SerializeField] private Color _testSucessTextColor = Color.blue;
        [SerializeField] private Color _testFailTextColor = Color.red;
        /// <summary>
        /// Both rich-text colour prefixes are built in Awake from the two serialized colours.
        /// </summary>
        private string _testSucessTagColor;
        private string _testFailTagColor;
        #endregion

        #region Textdislplay parameters

        [Header("Text display Parameters")]
        public bool FormatAlreadyChoosenText = true;
        public bool SkipTypeWritterOnAlreadyChoose = true;
        #endregion

        #region OtherFields

        [SerializeField] private TalkFontStyle[] _talkFontStyles;


        #endregion
        private DialogChoice[] _choices;
        private List<ChoiceBtn> _choicesBtn = new List<ChoiceBtn>();
        /// <summary>
        /// Starts at 25 and is replaced by SetFontScale. It is applied to every new line and choice
        /// button.
        /// </summary>
        private float _fontSize = 25f;
        /// <summary>
        /// Holds the remaining lines of an array passed to DisplayText. Each ContinueStory call
        /// dequeues one of them.
        /// </summary>
        private Queue<string> _queuedLines = new Queue<string>();
        private readonly StringBuilder _currentText = new StringBuilder();
        /// <summary>
        /// Inactive line objects waiting to be reused by AddText.
        /// </summary>
        protected readonly Queue<GameObject> _textPrefabPool = new Queue<GameObject>();
        /// <summary>
        /// Lines added since the last fade. The last element is the line currently being displayed.
        /// </summary>
        protected List<TextMeshProUGUI> _lastTexts = new List<TextMeshProUGUI>();
        /// <summary>
        /// Keeps a second PoolText call from starting its own removal loop while one is running.
        /// </summary>
        private bool _isPoolingText;
        protected string _currentSpeakerTag;
        private float _scrollbarUpdateStep;
        protected Color _currentSpeakerTextColor;
        /// <summary>
        /// Replaced at the start of every reveal. The any-button callback reads this field when it
        /// fires, so it cancels only the reveal in progress.
        /// </summary>
        private CancellationTokenSource _playTextCancel = new CancellationTokenSource();
        private CancellationTokenSource _timedChoiceCancel = new CancellationTokenSource();
        /// <summary>
        /// True while a line is being revealed or is waiting out its display time.
        /// </summary>
        protected bool _isPlayingText;
        /// <summary>
        /// Handle for the any-button-press subscription. Disposing it stops presses from cancelling
        /// reveals.
        /// </summary>
        private IDisposable _skipPlayText;
        #region NarratorFields

        protected static readonly string TEXT_GO_NAME = "Line_Txt";
        /// <summary>
        /// Matches "&lt;color=#" followed by three or six hex digits, without the closing '&gt;'.
        /// The typewriter appends '&gt;' itself.
        /// </summary>
        private static readonly string COLOR_START_TAG_REGEX = "<color=#(?:[A-Fa-f0-9]{3}){1,2}\\b";
        private static readonly string COLOR_END_TAG_REGEX = @"<\/color>";
        #endregion
        protected BaseStoryCharacter _speaker;
        protected DialogMessageType _messageType;

        /// <summary>
        /// Speaker name in upper case, bold and coloured, followed by a newline so the spoken text
        /// starts on the next row.
        /// </summary>
        protected string FormatSpeakerName => $"<b><color=#{_speakerTagHexadecimalColor}>{_speaker.SpeakerName.ToUpper()}</color></b>\n";
        protected virtual string ALREADY_CHOOSE_PATH_SUFIX { get; }
        private static readonly string NARRATOR_START = "<i>";
        private static readonly string NARRATOR_SUFIX = "</i>";
        public string CurrentText => _currentText.ToString();
        public bool HasChoice => _choices != null;
        /// <summary>
        /// Only acts when the value changes. Turning it on subscribes the skip callback, and
        /// turning it off disposes the current subscription.
        /// </summary>
        public bool TypeWritterDisplay
        {
            set
            {
                if (value != _typeWritterDisplay)
                {
                    if (value)
                    {
                        _skipPlayText = InputSystem.onAnyButtonPress.Call((c => _playTextCancel.Cancel()));
                    }
                    else
                    {
                        _skipPlayText.Dispose();
                    }
                    _typeWritterDisplay = value;
                }
            }
        }

        public Action<bool> ActiveTrigger { get; set; }
        public float TimedChoice { get; set; }

        #region BuiltinMethods

        private void Awake()
        {
            // Number of fixed steps the scrollbar animation spans. For example, 0.5 / 0.02 = 25.
            _scrollbarUpdateStep = _scrollbarUpdateDuration / Time.fixedDeltaTime;
            _testSucessTagColor = $"<color=#{ColorUtility.ToHtmlStringRGB(_testSucessTextColor)}>";
            _testFailTagColor = $"<color=#{ColorUtility.ToHtmlStringRGB(_testFailTextColor)}>";
            // Subscribed for the object's lifetime and disposed in OnDestroy.
            _skipPlayText = InputSystem.onAnyButtonPress.Call((c => _playTextCancel.Cancel()));
        }

        private void OnDestroy()
        {
            _skipPlayText.Dispose();
        }
        #endregion
        /// <summary>
        /// Fades the previously added lines. Each line's vertex colour moves toward _oldTextColor,
        /// and the hex value of a colour tag found in its text is rewritten the same way, so tagged
        /// parts fade too.
        /// </summary>
        protected virtual void ResetLastTexts()
        {
            for (int i = 0; i < _lastTexts.Count; i++)
            {
                _lastTexts[i].color = Color.Lerp(_lastTexts[i].color, _oldTextColor, _oldTextColorLerp);
                // Regex.Match returns the first match, so its single capture covers the first
                // colour tag in the text.
                Match match = Regex.Match(_lastTexts[i].text, COLOR_START_TAG_REGEX);
                if(match.Success)
                {
                    for (int j = 0; j < match.Groups[0].Captures.Count; j++)
                    {
                        // Keeps the part after '=', including '#'. For example, "<color=#FF0000"
                        // yields "#FF0000", which with mid grey at 0.5 becomes "#BF4040". Replace
                        // then rewrites every occurrence of that value in the text.
                        string colorString = match.Groups[0].Captures[j].Value.Split('=')[1];

                        ColorUtility.TryParseHtmlString(colorString, out Color color);

                        color = Color.Lerp(color, _oldTextColor, _oldTextColorLerp);

                        _lastTexts[i].text = _lastTexts[i].text.Replace(colorString, $"#{ColorUtility.ToHtmlStringRGB(color)}");
                    }
                }
            }
            // Cleared so that each line is faded only once.
            _lastTexts.Clear();
        }

        /// <summary>
        /// Buttons are reset but kept in _choicesBtn so the next choice set can reuse them. This
        /// also cancels any running countdown.
        /// </summary>
        private void ResetChoices()
        {
            foreach (ChoiceBtn c in _choicesBtn)
            {
                c.ResetBtn();
            }
            _choices = null;
            _choicesPanel.SetActive(false);
            StopTimedChoice();
        }
        /// <summary>
        /// Creates only the buttons still missing and writes each choice's numbered text, typed out
        /// unless skipped. It then wires navigation and selects the first button, and can start the
        /// countdown. The caller must set _choices first, as DisplayChoice does.
        /// </summary>
        private async Task SetChoices()
        {
            _playTextCancel =  new CancellationTokenSource();
            // Equals -1 only when no button existed before this call. Buttons created in that case
            // also reset the scrollbar to 0 when previewing.
            int maxChoice = _choicesBtn.Count - 1;

            // Number of buttons to add. For example, 2 existing buttons and 4 choices create 2.
            // With fewer choices than buttons, nothing is created.
            int choiceOffset = _choices.Length - _choicesBtn.Count;
            for (int i = 0; i < choiceOffset; i++)
            {
                GameObject go = Instantiate(_choicePrefab, _choicesPanel.transform);
                ChoiceBtn choiceBtn = go.GetComponent<ChoiceBtn>();
                // The button's choice index is its position among the panel's children.
                int choice = go.transform.GetSiblingIndex();
                choiceBtn.Init(choice, gameObject, SetChoice,
                    maxChoice == -1 ?
                     (int x) =>
                     {
                         _scrollbar.value = 0;
                         DisplayTestPreview(x);
                     } : DisplayTestPreview,
                     HideTestPreview);
                choiceBtn.TextMesh.fontSize = _fontSize;
                _choicesBtn.Add(choiceBtn);
            }
            // Moves the panel after all text lines so the choices appear below them.
            _choicesPanel.transform.SetAsLastSibling();
            _choicesPanel.SetActive(true);
            AudioManager.Instance.PlayTypeWritting();
            for (int i = 0; i < _choices.Length; i++)
            {
                string choiceText = FormatAlreadyChoosenText && _choices[i].Choosen ?
                    $"{i + 1}. {ALREADY_CHOOSE_PATH_SUFIX}{_choices[i].Text}"
                    : $"{i + 1}. {_choices[i].Text}";
                // Once any preview is registered, one entry per choice is expected, and a null
                // entry clears the icon.
                if (_previewTest.Count > 0)
                {
                    _choicesBtn[i].SetIconSprites(_previewTest[i] != null ? _previewTest[i].Icon : null);
                }
                _choicesBtn[i].gameObject.SetActive(true);
                // After a key press cancels one choice's reveal, that source stays cancelled, so
                // the remaining choices are set at once.
                if (_typeWritterDisplay && !StoryManager.Instance.AutoContinue && !_playTextCancel.IsCancellationRequested)
                {
                    await DisplayTextAsTypeWritter(_choicesBtn[i].TextMesh, choiceText);
                }
                else
                {
                    _choicesBtn[i].SetText(choiceText);
                }
            }
            AudioManager.Instance.StopTypeWritting();
            // Links the buttons vertically, and pressing right from them goes to
            // _choicesRightSelectable.
            _choicesBtn.MapVerticalExplicitNavigation(null, null, _choicesRightSelectable, null);
            for (int i = 0; i < _choices.Length; i++)
            {
                _choicesBtn[i].enabled = true;
            }
            _scrollbar.UpdateScrollBarValueToEnd(_scrollbarUpdateStep);
            // Waits a frame so the newly activated buttons can take selection.
            await AsyncUtility.WaitForEndOfFrame;
            EventSystem.current.SetSelectedGameObject(_choicesBtn.Count > 0 ? _choicesBtn[0].gameObject : _continueGrp.gameObject);
            _timedChoiceBackground.transform.SetAsLastSibling();
            // TimedChoice is in seconds. StopTimedChoice sets it back to 0, so each choice set
            // needs a new value to be timed.
            if (TimedChoice > 0)
            {
                StartTimedChoice();
            }
        }

        /// <summary>
        /// Runs without being awaited. The first frame wait lets the layout recompute the parent's
        /// height after the new line was added.
        /// </summary>
        private async void PoolText()
        {
            await AsyncUtility.WaitForEndOfFrame;

            if (_maxScrollHeight < _textParentGroup.rect.height)
            {
                if (!_isPoolingText)
                {
                    _isPoolingText = true;
                    int i = 0;
                    // Each pass waits a frame so rect.height picks up the removed child. Children
                    // with other names, and lines already pooled, are skipped but still counted in i.
                    while (_maxScrollHeight < _textParentGroup.rect.height)
                    {
                        GameObject go = _textParentGroup.GetChild(i).gameObject;
                        if (go.name == TEXT_GO_NAME && go.activeSelf)
                        {
                            go.SetActive(false);
                            _textPrefabPool.Enqueue(go);
                        }
                        i++;
                        await AsyncUtility.WaitForEndOfFrame;
                    }
                    _isPoolingText = false;
                }
            }
        }

        /// <summary>
        /// Deactivates every active line child and queues it for reuse. Children with other names
        /// are left untouched.
        /// </summary>
        protected virtual void ClearText()
        {
            for (int i = 0; i < _textParentGroup.childCount; i++)
            {
                GameObject go = _textParentGroup.GetChild(i).gameObject;
                // Lines already pooled (inactive) stay out, so the pool holds each line once.
                if (go.name == TEXT_GO_NAME && go.activeSelf)
                {
                    go.SetActive(false);
                    _textPrefabPool.Enqueue(go);
                }
            }
        }

        private async void UpdateScrollBarTypeWritter()
        {
           AsyncUtility.WaitUntil(()=> _scrollbar.value > 0.05f);
            float lValueStep = 0.01f / _scrollbarUpdateStep;
            while (_isPlayingText)
            {

                await Task.WhenAny(AsyncUtility.WaitForSecondsRealtime(0.5f), AsyncUtility.WaitUntil(()=>_scrollbar.value > 0.01f) );

                while (_scrollbar.value > 0.01f && _isPlayingText)
                {
                    _scrollbar.value -= lValueStep;
                    await AsyncUtility.WaitForFixedUpdate;
                }
                _scrollbar.value = 0;

            }
            _scrollbar.value = 0;
        }
        /// <summary>
        /// Does nothing when the window is already active in the hierarchy, so repeated display
        /// calls do not replay the opening.
        /// </summary>
        private void DoOpenAnimation()
        {
            if (!gameObject.activeInHierarchy)
            {
                gameObject.SetActive(true);
                AudioManager.Instance.PlayOpenFrame();
                OnActive();
                EventSystem.current.SetSelectedGameObject(gameObject);
                if (_cameraController.enabled)
                {
                    _cameraController.DoOpenAnimation(true);
                }
            }
        }

        /// <summary>
        /// Reveals the text one visible character per _playSpeed interval. Colour start and end
        /// tags are added to the visible count in one step with no wait, so markup never costs
        /// reveal time. Matches are keyed by their start index, and the loop jumps past the tag's
        /// length.
        /// </summary>
        private async Task DisplayTextAsTypeWritter(TextMeshProUGUI pTextMesh, string pText)
        {
            _playTextCancel = new CancellationTokenSource();
            _isPlayingText = true;
            pTextMesh.maxVisibleCharacters = 0;
            Dictionary<int, int> lMatchIndexes = new Dictionary<int, int>();
            Match lMatch;
            lMatch = Regex.Match(pText, COLOR_START_TAG_REGEX + ">");
            if (lMatch.Success)
            {
                for (int i = 0; i < lMatch.Groups[0].Captures.Count; i++)
                {
                    lMatchIndexes.Add(lMatch.Groups[0].Captures[i].Index, lMatch.Groups[0].Captures[i].Length);
                }
            }

            lMatch = Regex.Match(pText, COLOR_END_TAG_REGEX);
            if (lMatch.Success)
            {
                for (int i = 0; i < lMatch.Groups[0].Captures.Count; i++)
                {
                    lMatchIndexes.Add(lMatch.Groups[0].Captures[i].Index, lMatch.Groups[0].Captures[i].Length);
                }
            }
            pTextMesh.SetText(pText);
            for (int i = 0; i < pText.Length; i++)
            {
                // Checked before every character. A button press breaks out here, and the count
                // set after the loop shows the rest at once.
                if (_playTextCancel.IsCancellationRequested)
                {
                    break;
                }
                if (lMatchIndexes.TryGetValue(i, out int lMatchLength))
                {
                    pTextMesh.maxVisibleCharacters += lMatchLength;
                    i += lMatchLength - 1;
                }
                else
                {
                    pTextMesh.maxVisibleCharacters++;
                    await AsyncUtility.WaitForSeconds(_playSpeed);
                }
                // Pins the scrollbar to 0 after every step while the line grows.
                _scrollbar.value = 0;
            }
            if (_playTextCancel.IsCancellationRequested)
            {
                AudioManager.Instance.CancelTypeWritting();
            }

            // Shows the whole text however far the loop got.
            pTextMesh.maxVisibleCharacters = 99999;
            _isPlayingText = false;
        }
        /// <summary>
        /// Fades the previous line, takes a line object and builds _currentText in this order:
        /// speaker tag, test result, already-read prefix, then the styled text. The speaker tag and
        /// the test result are used once each and then reset to null.
        /// </summary>
        private void AddText(string pText)
        {
            ResetLastTexts();
            GameObject lTextPrefab;
            // A pooled line is reused only when more than one is queued. Otherwise a new instance
            // is created and named TEXT_GO_NAME so ClearText and PoolText recognise it.
            if (_textPrefabPool.Count > 1)
            {
                lTextPrefab = _textPrefabPool.Dequeue();
                lTextPrefab.transform.SetParent(_textParentGroup);
                lTextPrefab.transform.SetAsLastSibling();
            }
            else
            {
                lTextPrefab = Instantiate(_textPrefab, _textParentGroup);
                lTextPrefab.name = TEXT_GO_NAME;
            }

            _currentText.Clear();
            if (!string.IsNullOrEmpty(_currentSpeakerTag))
            {
                _currentText.Append(_currentSpeakerTag);
                _currentSpeakerTag = null;
            }
            if (!string.IsNullOrEmpty(_testResult))
            {
                _currentText.Append(_testResult);
                _testResult = null;
            }

            // The first style whose message type matches wins.
            for (int i = 0; i < _talkFontStyles.Length; i++)
            {
                if (_talkFontStyles[i].MessageType == _messageType)
                {
                    pText = pText.ToRichText(_talkFontStyles[i].Style);
                    break;
                }
            }

            // Marks the line with the already-chosen prefix when StoryManager reports that this
            // entry has been read before.
            if (FormatAlreadyChoosenText && !StoryManager.Instance.IsFirstTimeRead)
            {
                _currentText.Append(ALREADY_CHOOSE_PATH_SUFIX);
            }
            _currentText.Append(pText);

            TextMeshProUGUI lText = lTextPrefab.GetComponent<TextMeshProUGUI>();
            lTextPrefab.SetActive(true);
            lText.fontSize = _fontSize;
            // The speaker's colour is set as the vertex colour. ResetLastTexts fades it when the
            // next line arrives.
            lText.color = _currentSpeakerTextColor;
            _lastTexts.Add(lText);
        }

        /// <summary>
        /// Enables continue, recycles overflowing lines and scrolls to the end over
        /// _scrollbarUpdateStep steps.
        /// </summary>
        private void DisplayTextEnd()
        {
            ActiveContinue(true);
            PoolText();
            _scrollbar.UpdateScrollBarValueToEnd(_scrollbarUpdateStep);
        }

        private void ResetTextPopup()
        {
            _previewTest.Clear();
            _testPreview.Reset();
        }
        /// <summary>
        /// Plays the character's voice for spoken message types only when recorded dialogue is
        /// disabled or AudioManager.PlayDialogue returns false for the current entry. The cast
        /// assumes the speaker is a StoryCharacter.
        /// </summary>
        protected virtual void StartCharacterSpeakerText()
        {

            if (!_playDialog || !AudioManager.Instance.PlayDialogue(StoryManager.Instance.CurrentEntry))
            {
                if (_messageType.IsSpoken())
                {
                    (_speaker as StoryCharacter).PlayDialogVoice(_messageType);
                }
            }
        }

        protected void StopDialogVoice(string pCharacterName)
        {
            AudioManager.Instance.StopDialogVoices(pCharacterName);
        }
        /// <summary>
        /// Adds the line, starts narrator dialogue audio or character audio, waits until the line
        /// has finished showing, and then stops the character's voice.
        /// </summary>
        protected virtual async Task DisplayTextInternal(string pText)
        {
            AddText(pText);
            if (_speaker != null)
            {
                if (_speaker is not Narrator)
                {
                    StartCharacterSpeakerText();
                }
                else
                {
                    if (_playDialog)
                    {
                        AudioManager.Instance.PlayDialogue(StoryManager.Instance.CurrentEntry);
                    }
                }
            }

            // The typewriter is used only when it is enabled, auto-continue is off, and either the
            // already-read skip is off or this is the first reading.
            if (_typeWritterDisplay && !StoryManager.Instance.AutoContinue && (!SkipTypeWritterOnAlreadyChoose || StoryManager.Instance.IsFirstTimeRead))
            {
                TextMeshProUGUI lTextMesh = _lastTexts[^1];
                await DisplayTextAsTypeWritter(lTextMesh, _currentText.ToString());
            }
            else
            {
                // Shows the text at once but still holds _isPlayingText for characterCount ×
                // _playSpeed real seconds. For example, 120 × 0.015 = 1.8 s. A button press ends
                // the wait early.
                _playTextCancel = new CancellationTokenSource();
                _isPlayingText = true;
                _lastTexts[^1].SetText(_currentText.ToString());
                // Forces TMP to rebuild so textInfo.characterCount reflects the new text before
                // the wait is computed.
                _lastTexts[^1].ForceMeshUpdate();

                await AsyncUtility.WaitForSecondsRealtimeOrCancel(_lastTexts[^1].textInfo.characterCount * _playSpeed, _playTextCancel.Token);

                _isPlayingText = false;
            }
            if (_speaker != null && _speaker is not Narrator)
            {
                // Voices are stopped by the character enum's name.
                StopDialogVoice((_speaker as StoryCharacter).CharEnum.ToString());
            }
        }

        /// <summary>
        /// Starts the first line, then queues the rest while it plays. ContinueStory plays the
        /// queued lines one per continue.
        /// </summary>
        private async Task DisplayTextInternal(string[] pText)
        {
            Task lTask = DisplayTextInternal(pText[0]);
            for (int i = 1; i < pText.Length; i++)
            {
                _queuedLines.Enqueue(pText[i]);
            }
            await lTask;
        }

        /// <summary>
        /// Drains the fill from 1 to 0 over TimedChoice seconds. The token lets StopTimedChoice end
        /// it.
        /// </summary>
        private async Task StartTimedChoice()
        {
            _timedChoiceImage.fillAmount = 1;
            _timedChoiceBackground.SetActive(true);
            _timedChoiceCancel = new CancellationTokenSource();
            await _timedChoiceImage.FillUpdateAsync(0, TimedChoice, CancelAction.Stop, _timedChoiceCancel.Token);
            // Cancelled because a choice was made or the choices were reset, so no random pick
            // happens.
            if (_timedChoiceCancel.IsCancellationRequested)
            {
                return;
            }
            // When the timer runs out, one of the current choices is picked at random.
            SetChoice(UnityEngine.Random.Range(0, _choices.Length));
        }

        private void StopTimedChoice()
        {
            // Cancels the countdown, hides its background and resets TimedChoice to 0.
            _timedChoiceCancel.Cancel();
            _timedChoiceBackground.SetActive(false);
            TimedChoice = 0;
        }

        /// <summary>
        /// Shows and selects the continue control when true, and hides it and disables both
        /// selectables when false.
        /// </summary>
        private void ActiveContinue(bool pActive)
        {
            _continueGrp.gameObject.SetActive(pActive);
            _dialogGrp.interactable = pActive;
            if (pActive)
            {
                _continueGrp.Select();
            }
            _continueGrp.interactable = pActive;
        }
        public void SetFontScale(float pScale)
        {
            // For example, a scale of 1.2 with the default 25 gives 30.
            _fontSize = pScale * _defaultFontSize;
            foreach (ChoiceBtn choice in _choicesBtn)
            {
                choice.TextMesh.fontSize = _fontSize;
            }
            // GetComponentsInChildren skips inactive objects, so pooled lines keep their old size
            // until AddText applies _fontSize.
            foreach (TextMeshProUGUI text in _textParentGroup.GetComponentsInChildren<TextMeshProUGUI>())
            {
                text.fontSize = _fontSize;
            }
        }

        /// <summary>
        /// Recomputes the tag for the current speaker. A narrator gets a tag only when
        /// _displayNarratorTag is set.
        /// </summary>
        public void UpdateSpeakerName()
        {
            _currentText.Clear();
            _currentSpeakerTag = _speaker is Narrator ? _displayNarratorTag ? FormatSpeakerName : null : FormatSpeakerName;
        }
        /// <summary>
        /// Stores the speaker and its text colour and prepares the tag consumed by the next
        /// AddText. The speaker must not be null.
        /// </summary>
        public virtual void SetSpeaker(BaseStoryCharacter pSpeaker)
        {
            _currentText.Clear();
            _speaker = pSpeaker;
            _currentSpeakerTextColor = _speaker.TextColor;
            _currentSpeakerTag = _speaker is Narrator ? _displayNarratorTag ? FormatSpeakerName : null : FormatSpeakerName;
        }

        public virtual void SetSpeakerMessageType(DialogMessageType pType)
        {
            _messageType = pType;
        }

        public void SetTestPreview(BaseTest pTest)
        {
            _previewTest.Add(pTest);
        }

        /// <summary>
        /// Indexes with no registered preview are ignored. The preview is anchored to the choice
        /// button while choices are shown, and to the continue control otherwise.
        /// </summary>
        public void DisplayTestPreview(int pIndex)
        {
            if (_previewTest.Count <= pIndex)
            {
                return;
            }
            BaseTest test = _previewTest[pIndex];
            if (test != null)
            {
                _testPreview.DisplayTest(test, _choices != null ? _choicesBtn[pIndex].transform : _continueGrp.transform);
            }
        }

        /// <summary>
        /// Pointer events at a position inside the preview's rect keep it open. Every other event
        /// hides it.
        /// </summary>
        public void HideTestPreview(BaseEventData pData)
        {
            if (pData is PointerEventData && _testPreview.GetComponent<RectTransform>().Contains((pData as PointerEventData).position))
            {
                return;
            }
            _testPreview.Reset();
        }

        public void SetTestResult(BaseTest pTest)
        {
            // Coloured by success or failure. It holds the target name and the localized
            // difficulty and result, and is shown before the next line.
            _testResult = $"{(pTest.Success ? _testSucessTagColor : _testFailTagColor)}{pTest.TargetName} [{LocalizationManager.Instance.RPG(pTest.Diff.ToString())} : {LocalizationManager.Instance.RPG(pTest.Result.ToString())}]</color> ";
        }
        /// <summary>
        /// Disables continue and clears previews. Then it plays the next queued line without
        /// awaiting it, or calls StoryManager.DisplayDialog with null when the queue is empty.
        /// </summary>
        public virtual void ContinueStory()
        {
            ActiveContinue(false);
            ResetTextPopup();

            if (_queuedLines.Count > 0)
            {
                DisplayText(_queuedLines.Dequeue());
            }
            else
            {
                StoryManager.Instance.DisplayDialog(null);
            }
        }
        public async Task DisplayText(string pText)
        {
            DoOpenAnimation();
            await DisplayTextInternal(pText);
            DisplayTextEnd();
        }

        /// <summary>
        /// Completes only after ContinueStory has drained the queue and the last reveal has
        /// finished.
        /// </summary>
        public async Task DisplayText(string[] pText)
        {
            DoOpenAnimation();
            await DisplayTextInternal(pText);

            DisplayTextEnd();
            await AsyncUtility.WaitUntil(() => _queuedLines.Count == 0 && !_isPlayingText);
        }
        /// <summary>
        /// The choices are stored before SetChoices runs because it reads _choices for counts and
        /// texts.
        /// </summary>
        public Task DisplayChoice(DialogChoice[] pChoices)
        {
            DoOpenAnimation();
            ActiveContinue(false);
            _choices = pChoices;
            for (int i = 0; i < _choices.Length; i++)
            {
                LogManager.Story.Log("Display choice : " + _choices[i].Text);
            }
            return SetChoices();
        }

        /// <summary>
        /// Reports the pick to StoryManager before the buttons are reset and the story continues.
        /// </summary>
        public void SetChoice(int choice)
        {
            StoryManager.Instance.ChooseChoice(choice);
            ResetChoices();
            ResetTextPopup();
            ContinueStory();
        }

        /// <summary>
        /// Resets choices, previews and queued lines. Set pClearText to false to keep the displayed
        /// lines on screen.
        /// </summary>
        public void Clear(bool pClearText = true)
        {
            ResetChoices();
            ResetTextPopup();
            if (pClearText)
            {
                ClearText();
            }
            _queuedLines.Clear();
        }

        /// <summary>
        /// Returns at once when inactive. Otherwise it awaits the camera's close animation first,
        /// then stops audio, hides the window, resumes time and clears everything.
        /// </summary>
        public async Task Close()
        {
            if (!gameObject.activeSelf)
            {
                return;
            }
            if (_cameraController.enabled)
            {
                await _cameraController.DoCloseAnimation();
            }
            AudioManager.Instance.StopDialog();
            gameObject.SetActive(false);
            AudioManager.Instance.PlayCloseFrame();
            OnDeactive();
            Clear();
        }

        public void OnMove(AxisEventData pEventData)
        {
            // While choices are shown, any move focuses the first choice button.
            if (_choices != null)
            {
                EventSystem.current?.SetSelectedGameObject(_choicesBtn[0].gameObject);
            }
        }

        public void OnSelect(BaseEventData pEventData) { }

        public void OnActive()
        {
            // Game time stays stopped for as long as the window is open.
            TimeManager.Instance.StopTime();
            ActiveTrigger?.Invoke(true);
        }

        public void OnDeactive()
        {
            TimeManager.Instance.ResumeTime();
            ActiveTrigger?.Invoke(false);
        }

        /// <summary>
        /// Pairs a message type with the font style AddText applies to lines of that type.
        /// </summary>
        [Serializable]
        public struct TalkFontStyle
        {
            [field: SerializeField] public DialogMessageType MessageType { get; private set; }
            [field: SerializeField] public FontStyles Style { get; private set; }
        }
    }
}
