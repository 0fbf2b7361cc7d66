/*
 * Shows a modal yes/no question, titled from the application's resources, and turns the user's
 * choice into a MessageBoxResult. Show_YesNo labels the buttons, blocks in ShowDialog, then reads
 * the _Result field set by the click handlers. Dispose detaches those handlers before dropping the
 * buttons.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using DPI.Localization;

namespace PRINENOR.Controls
{
    public partial class VAInformationMessageBox : VAWindowControl
    {
        #region Instance Variables (1)

        /// <summary>
        /// Starts false, so a dialog closed with Escape or the window's close button reports No.
        /// </summary>
        bool? _Result = false;

        #endregion Instance Variables

        #region Public Methods (1)

        public VAInformationMessageBox(IResourceProvider resourceProvider)
        {
            InitializeComponent();
            ResourceProvider = resourceProvider;
            // ResourceProvider must be assigned before this line, because the title is read
            // through it.
            Title = ResourceProvider.GetString("res_ApplicationTitle");
        }

        public MessageBoxResult Show_YesNo()
        {
            btnYes_OK.Content = ResourceProvider.GetString("res_Yes");
            btnNo_Cancel.Content = ResourceProvider.GetString("res_No");
            btnNo_Cancel.Visibility = Visibility.Visible;
            base.ShowDialog();
            return ReturnYesNoCancelResult();
        }

        /// <summary>
        /// true maps to Yes, false to No, and null to None.
        /// </summary>
        private MessageBoxResult ReturnYesNoCancelResult()
        {
            if (_Result == true)
            {
                return MessageBoxResult.Yes;
            }
            else if (_Result == false)
            {
                return MessageBoxResult.No;
            }
            return MessageBoxResult.None;
        }

        void OnYesOK(object sender, RoutedEventArgs e)
        {
            base.Close();
            _Result = true;
        }

        void OnNoCancel(object sender, RoutedEventArgs e)
        {
            base.Close();
            _Result = false;
        }

        /// <summary>
        /// Escape closes without touching _Result, so it keeps its earlier value.
        /// </summary>
        public override void WindowKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Handlers are removed before the fields are nulled, since afterwards the buttons
                // can no longer be reached.
                btnYes_OK.Click -= OnYesOK;
                btnYes_OK = null;

                btnNo_Cancel.Click -= OnNoCancel;
                btnNo_Cancel = null;

                this.Resources.Clear();
            }
            base.Dispose(isDisposable);
        }

        #endregion Public Methods
    }
}
