/*
 * Identifies who speaks a story line and whom they address, and turns that into the name and
 * parameters of a script function called through IInkFunctionCall. A speaker is a narrator, the
 * player or a specific character, paired with a DialogMessage that supplies the message type and
 * receiver. FunctionName and FunctionParameters both branch on the speaker type and on whether the
 * message targets a character, so the two stay in step. Equality and hashing cover the type, the
 * character value and the message by value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SELVILIN.Extensions;
using SELVILIN.Graph;
using SELVILIN.OWH;
using SELVILIN.Story;
using UnityEngine;
using static SELVILIN.Story.StoryCharacter;


[Serializable]
public class Speaker : IInkFunctionCall, IEquatable<Speaker>
{
    public enum SpeakerType
    {
        Narrator,
        Player,
        Character
    }

    public SpeakerType Type;
    public CharacterEnum Value;

    public DialogMessage Message;

    /// <summary>
    /// Builds the name from the SetSpeaker prefix, then a Narrator or Player suffix (none for a
    /// character), then AndReceiver when the message targets a character. For example, a narrator
    /// with a ToCharacter message gives SetSpeakerNarratorAndReceiver, while a character addressing
    /// the speaker gives just SetSpeaker. Message must not be null here.
    /// </summary>
    public string FunctionName {
        get
        {
            StringBuilder lFunctionName = new StringBuilder("SetSpeaker");
            switch (Type) {
                case SpeakerType.Narrator:
                    lFunctionName.Append("Narrator");
                    break;
                case SpeakerType.Player:
                    lFunctionName.Append("Player");
                    break;
                case SpeakerType.Character:
                    break;
            }
            
            if(Message.ReceiverType == DialogMessageReceiverType.ToCharacter)
                lFunctionName.Append("AndReceiver");
            return lFunctionName.ToString();
        }
    }
    /// <summary>
    /// The order must match the script function's parameters (StoryManager's bindings). A character
    /// passes its speaker first; then come the message type and the receivers or receiver type.
    /// </summary>
    public string[] FunctionParameters
    {
        get
        {
            // A character speaker with a ToCharacter message yields pSpeaker, pMessageType,
            // pReceivers. Narrator and player speakers omit pSpeaker, and their identity is
            // carried by the suffix in FunctionName instead.
            if(Type == SpeakerType.Character)
                return Message.ReceiverType == DialogMessageReceiverType.ToCharacter ? new string[]{"pSpeaker","pMessageType","pReceivers"}: new string[]{"pSpeaker","pMessageType","pReceiverType"};
            
            return Message.ReceiverType == DialogMessageReceiverType.ToCharacter ? new string[]{"pMessageType","pReceivers"}: new string[]{"pMessageType","pReceiverType"};
        }
    }

    public string FunctionFallbackBody
    {
        get
        {
            return "~return";
        }
    }

    public IValuable.ValuableType FunctionReturnType
    {
        get
        {
            return IValuable.ValuableType.String;
        }
    }

    public static Speaker CreateCharacterSpeaker(CharacterEnum pSpeaker, DialogMessage pTalkTo)
    {
        return new Speaker(pSpeaker, SpeakerType.Character, pTalkTo);
    }

    public static Speaker CreateNarratorSpeaker(DialogMessage pTalkTo)
    {
        // Value is fixed to Player for narrator and player speakers; only character speakers read
        // it, as ToString does. Keeping it fixed lets two narrator speakers with equal messages
        // compare equal.
        return new Speaker(CharacterEnum.Player, SpeakerType.Narrator, pTalkTo);
    }

    public static Speaker CreatePlayerSpeaker(DialogMessage pTalkTo)
    {
        return new Speaker(CharacterEnum.Player, SpeakerType.Player, pTalkTo);
    }

    public Speaker()
    {
        this.Type = SpeakerType.Narrator;
        this.Value = CharacterEnum.Player;
        this.Message = new DialogMessage();
    }

    public Speaker(CharacterEnum pSpeaker, SpeakerType pType, DialogMessage pTalkTo)
    {
        this.Value = pSpeaker;
        this.Type = pType;
        this.Message = pTalkTo;
    }

    /// <summary>
    /// Builds a new DialogMessage from the source's message, so the copy does not share its message
    /// object with the original.
    /// </summary>
    public Speaker(Speaker pSpeaker) : this(pSpeaker.Value, pSpeaker.Type, new DialogMessage(pSpeaker.Message))
    {
    }

    public Speaker(BaseStoryCharacter pCharacter)
    {
        // The checks run in this order and the first match wins. If none match, Type and Value
        // keep their default enum values, which makes Type Narrator, its first member.
        if(pCharacter is Narrator)
        {
            this.Value = CharacterEnum.Player;
            this.Type = SpeakerType.Narrator;
        }
        else if(pCharacter is OWHPlayerCharacter)
        {
            this.Value = CharacterEnum.Player;
            this.Type = SpeakerType.Player;
        }
        else if(pCharacter is OWHCharacter lCharacter)
        {
            this.Value = lCharacter.CharEnum;
            this.Type = SpeakerType.Character;
        }
        this.Message = new DialogMessage();
    }

    public override bool Equals(object pObj)
    {
        return Equals(pObj as Speaker);
    }

    public bool Equals(Speaker pOther)
    {
        // Message uses DialogMessage's value-based ==, so speakers built with distinct but equal
        // messages are equal, consistent with GetHashCode combining the message's value hash.
        return pOther != null &&
               this.Type == pOther.Type &&
               this.Value == pOther.Value &&
               this.Message == pOther.Message;
    }

    public override int GetHashCode() {
        return System.HashCode.Combine(Type, Value, Message);
    }

    public static bool operator ==(Speaker left, Speaker right) {
        return EqualityComparer<Speaker>.Default.Equals(left, right);
    }

    public static bool operator !=(Speaker left, Speaker right) {
        return !(left == right);
    }

    public override string ToString() {
        // Character speakers print their character value and the others print their type; the
        // default speaker, for example, prints Narrator Dialog To ToSpeaker.
        StringBuilder lToString = new StringBuilder(Type == SpeakerType.Character ? Value.ToString() : Type.ToString());
        lToString.Append(" ");
        lToString.Append(Message.Type);
        lToString.Append(" To ");
        lToString.Append(Message.ReceiverType == DialogMessageReceiverType.ToCharacter ? Message.Receiver.ToString() : Message.ReceiverType.ToString());
        return lToString.ToString();
    }
}
