using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace PRINENOR.Controls
{
    /// <summary>
    /// This control is created exclusively for maximizing and minimizing
    /// measurement data in HART and WINDOWS applications.
    /// </summary>
    public class MaximizeMinimizeWindow : VAWindowControl
    {
        public MaximizeMinimizeWindow()
        {
            Tag = Topmost = true;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.CanMinimize;
            SizeToContent = SizeToContent.Manual;
            WindowState = WindowState.Maximized;

            //Set the Width and Height of the Application Window
            var primaryScreen = Screen.FromPoint(System.Windows.Forms.Cursor.Position);
            // WorkingArea excludes the taskbar, and it is given in device pixels, so on scaled
            // displays these sizes differ from WPF units.
            Height = primaryScreen.WorkingArea.Height;
            Width = primaryScreen.WorkingArea.Width;

            Owner = null;

            KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Continue);
        }
    }
}
