/*
 * Stores a story graph's data on top of the generic container: knots, stitches and ungrouped
 * dialogue nodes, plus narrator and name-display settings and exposed character properties.
 * AllGroups joins knots and then stitches. NonGroupedNodes adds the dialogue nodes to the base
 * list. AllNodes adds each group's GroupedNodes to that list, so every node in the graph can be
 * read from one list.
 */
using SELVILIN.Story;
using System;
using System.Collections.Generic;

namespace SELVILIN.Graph
{
    [Serializable]
    public class DialogueContainer : GraphDataContainer<LinkedInkFileData, StoryFunctionNodeData, StoryGroupData>
    {
        public string StartExportGroupPopup;
        public Narrator Narrator;
        public bool DisplaySpeakerName;
        public bool DisplayNarratorName;
        
        public List<StoryGroupData> KnotDatas => _knotDatas;
        public List<StitchData> StitchDatas => _stitchDatas;
        public List<DialogueNodeData> DialogueNodeDatas => _dialogueNodeDatas;
        public override List<NodeData> AllNodes
        {
            get
            {
                // NonGroupedNodes builds a new list on each read, so adding to it here leaves the
                // stored lists unchanged. For example, 2 base nodes, 1 dialogue node and two
                // groups of 3 and 4 nodes give 10 entries.
                List<NodeData> lResult = NonGroupedNodes;
                AllGroups.ForEach(x =>
                {
                    lResult.AddRange(x.GroupedNodes);
                });
                return lResult;
            }
        }

        public override List<NodeData> NonGroupedNodes 
        {
            get
            {
                List<NodeData> lResult = new List<NodeData>(base.NonGroupedNodes);
                lResult.AddRange(_dialogueNodeDatas);
                return lResult;
            }
        }
        public override List<StoryGroupData> AllGroups
        {
            get
            {
                // Knots come before stitches in the result, and each read returns a fresh list.
                List<StoryGroupData> lResult = new List<StoryGroupData>();
                lResult.AddRange(_knotDatas);
                lResult.AddRange(_stitchDatas);
                return lResult;
            }
        }


        [UnityEngine.SerializeField] private List<StoryGroupData> _knotDatas = new List<StoryGroupData>();
        [UnityEngine.SerializeField] private List<StitchData> _stitchDatas = new List<StitchData>();
        [UnityEngine.SerializeField] private List<DialogueNodeData> _dialogueNodeDatas = new List<DialogueNodeData>();
        [UnityEngine.SerializeField] public List<ExposedCharacter> CharacterProperties = new List<ExposedCharacter>();
    }
}
