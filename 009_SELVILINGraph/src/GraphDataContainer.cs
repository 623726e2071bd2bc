/*
 * A ScriptableObject asset that stores a node graph. It keeps one list per node kind for nodes
 * outside groups, lists of exposed properties and an array of linked files, while a subclass
 * supplies the groups through AllGroups. NonGroupedNodes merges the node lists into one list,
 * AllNodes defaults to it, and AllGraphElements adds the groups. GenerateNewGUI and
 * AddOffsetPosition work through these merged lists, so they act on whatever nodes a subclass
 * reports from AllNodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static SELVILIN.OWH.Attribute;
using static SELVILIN.OWH.Skill;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public abstract class GraphDataContainer<T, F,G> : ScriptableObject where T : LinkedFileData where F : BaseFunctionNodeData where G: GroupData<F>
    {
        [SerializeField] private T[] _linkedFiles;

        /// <summary>
        /// Every node list starts empty instead of null, so the AddRange calls in NonGroupedNodes
        /// don't throw on a new asset.
        /// </summary>
        [SerializeField] private List<OutputNodeData> _entryNodeData = new List<OutputNodeData>();
        [SerializeField] private List<NodeData> _exitNodeData = new List<NodeData>();
        [SerializeField] private List<PropertyNodeData> _propertyNodeData = new List<PropertyNodeData>();
        [SerializeField] private List<SwitchNodeData> _switchNodeData = new List<SwitchNodeData>();
        [SerializeField] private List<ConditionalNodeData> _conditionalNodeData = new List<ConditionalNodeData>();
        [SerializeField] private List<ConstantValueNodeData> _constantValueNodeData = new List<ConstantValueNodeData>();
        [SerializeField] private List<OutputNodeData> _setValueNodeData = new List<OutputNodeData>();
        [SerializeField] private List<OperationNodeData> _operationNodeData = new List<OperationNodeData>();
        [SerializeField] private List<FlowNodeData> _goToNodeData = new List<FlowNodeData>();
        [SerializeField] private List<TunnelNodeData> _tunnelNodeData = new List<TunnelNodeData>();
        [SerializeField] private List<NodeData> _exitTunnelNodeData = new List<NodeData>();
        [SerializeField] private List<StopNodeData> _stopNodeData = new List<StopNodeData>();
        [SerializeField] private List<F> _functionNodeData = new List<F>();
        [SerializeField] private List<RPGTestNodeData<SkillType>> _skillTestData = new List<RPGTestNodeData<SkillType>>();
        [SerializeField] private List<RPGTestNodeData<AttributeType>> _attributeTestData = new List<RPGTestNodeData<AttributeType>>();
        [SerializeField] private List<MultipleOutputNodeData> _emotionalNodeData = new List<MultipleOutputNodeData>();

        [SerializeField] public List<ExposedString> StringProperties = new List<ExposedString>();
        [SerializeField] public List<ExposedInteger> IntegerProperties = new List<ExposedInteger>();
        [SerializeField] public List<ExposedFloat> FloatProperties = new List<ExposedFloat>();
        [SerializeField] public List<ExposedBoolean> BooleanProperties = new List<ExposedBoolean>();
        [SerializeField] public List<BaseExposedObject<UnityEngine.Object>> ObjectProperties = new List<BaseExposedObject<UnityEngine.Object>>();
        [SerializeField] public List<ExposedString> GroupProperties = new List<ExposedString>();

        #region Accesor
        /// <summary>
        /// Each concrete container decides which groups it has, and both AllGraphElements and
        /// AddOffsetPosition depend on that list.
        /// </summary>
        public abstract List<G> AllGroups { get; }

        public List<OutputNodeData> EntryNodeData => _entryNodeData;

        public List<NodeData> ExitNodeData => _exitNodeData;
        public List<SwitchNodeData> SwitchNodeData => _switchNodeData;
        public List<ConditionalNodeData> ConditionalNodeData => _conditionalNodeData;
        public List<ConstantValueNodeData> ConstantValueNodeData => _constantValueNodeData;
        public List<PropertyNodeData> PropertyNodeData => _propertyNodeData;
        public List<OutputNodeData> SetValueNodeData => _setValueNodeData;
        public List<OperationNodeData> OperationNodeData => _operationNodeData;
        public List<FlowNodeData> GoToNodeData => _goToNodeData;
        public List<TunnelNodeData> TunnelNodeData => _tunnelNodeData;
        public List<NodeData> ExitTunnelNodeData => _exitTunnelNodeData;
        public List<StopNodeData> StopNodeData => _stopNodeData;
        public List<F> FunctionNodeDatas => _functionNodeData;
        public List<RPGTestNodeData<SkillType>> SkillTestData => _skillTestData;
        public List<RPGTestNodeData<AttributeType>> AttributeTestData => _attributeTestData;
        public List<MultipleOutputNodeData> EmotionalNodeData => _emotionalNodeData;
        public T[] LinkedFiles => _linkedFiles;
        /// <summary>
        /// By default this returns only the nodes outside groups. A subclass that overrides it
        /// decides whether grouped nodes also get new GUIDs and offsets.
        /// </summary>
        public virtual List<NodeData> AllNodes => NonGroupedNodes;
        /// <summary>
        /// Builds a new list on each read, in an order that differs from the field order: entry,
        /// property, switch, constant, conditional, exit, set-value, operation, go-to, tunnel,
        /// tunnel-exit, function, stop, skill test, attribute test, emotional. The nodes themselves
        /// are shared, so changes made through the list reach the stored data.
        /// </summary>
        public virtual List<NodeData> NonGroupedNodes
        {
            get
            {
                List<NodeData> result = new List<NodeData>(_entryNodeData);
                result.AddRange(_propertyNodeData);
                result.AddRange(_switchNodeData);
                result.AddRange(_constantValueNodeData);
                result.AddRange(_conditionalNodeData);
                result.AddRange(_exitNodeData);
                result.AddRange(_setValueNodeData);
                result.AddRange(_operationNodeData);
                result.AddRange(_goToNodeData);
                result.AddRange(_tunnelNodeData);
                result.AddRange(_exitTunnelNodeData);
                result.AddRange(_functionNodeData);
                result.AddRange(_stopNodeData);
                result.AddRange(_skillTestData);
                result.AddRange(_attributeTestData);
                result.AddRange(_emotionalNodeData);
                return result;
            }
        }

        /// <summary>
        /// Nodes come first, then groups, both upcast to their shared base type.
        /// </summary>
        public List<GraphElementData> AllGraphElements => AllNodes.Cast<GraphElementData>().Concat(AllGroups).ToList();
        #endregion

        #region Method
        /// <summary>
        /// Gives every node in AllNodes a new GUID and rewrites every connected port that targets
        /// it, so links survive the change. The work grows as the node count times all port
        /// targets.
        /// </summary>
        public void GenerateNewGUI()
        {
            List<NodeData> allNodes = AllNodes;
            // Port arrays are gathered once up front, and the PortData objects inside them are the
            // nodes' own, so editing their targets changes the stored links. A node with an empty
            // PortsData, such as a stop node with Continue false, contributes no links to rewrite.
            PortData[][] allPortsData = allNodes.Select(x => x.PortsData).ToArray();

            for(int i = 0; i < allNodes.Count; i++)
            {
                var oldGUID = Guid.NewGuid().ToString();
                for (int j = 0; j < allPortsData.Length; j++)
                {
                    for (int k = 0; k < allPortsData[j].Length; k++)
                    {
                        if (allPortsData[j][k] == null || !allPortsData[j][k].Connected) continue;
                        for(int l = 0; l < allPortsData[j][k].TargetNodes.Length; l++)
                        {
                            // Matches on the node's current GUID, which is replaced only after
                            // every reference has been rewritten. Example: if node A is "a1" and
                            // some port targets "a1", that target takes the new value first, then
                            // A takes it too.
                            if (allPortsData[j][k].TargetNodes[l].NodeGuid == allNodes[i].Guid)
                            {
                                allPortsData[j][k].TargetNodes[l].NodeGuid = oldGUID;
                            }
                        }
                    }
                }
                allNodes[i].Guid = oldGUID;
            }
        }
        /// <summary>
        /// Moves every node and group by the same offset, added as given without rounding; for
        /// example, (100, 0) moves an element at (20, 30) to (120, 30).
        /// </summary>
        public void AddOffsetPosition(Vector2 pPosOffset)
        {
            List<GraphElementData> allElements = AllGraphElements;
            foreach (GraphElementData data in allElements)
            {
                data.AddPosOffset(pPosOffset);
            }
        }
        /// <summary>
        /// Replaces the whole array by reference; no copy is made.
        /// </summary>
        public void SetLinkedFile(T[] pLinkedFiles)
        {
            _linkedFiles = pLinkedFiles;
        }
        #endregion
    }
}
