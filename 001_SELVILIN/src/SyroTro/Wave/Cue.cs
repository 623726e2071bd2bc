/*
 * Serializable record of a cue: its ID, name and position-chunk data.
 */
using UnityEngine;

namespace SyroTro.Wave
{
    [System.Serializable]
    public struct Cue
    {
        public uint ID;
        public string name;

        // Position chunk data
        public uint position;
        public uint dataChunkID;
    }
}
