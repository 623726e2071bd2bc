/*
 * Holds the saved state of one dialogue choice port: the choice text passed to the base class,
 * display and sticky flags, a speaker, a condition, a test and any evaluated emotional events.
 * Speaker data is read through GetSpeaker. When _newSpeaker is false, GetSpeaker rebuilds a
 * speaker from the older _speakerObj and _talkToObj fields; otherwise it returns Speaker.
 */
using SELVILIN.AI;
using System;

namespace SELVILIN.Graph
{
    [Serializable]
    public class ChoicePortData : StringPortData
    {
        [field: UnityEngine.SerializeField] public SpeakerGraphSave Speaker { get; private set; }
        /// <summary>
        /// A record deserialized with _newSpeaker left false gets a speaker built from the old
        /// fields on every read. Records made by the constructor return the stored Speaker.
        /// </summary>
        public SpeakerGraphSave GetSpeaker => _newSpeaker == false ? SpeakerGraphSave.CreateSpeakerFromOldSave(_speakerObj, _talkToObj) : Speaker;
        public bool Isdisplayed => _isDisplayed;
        public bool IsSticky => _isSticky;
        public ConditionData ConditionData => _conditionData;
        public GenericTestData TestData => _testData;

        public EvaluatedEmotionalEventData[] EvaluatedEmotionalEventDatas => _evaluatedEmotionalEventDatas;

        [UnityEngine.SerializeField] private bool _isDisplayed = false;
        [UnityEngine.SerializeField] private bool _isSticky = false;
        [UnityEngine.SerializeField] private Speaker _speakerObj = null;
        [UnityEngine.SerializeField] private DialogMessage _talkToObj;
        [UnityEngine.SerializeField] private bool _newSpeaker = false;
        [UnityEngine.SerializeField] private ConditionData _conditionData;
        [UnityEngine.SerializeField] private GenericTestData _testData;
        [UnityEngine.SerializeField] private EvaluatedEmotionalEventData[] _evaluatedEmotionalEventDatas;

        public ChoicePortData(PortInfo pPortInfo, ConnectedPortInfo[] pConnectedPorts, string pDialogueText, bool pIsDisplayed, bool pIsSticky, SpeakerGraphSave pSpeaker,
            ConditionData pConditionData, GenericTestData pTestData, EvaluatedEmotionalEventData[] pEvaluatedEmotionalDatas = default) : base(pPortInfo, pConnectedPorts, pDialogueText)
        {
            // Marks the record as using the Speaker property, so GetSpeaker stops falling back to
            // _speakerObj and _talkToObj.
            _newSpeaker = true;
            _isDisplayed = pIsDisplayed;
            _isSticky = pIsSticky;
            Speaker = pSpeaker;
            _conditionData = pConditionData;
            _testData = pTestData;
            _evaluatedEmotionalEventDatas = pEvaluatedEmotionalDatas;
        }
    }

}
