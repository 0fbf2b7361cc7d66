using System;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Represent the View Type for Progress.
    /// </summary>
    public enum ProgressType
    {
        /// <summary>
        /// Indicates the Large Progress.
        /// </summary>
        Large,

        /// <summary>
        /// Indicates the Small Progress.
        /// </summary>
        Small,

        /// <summary>
        /// Indicates the Small Progress with stop button
        /// </summary>
        SmallWithStop
    }
}
