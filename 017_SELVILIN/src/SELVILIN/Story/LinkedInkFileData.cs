/*
 * Serializable link to an Ink asset, adding flags for including its destinations and restricting
 * them to knots.
 */
using System;

namespace SELVILIN.Story
{
    [Serializable]
    public class LinkedInkFileData : LinkedFileData
    {
        public bool IncludeDestination;
        public bool KnotsOnly;

        public LinkedInkFileData(UnityEngine.Object pAsset, bool pIncludeDestination, bool pKnotOnly) : base(pAsset)
        {
            IncludeDestination = pIncludeDestination;
            KnotsOnly = pKnotOnly;
        }
    }
}
