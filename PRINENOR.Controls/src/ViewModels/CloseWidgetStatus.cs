/*
 * Shared mutable static state: a message-box result defaulting to Yes, and a close-attempt flag
 * defaulting to false.
 */
using System.Windows;

namespace PRINENOR.Controls.ViewModels
{

    public static class CloseWidgetStatus
    {
        public static MessageBoxResult MessageBoxResult = MessageBoxResult.Yes;

        public static bool IsWidgetCloseAttempted = false;
    }

}
