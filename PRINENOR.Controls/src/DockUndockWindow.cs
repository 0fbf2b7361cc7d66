/*
 * Sets up a borderless window that stays above other windows, starts centred on the screen,
 * appears in the taskbar and can be minimized but not resized.
 */
using System.Windows;
using System.Windows.Input;

namespace PRINENOR.Controls
{
    /// <summary>
    /// This control is created exclusively for docking and undocking functionality in Legacy Panel.
    /// </summary>
    public class DockUndockWindow : VAWindowControl
    {
        public DockUndockWindow()
        {
            // The chained assignment sets Topmost to true and also stores that same true value in
            // Tag.
            Tag = Topmost = true;
            ShowInTaskbar = true;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.CanMinimize;
            SizeToContent = SizeToContent.Manual;
            VerticalAlignment = VerticalAlignment.Center;
            HorizontalAlignment = HorizontalAlignment.Center;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Owner = null;
            KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Continue);
        }
    }
}
