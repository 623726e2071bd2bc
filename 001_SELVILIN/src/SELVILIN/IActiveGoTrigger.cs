using System;

namespace SELVILIN
{
    /// <summary>
    /// A window or frame that is shown and hidden as a whole, and tells listeners each time.
    /// </summary>
    public interface IActiveGoTrigger
    {
        /// <summary>
        /// Raised with true when the object is shown, and with false when it is hidden.
        /// </summary>
        Action<bool> ActiveTrigger { get; set; }

        void OnActive();

        void OnDeactive();
    }
}
