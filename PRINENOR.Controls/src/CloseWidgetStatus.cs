/*
 * Static fields share a message-box result and a flag process-wide.
 */
using System.Windows;

namespace PRINENOR.Controls;

public static class CloseWidgetStatus
{
    /// <summary>
    /// Stays Yes until some caller assigns another result.
    /// </summary>
    public static MessageBoxResult MessageBoxResult = MessageBoxResult.Yes;
    /// <summary>
    /// Starts false until set.
    /// </summary>
    public static bool IsWidgetCloseAttempted;
}
