/*
 * A ScrollRect that, when a child is selected, computes a normalized scroll offset toward that
 * child and starts an async scroll animation lasting _autoScrollDuration. Each new selection
 * cancels the animation started by the previous one through the shared _cancelTokenSource.
 */
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using SELVILIN.Async;
using SELVILIN.Extensions;

public class AutoScrollRect : ScrollRect
{
    [SerializeField] private float _autoScrollDuration = 0.25f;
    CancellationTokenSource _cancelTokenSource;

    #region Public Methods

    public void OnChildSelected(RectTransform pSelectedViewPort)
    {
        // Cancelling first stops an earlier scroll still in progress, and the replacement source
        // gives the new animation a token that is not yet cancelled.
        _cancelTokenSource?.Cancel();
        _cancelTokenSource = new CancellationTokenSource();

        Vector2 scrollPos = this.GetScrollOffsetNormalized(pSelectedViewPort);

        // An axis with a zero offset is left alone: both nonzero scrolls both axes, one nonzero
        // scrolls only that axis, and both zero starts no animation.
        if (scrollPos.x != 0)
            if (scrollPos.y != 0)
                ScrollRectAsync.UpdateAsync(this, scrollPos, _autoScrollDuration, CancelAction.DeactivateGameObject, _cancelTokenSource.Token);
            else
                ScrollRectAsync.UpdateHorizontalAsync(this, scrollPos.x, _autoScrollDuration, CancelAction.DeactivateGameObject, _cancelTokenSource.Token);
        else if (scrollPos.y != 0)
            ScrollRectAsync.UpdateVerticalAsync(this, scrollPos.y, _autoScrollDuration, CancelAction.DeactivateGameObject, _cancelTokenSource.Token);
    }

    #endregion Public Methods
}
