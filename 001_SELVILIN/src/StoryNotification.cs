/*
 * Base for story notifications: the key comes from the story point, each subclass provides the
 * arguments, and no sprite is shown by default.
 */
using SELVILIN.Extensions;
using UnityEngine;

public abstract class StoryNotification : INotification
{
    protected StoryPoint _stroyPoint;

    protected const string STORY_PREFIX = "Story";

    /// <summary>
    /// Produces "Story_" followed by the story point's string form.
    /// </summary>
    public virtual string NotificationKey => string.Format("{0}_{1}", STORY_PREFIX, _stroyPoint);

    public abstract object[] NotificationArguments { get; }

    public virtual Sprite Sprite => null;

    public StoryNotification(StoryPoint pStoryPoint)
    {
        _stroyPoint = pStoryPoint;
    }
}
