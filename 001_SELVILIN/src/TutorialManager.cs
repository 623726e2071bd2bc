/*
 * Opens tutorials through the shared frame and keeps per-tutorial analytics. Each request finds or
 * creates a record, skips repeats triggered by the game, waits for the frame to close, then adds
 * the frame's per-page seconds into the record. The record is a struct, so changes are made on a
 * copy and written back to the list at the end.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    public static readonly int TUTORIAL_INVENTORY = 4;

    [SerializeField]
    private TutorialFrame _frame;

    [SerializeField]
    private TutorialCollection _collection;

    private List<TutorialAnalytics> _tutorialAnalytics =
        new();

    private async Task OpenTutorialFrame(int pTutorialId, bool pOpenByPlayer)
    {
        int lIndex = _tutorialAnalytics.FindIndex(x => x.Id.Equals(pTutorialId));
        TutorialAnalytics lAnalytics;

        if (lIndex >= 0)
        {
            lAnalytics = _tutorialAnalytics[lIndex];

            // A game-triggered opening shows a given tutorial at most once. Player openings always
            // go through and are counted.
            if (!pOpenByPlayer
                && lAnalytics.HasBeenDisplayedByGame
            )
            {
                return;
            }

            lAnalytics.AccessCount++;
        } else
        {
            lAnalytics = new()
            {
                Id = pTutorialId,
                AccessCount = 1
            };

            _tutorialAnalytics.Add(lAnalytics);
        }

        // Only game openings set this flag, so a player viewing the tutorial first does not block
        // the later story trigger.
        if (!pOpenByPlayer)
        {
            lAnalytics.HasBeenDisplayedByGame = true;
        }

        await _frame.Open(_collection.GetById(pTutorialId));

        // Looked up again because a newly added record got -1 from the first search.
        lIndex = _tutorialAnalytics.FindIndex(x => x.Id.Equals(pTutorialId));

        if (lAnalytics.PageTime == null)
        {
            // The first completed viewing adopts the frame's array as the record's times. Later
            // viewings add page by page.
            lAnalytics.PageTime = _frame.PageTime;
        } else
        {
            for (int i = 0; i < lAnalytics.PageTime.Length; i++)
            {
                lAnalytics.PageTime[i] += _frame.PageTime[i];
            }
        }

        // Stores the modified copy back; without this, the count and times would be lost.
        _tutorialAnalytics[lIndex] = lAnalytics;
    }

    public async Task OpenTutorialFrameFromStory(int pTutorialId)
    {
        // When there are no records yet, tutorial 0 is opened and awaited first. If pTutorialId is
        // also 0, the second call is then a skipped game repeat.
        if (_tutorialAnalytics.Count == 0)
        {
            await OpenTutorialFrame(0, false);
        }

        await OpenTutorialFrame(pTutorialId, false);
    }

    public async Task OpenTutorialFrameFromPlayer(int pTutorialId)
    {
        await OpenTutorialFrame(pTutorialId, true);
    }

    [System.Serializable]
    public struct TutorialAnalytics
    {
        public int Id;
        public int AccessCount;
        public bool HasBeenDisplayedByGame;
        public float[] PageTime;
    }
}
