namespace PRINENOR.Controls
{
    /// <summary>
    /// ValveLink message box icon values.
    /// </summary>
    public enum MessageIcon
    {
        /// <summary>
        /// Represents a stop icon.
        /// </summary>
        StopIcon,
        /// <summary>
        /// Represents a error icon.
        /// </summary>
        ErrorIcon,
        /// <summary>
        /// Represents a information icon.
        /// </summary>
        InformationIcon,
        /// <summary>
        /// Represents a question icon.
        /// </summary>
        QuestionIcon,
        /// <summary>
        /// Represents a warning icon.
        /// </summary>
        WarningIcon,
        /// <summary>
        /// Represents a new icon.
        /// </summary>
        NewIcon,
        /// <summary>
        /// Represents a shieldy icon.
        /// </summary>
        ShieldIcon,
        /// <summary>
        /// Represents no message box icon.
        /// </summary>
        None
    }
}
