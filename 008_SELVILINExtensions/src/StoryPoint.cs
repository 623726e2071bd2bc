using System;

namespace SELVILIN.Extensions
{
    /// <summary>
    /// A structure containing a single story point: the chapter and the scene indicators.
    /// </summary>
    [Serializable]
    public struct StoryPoint
    {
        /// <inheritdoc cref="StoryChapter"/>
        public StoryChapter Chapter;

        /// <inheritdoc cref="StoryScene"/>
        public StoryScene Scene;

        /// <summary>
        /// Generates a new <see cref="StoryPoint"/> with the provided chapter and scene parameters.
        /// </summary>
        /// <param name="pChapter"><see cref="Chapter"/></param>
        /// <param name="pScene"><see cref="Scene"/></param>
        public StoryPoint(StoryChapter pChapter, StoryScene pScene)
        {
            Chapter = pChapter;
            Scene = pScene;
        }

        /// <summary>
        /// Converts the <see cref="StoryPoint"/> object into a string.
        /// </summary>
        /// <returns>The string covnersion of this <see cref="StoryPoint"/></returns>
        public override string ToString()
        {
            // Joins chapter and scene with an underscore.
            return $"{Chapter}_{Scene}";
        }

        public static bool operator ==(StoryPoint p1, StoryPoint p2)
        {
            return p1.Chapter == p2.Chapter && p1.Scene == p2.Scene;
        }

        public static bool operator !=(StoryPoint p1, StoryPoint p2)
        {
            // Built on == so the two operators always agree.
            return !(p1 == p2);
        }

        public override bool Equals(object obj)
        {
            // Only a boxed StoryPoint matches; null or any other type gives false.
            if (obj is StoryPoint pPoint)
                return this == pPoint;
            return false;
        }

        public override int GetHashCode()
        {
            // Hashes the same two fields that == compares, so equal points share a hash and work
            // as dictionary keys.
            return HashCode.Combine(Chapter, Scene);
        }
    }
}
