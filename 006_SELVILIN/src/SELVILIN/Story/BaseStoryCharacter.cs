/*
 * Base for story speakers: it holds an inspector-set text colour and makes subclasses supply a
 * name, a speaker name and a face sprite.
 */
using UnityEngine;

namespace SELVILIN.Story
{
    public abstract class BaseStoryCharacter : MonoBehaviour
    {
        public static string UNKNOW_SPEAKER_NAME = "???";
        
        [SerializeField] protected Color _textColor;

        public Color TextColor => _textColor;

        public abstract string Name { get; }
        public abstract string SpeakerName { get; }
        public abstract Sprite Face { get; }
    }
}
