using DPI.Controls;
using System;
using System.Windows;
using System.Windows.Media;
using PRINENOR.Controls.Views;

namespace PRINENOR.Controls
{
    public class VAWindowControl : WindowControl
    {
        public VAWindowControl()
        {
            try
            {
                // A missing ApplicationIcon resource is logged, and the window is still set up
                // without an icon.
                Icon = Application.Current.FindResource("ApplicationIcon") as ImageSource;
            }
            catch (Exception exception)
            {
                DPI.Log.ErrorException("Exception captured while setting window properties", exception);
            }
            // The owner is chosen at construction. This decides which window the dialog stays
            // above.
            Owner = GetOwner();
            ShowInTaskbar = false;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
        }

        /// <summary>
        /// With more than two open windows, picks the most recent loaded window that is not a
        /// progress, protocol or dock/undock window, or null if none qualifies. Otherwise the first
        /// window is used, unless it is this one.
        /// </summary>
        private Window GetOwner()
        {
            Window result = null;
            try
            {
                if (Application.Current.Windows.Count > 2)
                {
                    for (int i = Application.Current.Windows.Count - 1; i >= 0; i--)
                    {
                        var current = Application.Current.Windows[i];
                        if (current != null && current as VAProgressWindow == null && current as LiveCommunicationProtocolView == null
                            && current.IsLoaded == true && current as DockUndockWindow == null)
                        {
                            return current;
                        }
                    }
                }
                else
                {
                    result = Application.Current.Windows[0] != this ? Application.Current.Windows[0] : null;
                }
            }
            catch (Exception exception)
            {
                DPI.Log.ErrorException("Exception captured while setting window properties ", exception);
            }
            return result;
        }
    }
}
