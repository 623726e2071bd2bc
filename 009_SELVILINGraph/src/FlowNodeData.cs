/*
 * Node that sends flow to a destination string, stored as the StringNodeData value, with
 * parameters attached as ports; DestinationIsAVariable reports the divert flag.
 */
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    [Serializable]
    public class FlowNodeData : StringNodeData
    {
        /// <summary>
        /// The three string arrays below are not assigned by the constructor, so they carry only
        /// what was serialized into the asset.
        /// </summary>
        [SerializeField] private bool _useDivert;
        [SerializeField] private string[] _divertParametersName;
        [SerializeField] private string[] _divertParametersValue;
        [SerializeField] private string[] _destinationParametersName;

        [field: SerializeField] public ValuableParameterPort[] ValuableParameters { get; private set; }
        [field: SerializeField] public TypedParameterPort[] TypedParameters { get; private set; }
        /// <summary>
        /// Set to true in the constructor and privately settable, so outside code can read it but
        /// not change it.
        /// </summary>
        [field: SerializeField] public bool UseAbsolutePath { get; private set; }

        public bool DestinationIsAVariable => _useDivert;
        public string[] DivertParametersName => _divertParametersName;
        public string[] DivertParametersValue => _divertParametersValue;
        public string[] DestinationParametersName => _destinationParametersName;

        /// <summary>
        /// pUseDivert becomes DestinationIsAVariable and pDestination becomes the base string
        /// value; the parameter arrays are kept by reference.
        /// </summary>
        public FlowNodeData(string pGuid, string[] pInputPortGuids, string pTitle, Vector2 Pposition,
            bool pUseDivert, string pDestination, ValuableParameterPort[] pValuableParameters, TypedParameterPort[] pTypedParameters) : base(pGuid, pInputPortGuids, pTitle, Pposition, pDestination)
        {
            ValuableParameters = pValuableParameters;
            TypedParameters = pTypedParameters;
            _useDivert = pUseDivert;
            UseAbsolutePath = true;
        }
        #region RuntimeGraphData
        /// <summary>
        /// Pairs a runtime parameter with a port guid and an integer position.
        /// </summary>
        [Serializable]
        public struct ValuableParameterPort
        {
            public string guid;
            public ValuableParameterRuntime parameter;
            public int position;
            public ValuableParameterPort(int pPosition, string pGuid, ValuableParameterRuntime pParameter)
            {
                position = pPosition;
                guid = pGuid;
                parameter = pParameter;
            }
        }
        /// <summary>
        /// Like ValuableParameterPort, but it carries a TypedParameter and has no guid.
        /// </summary>
        [Serializable]
        public struct TypedParameterPort
        {
            public int position;
            public TypedParameter parameter;
            public TypedParameterPort(int pPosition, TypedParameter pParameter)
            {
                position = pPosition;
                parameter = pParameter;
            }
        }
        #endregion
    }
}
