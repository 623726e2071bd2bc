/*
 * Serializable save record for a speaker, its receiver string and its speaker string, plus a
 * converter from older dialog saves. CreateSpeakerFromOldSave picks a start message from the old
 * message's type and stores the old Guid as the receiver string; equality and hashing both use all
 * three stored values.
 */
using static SELVILIN.Story.StoryCharacter;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELVILIN.Graph
{
  [Serializable]
  public class SpeakerGraphSave : IEquatable<SpeakerGraphSave>
  {
    /// <summary>
    /// The field target puts the attribute on the generated backing field, so Unity serializes the
    /// value while the setter stays private.
    /// </summary>
    [field: SerializeField]
    public Speaker Speaker
    {
      get;
      private set;
    }

    // Dialog Receiver
    [field: SerializeField]
    public string ReceiverString
    {
      get;
      private set;
    }

    [field: SerializeField]
    public string SpeakerString
    {
      get;
      private set;
    }

    #region CTOR

    /// <summary>
    /// Starts with a new Speaker so a parameterless instance never holds a null Speaker.
    /// </summary>
    public SpeakerGraphSave()
    {
      this.Speaker = new();
    }

    public SpeakerGraphSave(Speaker pSpeaker, string pReceiverString = null, string pSpeakerString = null)
    {
      Speaker = pSpeaker;

      ReceiverString = pReceiverString;
      SpeakerString = pSpeakerString;
    }

    #endregion



    public static SpeakerGraphSave CreateSpeakerFromOldSave(Speaker pSpeakerObj, DialogMessage pTalkTo)
    {
      DialogMessage lDialogMessage;

      // Mule, Debate and Statement each get a fixed receiver and start type, and any other type
      // keeps its own receiver type and starts a plain dialog. Only Debate carries over the old
      // Characters; the other branches target the player.
      if (pTalkTo.Type == Extensions.DialogMessageType.Mule)
      {
        lDialogMessage = new DialogMessage(Extensions.DialogMessageReceiverType.MuleMessage, Extensions.DialogMessageType.Mule, CharacterEnum.Player);
      }
      else if (pTalkTo.Type == Extensions.DialogMessageType.Debate)
      {
        lDialogMessage = new DialogMessage(Extensions.DialogMessageReceiverType.Debate, Extensions.DialogMessageType.StartDebate, pTalkTo.Characters);
      }
      else if (pTalkTo.Type == Extensions.DialogMessageType.Statement)
      {
        lDialogMessage = new DialogMessage(Extensions.DialogMessageReceiverType.Statement, Extensions.DialogMessageType.StartStatement, CharacterEnum.Player);
      }
      else
      {
        lDialogMessage = new DialogMessage(pTalkTo.ReceiverType, Extensions.DialogMessageType.StartDialog, CharacterEnum.Player);
      }

      // SpeakerString is left null here.
      var lSpeakerGraphData = new SpeakerGraphSave(new Speaker(pSpeakerObj.Value, pSpeakerObj.Type, lDialogMessage), pTalkTo.Guid);


      Debug.Log($"{lSpeakerGraphData.Speaker} {(string.IsNullOrEmpty(pTalkTo.Guid) ? "" : $"Receiver port guid : {pTalkTo.Guid}")}");

      return lSpeakerGraphData;
    }

    #region IEQ

    public override bool Equals(object pObj)
    {
      if (!base.Equals(pObj))
      {
        return false;
      }

      return Equals(pObj as SpeakerGraphSave);
    }

    public bool Equals(SpeakerGraphSave pOther)
    {
      return pOther is not null &&
             Speaker == pOther.Speaker &&
             ReceiverString == pOther.ReceiverString &&
             SpeakerString == pOther.SpeakerString;
    }

    public override int GetHashCode()
    {
      // Uses the same three values as the typed Equals, so instances it calls equal hash alike.
      return HashCode.Combine(Speaker, ReceiverString, SpeakerString);
    }

    public static bool operator ==(SpeakerGraphSave left, SpeakerGraphSave right)
    {
      // The default comparer returns true for two nulls and false for exactly one null before
      // calling the typed Equals.
      return EqualityComparer<SpeakerGraphSave>.Default.Equals(left, right);
    }

    public static bool operator !=(SpeakerGraphSave left, SpeakerGraphSave right)
    {
      return !(left == right);
    }

    #endregion
  }
}
