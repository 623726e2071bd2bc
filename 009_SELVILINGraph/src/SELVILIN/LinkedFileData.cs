/*
 * Abstract serializable link to one Unity asset object, whose path and GUID are worked out through
 * UnityFileUtility on each read rather than stored.
 */
using System;

using UnityEngine;

using SELVILIN.Extensions;

namespace SELVILIN {
    [Serializable]
    public abstract class LinkedFileData {
        /// <summary>
        /// If the asset file shows up inside the Game build
        /// </summary>
        public bool Included;
        /// <summary>
        /// Assigned only by the constructor here.
        /// </summary>
        [SerializeField] protected UnityEngine.Object _assetFile;
        public UnityEngine.Object AssetFile { get { return _assetFile; } }
        public string Path { get { return UnityFileUtility.AssetPath(_assetFile); } }
        public string Guid { get { return UnityFileUtility.Guid(_assetFile); } }

        public LinkedFileData(UnityEngine.Object pAsset) {
            _assetFile = pAsset;
        }
    }
}
