#region Using Directives

using System.Windows;

using DPI.Data;
using DPI.Common;

#endregion

namespace PRINENOR.Controls.Views.EOLTesting
{
    public partial class FASoftResetConfirm : VAWindowControl
    {
        #region Constructor
        /// <summary>
        /// Code-behind only. The dialog's text and layout come from its XAML, and this class only
        /// handles the info and close buttons.
        /// </summary>
        public FASoftResetConfirm()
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
            // Opens the system configuration help topic, which is the same key all the soft-reset
            // dialogs use.
            DPI.Common.VAWindowControl.ShowHelpFile("res_HelpFileSystemConfiguration");
        }
        /// <summary>
        /// Close button click event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            // No DialogResult is set, so a caller cannot tell this close apart from any other way
            // the window was shut.
            this.Close();
        }
        #endregion
    }
}
