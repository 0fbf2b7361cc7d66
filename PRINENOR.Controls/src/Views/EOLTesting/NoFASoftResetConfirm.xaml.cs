#region Using Directives

using System.Windows;

using DPI.Data;
using DPI.Common;

#endregion

namespace PRINENOR.Controls.Views.EOLTesting
{
    public partial class NoFASoftResetConfirm : VAWindowControl
    {
        #region Constructor
        /// <summary>
        /// Code-behind only. The XAML defines what is shown, and this class wires the info and
        /// close buttons.
        /// </summary>
        public NoFASoftResetConfirm()
        {
            InitializeComponent();
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Info button click event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnInfo_Click(object sender, RoutedEventArgs e)
        {
            // Opens the same system configuration help topic as the other soft-reset dialogs.
            DPI.Common.VAWindowControl.ShowHelpFile("res_HelpFileSystemConfiguration");
        }
        /// <summary>
        /// Close button click event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult, so every way of dismissing this dialog looks
            // the same to its caller.
            this.Close();
        }
        #endregion
    }
}
