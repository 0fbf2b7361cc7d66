#region Using Directives

using System.Windows;

using DPI.Data;
using DPI.Common;

#endregion

namespace PRINENOR.Controls.Views.EOLTesting
{
    public partial class NoFASoftResetWithCSCParameter : VAWindowControl
    {
        #region Constructor
        /// <summary>
        /// Code-behind only. The XAML carries the content, and this class handles the info and
        /// close buttons and nothing else.
        /// </summary>
        public NoFASoftResetWithCSCParameter()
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
            // Opens the system configuration help topic, the same one the other soft-reset dialogs
            // open.
            DPI.Common.VAWindowControl.ShowHelpFile("res_HelpFileSystemConfiguration");
        }
        /// <summary>
        /// Close button click event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult, so the caller cannot read a choice from this
            // dialog.
            this.Close();
        }
        #endregion
    }
}
