/*
 * Describes who a line of dialog is addressed to: a message type, plus either a receiver type or,
 * for character-directed messages, a specific receiving character. Instances compare and hash by
 * value over Type, ReceiverType and Receiver. Two separately built messages with those fields
 * equal therefore act as the same key and are equal under ==.
 */
using System;
using System.Collections.Generic;
using SELVILIN.Extensions;
using SELVILIN.Story;
using UnityEngine;
using static SELVILIN.Story.StoryCharacter;

[Serializable]
public class DialogMessage : IEquatable<DialogMessage>
{
    public DialogMessageReceiverType ReceiverType;
    public DialogMessageType Type;
    public CharacterEnum Receiver;
    public CharacterEnum Characters;
    public string Guid;
    /// <summary>
    /// With no arguments this builds a dialog message addressed back to the speaker, with Receiver
    /// set to Player.
    /// </summary>
    public DialogMessage(DialogMessageReceiverType pReceiverType = DialogMessageReceiverType.ToSpeaker, DialogMessageType pType = DialogMessageType.Dialog, CharacterEnum pReceiver = CharacterEnum.Player)
    {
        Type = pType;
        ReceiverType = pReceiverType;
        Receiver = pReceiver;
    }

    /// <summary>
    /// Copies only the three fields that equality uses, so Characters and Guid stay at their
    /// defaults in the new instance.
    /// </summary>
    public DialogMessage(DialogMessage pDialogMessage) : this(pDialogMessage.ReceiverType, pDialogMessage.Type, pDialogMessage.Receiver)
    {
    }

    public override bool Equals(object pObj)
    {
        return Equals(pObj as DialogMessage);
    }

    public bool Equals(DialogMessage pOther)
    {
        return pOther != null &&
               this.Type == pOther.Type &&
               this.ReceiverType == pOther.ReceiverType &&
               this.Receiver == pOther.Receiver;
    }

    public override int GetHashCode() {
        return System.HashCode.Combine(Type, ReceiverType, Receiver);
    }

    public static bool operator ==(DialogMessage left, DialogMessage right) {
        // EqualityComparer.Default treats two nulls as equal and one null as unequal; otherwise it
        // calls Equals(DialogMessage).
        return EqualityComparer<DialogMessage>.Default.Equals(left, right);
    }

    public static bool operator !=(DialogMessage left, DialogMessage right) {
        return !(left == right);
    }

    public override string ToString() {
        return  $"Type: {Type} ReceiverType {ReceiverType} Receiver {Receiver}";
    }
}
