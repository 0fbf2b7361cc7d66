#region Using Directives

using System.Windows;

using DPI.Data;
using DPI.Common;

#endregion


namespace PRINENOR.Controls.Views.EOLTesting
{
   public partial class FASoftResetOption : VAWindowControl
    {
        #region Constructor

        /// <summary>
        /// Code-behind only. The XAML holds the content, and these handlers are the only behaviour
        /// the dialog adds.
        /// </summary>
        public FASoftResetOption()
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
            // Shares the system configuration help topic with the other soft-reset dialogs rather
            // than having its own.
            DPI.Common.VAWindowControl.ShowHelpFile("res_HelpFileSystemConfiguration");
        }

        /// <summary>
        /// Close button click event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult, so this dialog returns no choice to whoever
            // opened it.
            this.Close();
        }
        #endregion
    }
}
