/*
 * Shows a window listing the uploader's commands and lets the user send them to the actuator one
 * at a time. The constructor fills the labels from the device's resource provider and binds the
 * list to the view model's command objects. Each item's button passes its bound object to the view
 * model and reports the boolean result in a message box. Escape and Alt+F4 are swallowed so the
 * keyboard cannot close the window.
 */
using System.Windows;
using System.Windows.Controls;
using PRINENOR.Controls.ViewModels.EOLTestingViewModel;

namespace PRINENOR.Controls.Views
{
    public partial class SendCommands
    {
        #region PRIVATE_VARIABLE

        // Represent the view model of the EOL testing command uploader.
        private EOLTestingViewModel _viewModel;

        /// <summary>
        /// Supplies the resource provider for the labels and the message boxes.
        /// </summary>
        private DeviceUI _device;

        #endregion

        #region CONSTRUCTORS

        public SendCommands(DeviceUI device, EOLTestingViewModel viewModel)
        {
            // Runs first so the named controls exist before labels and the list source are set;
            // with a null view model the window keeps its default, empty content.
            InitializeComponent();

            if (viewModel == null)
            {
                return;
            }

            _viewModel = viewModel;
            _device = device;

            this.ApplyLabels();

            // Each entry becomes a list item whose DataContext is one command object, which
            // Button_Click reads back.
            ListBx_Cmds.ItemsSource = viewModel.Uploaderobj.COMMANDS.OBJECT_LIST;
        }

        #endregion

        #region PRIVATE_METHOD
        private void ApplyLabels()
        {
            if (_device == null)
            {
                return;
            }

            this.Title = _device.ResourceProvider.GetString("res_SendCommands");
            this.GrpBx_SelectCommands.Header = _device.ResourceProvider.GetString("res_SendDesireCommands");
            this.TxtBlk_HeaderMessage.Text = _device.ResourceProvider.GetString("res_SendCommandsHeader");
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button sits inside a list item, so its DataContext is the command object
            // bound from OBJECT_LIST.
            UPLOADERGROUPOBJECT selectedObject = (sender as Button).DataContext as UPLOADERGROUPOBJECT;

            // Write specific command to actuator.
            if (this._viewModel.WriteCommandToActuator(selectedObject))
            {
                VAMessageBox.Show(_device.ResourceProvider, "res_SuccessWrite", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            }
            else
            {
                VAMessageBox.Show(_device.ResourceProvider, "res_FailedWrite", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }
        }
        /// <summary>
        /// Handles the key down event of window.
        /// </summary>
        /// <param name="sender">Represent the event sender.</param>
        /// <param name="e">Represent the event data.</param>
        public override void WindowKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Disable escape key window close and alt+F4 key window close.
            if (e.Key == System.Windows.Input.Key.Escape ||
                (e.Key == System.Windows.Input.Key.System && e.SystemKey == System.Windows.Input.Key.F4))
            {
                // Alt combinations arrive as Key.System with the real key in SystemKey; marking
                // the event handled stops these keystrokes from closing the window.
                e.Handled = true;
            }
        }

        #endregion
    }
}
