/*
 * Saves one dialogue node: its text through the base class, an array of choice ports, one fallback
 * port, a maximum width, a speaker and any evaluated emotional events. PortsData lists the choice
 * ports followed by the fallback port. GetSpeaker resolves the speaker the same way choice ports
 * do, using the old speaker fields only while _newSpeaker is false.
 */
using SELVILIN.AI;
using System;
using System.Linq;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public class DialogueNodeData : StringNodeData
    {
        [field: UnityEngine.SerializeField] public SpeakerGraphSave Speaker { get; private set; }
        public SpeakerGraphSave GetSpeaker => _newSpeaker == false ? SpeakerGraphSave.CreateSpeakerFromOldSave(_speakerObj, _talkToObj):Speaker;
        public ChoicePortData[] ChoicePortDatas => _choicePortDatas;
        public PortData FallbackPortData => _fallbackPortData;
        /// <summary>
        /// The choices come first and the fallback last, so with 2 choices the fallback sits at
        /// index 2. Each read builds a new array.
        /// </summary>
        public override PortData[] PortsData => _choicePortDatas.Cast<PortData>().Append(_fallbackPortData).ToArray();
        public EvaluatedEmotionalEventData[] EvaluatedEmotionalEventDatas => _evaluatedEmotionalEventDatas;
        public int MaxWidth => _maxWdith;

        [SerializeField] private ChoicePortData[] _choicePortDatas;
        [SerializeField] private PortData _fallbackPortData;
        [SerializeField] private Speaker _speakerObj = null;
        [SerializeField] private DialogMessage _talkToObj = null;
        [SerializeField] private bool _newSpeaker = false;
        [SerializeField] private EvaluatedEmotionalEventData[] _evaluatedEmotionalEventDatas;
        [SerializeField] private int _maxWdith;

        public DialogueNodeData(string pGuid, string[] pInputPortGuids, string pTitle, Vector2 Pposition, string pDialogText, ChoicePortData[] pChoicePortDatas,
            PortData pFallbackPortData, int pMaxWidth, SpeakerGraphSave pSpeaker, EvaluatedEmotionalEventData[] pEvaluatedEmotionalDatas = default) : base(pGuid, pInputPortGuids, pTitle, Pposition, pDialogText)
        {
            _choicePortDatas = pChoicePortDatas;
            _fallbackPortData = pFallbackPortData;
            _maxWdith = pMaxWidth;
            Speaker = pSpeaker;
            // Set so that GetSpeaker returns Speaker instead of rebuilding it from _speakerObj and
            // _talkToObj.
            _newSpeaker = true;
            _evaluatedEmotionalEventDatas = pEvaluatedEmotionalDatas;
        }


    }
}
