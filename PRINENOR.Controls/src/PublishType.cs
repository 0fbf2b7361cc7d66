namespace PRINENOR.Controls
{
    /// <summary>
    /// SubMenuItem Type for AMDI ValveLink View Region.
    /// </summary>
    public enum PublishType
    {
        /// <summary>
        /// Indicates the None.
        /// </summary>
        None,
        /// <summary>
        /// Indicates the SubMenu.
        /// </summary>
        Menu,
        /// <summary>
        /// Indicates the Toolbar.
        /// </summary>
        Tool,
        /// <summary>
        /// Indicates the ContextMenu.
        /// </summary>
        ContextMenu,
        /// <summary>
        /// Indicates the Event.
        /// </summary>
        Events,
        /// <summary>
        /// Indicates the Multiple presents.
        /// </summary>
        Multiple
    }
}
