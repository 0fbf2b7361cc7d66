#region Using Directives

using System.Windows;

using DPI.Data;
using DPI.Common;

#endregion

namespace PRINENOR.Controls.Views.EOLTesting
{
    public partial class NoFASoftResetOption : VAWindowControl
    {
        #region Constructor
        /// <summary>
        /// Code-behind only. Content lives in the XAML, and this class adds just the help and close
        /// handlers.
        /// </summary>
        public NoFASoftResetOption()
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
            // Uses the system configuration help key shared by all the soft-reset dialogs.
            DPI.Common.VAWindowControl.ShowHelpFile("res_HelpFileSystemConfiguration");
        }

        /// <summary>
        /// Close button click event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            // No DialogResult is set before closing, so the caller gets no answer back from this
            // window.
            this.Close();
        }
        #endregion
    }
}
