/*
 * A modal message window with up to three buttons whose meaning changes with each Show method.
 * Each method sets the localized title, icon and message, relabels and reveals buttons, and blocks
 * in ShowDialog. It then maps the stored nullable result to a MessageBoxResult. The three button
 * handlers record true, false or null in _Result, and WindowClosed records null and disposes the
 * window. Dispose detaches the two main button handlers and clears their references.
 */
using DPI;
using DPI.Localization;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Interaction logic for VACustomMessageBoxWithOutClose.xaml
    /// </summary>
    public partial class VACustomMessageBoxWithOutClose : VAWindowWithOutClose
    {
        /// <summary>
        /// True comes from the first button, false from the second, and null from the third or from
        /// WindowClosed. The field starts as false, so a close that writes nothing reads as No or
        /// Cancel.
        /// </summary>
        private bool? _Result = false;
        
        public VACustomMessageBoxWithOutClose(IResourceProvider resourceProvider)
        {
            InitializeComponent();

            ResourceProvider = resourceProvider;
        }

        public MessageBoxResult Show_YesNo(string messageText, string title, MessageIcon iconName)
        {
            SetProperties(messageText, title, iconName);

            btnYes_OK.Content = ResourceProvider.GetString("res_Yes");
            btnNo_Cancel.Content = ResourceProvider.GetString("res_No");
            btnNo_Cancel.Visibility = Visibility.Visible;

            ShowDialog();

            // Yes returns Yes, No returns No, and a null result returns None.
            return ReturnYesNoCancelResult();
        }

        public MessageBoxResult Show_OkCancel(string messageText, string title, MessageIcon iconName)
        {
            SetProperties(messageText, title, iconName);

            btnYes_OK.Content = ResourceProvider.GetString("res_OK");
            btnNo_Cancel.Content = ResourceProvider.GetString("res_Cancel");
            btnNo_Cancel.Visibility = Visibility.Visible;

            ShowDialog();

            // Any result other than true, including null, returns Cancel.
            if (_Result == true)
                return MessageBoxResult.OK;
            else
                return MessageBoxResult.Cancel;
        }

        /// <summary>
        /// Behaves the same as Show_YesNo, with the same button labels and result mapping.
        /// </summary>
        public MessageBoxResult Show_YesNoHelp(string messageText, string title, MessageIcon iconName)
        {
            SetProperties(messageText, title, iconName);

            btnYes_OK.Content = ResourceProvider.GetString("res_Yes");
            btnNo_Cancel.Content = ResourceProvider.GetString("res_No");
            btnNo_Cancel.Visibility = Visibility.Visible;

            ShowDialog();

            return ReturnYesNoCancelResult();
        }

        public MessageBoxResult Show_OkHelp(string messageText, string title, MessageIcon iconName)
        {
            SetProperties(messageText, title, iconName);
            
            btnYes_OK.Content = ResourceProvider.GetString("res_OK");
            // Only the OK button is shown; OK returns OK, otherwise the result falls through to No
            // or None.
            btnNo_Cancel.Visibility = Visibility.Collapsed;

            ShowDialog();

            if (_Result == true)
                return MessageBoxResult.OK;

            return ReturnYesNoCancelResult();
        }

        public MessageBoxResult Show(string messageText, string title, MessageIcon iconName)
        {
            SetProperties(messageText, title, iconName);

            btnYes_OK.Content = ResourceProvider.GetString("res_OK");

            ShowDialog();

            // Returns OK however the dialog was closed.
            return MessageBoxResult.OK;
        }

        public MessageBoxResult Show_RetryCancel(string messageText, string title, MessageIcon iconName)
        {
            SetProperties(messageText, title, iconName);

            btnYes_OK.Content = ResourceProvider.GetString("res_Retry");
            btnNo_Cancel.Content = ResourceProvider.GetString("res_Cancel");
            btnNo_Cancel.Visibility = Visibility.Visible;

            ShowDialog();

            // Retry is reported as OK, and everything else as Cancel.
            if (_Result == true)
                return MessageBoxResult.OK;
            else
                return MessageBoxResult.Cancel;
        }

        public MessageBoxResult Show_AbortRetryIgnore(string messageText, string title, MessageIcon iconName)
        {
            SetProperties(messageText, title, iconName);

            btnYes_OK.Content = ResourceProvider.GetString("res_Abort");
            btnNo_Cancel.Content = ResourceProvider.GetString("res_Retry");
            btn_Cancel.Content = ResourceProvider.GetString("res_Ignore");
            btnNo_Cancel.Visibility = Visibility.Visible;
            btn_Cancel.Visibility = Visibility.Visible;

            ShowDialog();

            // Abort maps to Yes, Retry to No and Ignore to None through ReturnYesNoCancelResult.
            return ReturnYesNoCancelResult();
        }

        #region Method: GetIcon

        /// <summary>
        /// Looks up an application resource by the icon's enum name; for example,
        /// MessageIcon.StopIcon uses the key "StopIcon". FindResource throws when the key is
        /// missing, so null is returned and no image is shown.
        /// </summary>
        private ImageSource GetIcon(string iconName)
        {
            try
            {
                return Application.Current.FindResource(iconName) as ImageSource;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        #region Method: ReturnYesNoCancelResult

        private MessageBoxResult ReturnYesNoCancelResult()
        {
            if (_Result == true)
                return MessageBoxResult.Yes;
            else if (_Result == false)
                return MessageBoxResult.No;
            else
                return MessageBoxResult.None;
        }

        #endregion

        #region Method: SetProperties

        /// <summary>
        /// Set the Label, Title and Icon of the Messagebox.
        /// </summary>
        /// <param name="messageText">Text content of the Messagebox</param>
        /// <param name="title">Title of the Messagebox</param>
        /// <param name="iconName">Icon name of the messagebox</param>
        private void SetProperties(string messageText, string title, MessageIcon iconName)
        {
            // Title of the Window
            this.Title = ResourceProvider.GetString(title);

            // Icon
            if (iconName == MessageIcon.None)
            {
                imgMessageIcon.Visibility = Visibility.Collapsed;
            }
            else
            {
                imgMessageIcon.Source = GetIcon(iconName.ToString());
            }

            // Message
            if (!string.IsNullOrEmpty(messageText))
            {
                // Text starting with res_ or dnt_ is treated as a resource key and shown
                // localized, and other text is shown verbatim. Null or empty text leaves the
                // current message unchanged.
                if (messageText.StartsWith("res_") || messageText.StartsWith("dnt_"))
                {
                    txtMessage.Text = ResourceProvider.GetString(messageText);
                    return;
                }
            }
            if (!string.IsNullOrEmpty(messageText))
            {
                txtMessage.Text = messageText;
            }
        }

        #endregion

        #region Method: Button handlers

        /// <summary>
        /// Performed when the Yes/OK button is pressed
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">RoutedEventArgs</param>
        private void OnYesOK(object sender, RoutedEventArgs e)
        {
            // Close runs before the result is stored. If the close path reaches WindowClosed,
            // which stores null, the assignment here still comes last and decides the result.
            this.Close();
            _Result = true;
        }
        private void OnNoCancel(object sender, RoutedEventArgs e)
        {
            this.Close();
            _Result = false;
        }
        private void OnCancel(object sender, RoutedEventArgs e)
        {
            this.Close();
            _Result = null;
        }

        /// <summary>
        /// Records null so a window closed by other means reports None or Cancel, then disposes the
        /// window.
        /// </summary>
        public override void WindowClosed(object sender, EventArgs e)
        {
            this.Close();
            _Result = null;
            Dispose(true);
        }

        private void OnHelp(object sender, RoutedEventArgs e)
        {
            // Opens a separate message box with a localized informational text rather than any
            // help content.
            var msgBox = new VACustomMessageBox(ResourceProvider);
            msgBox.Show("dnt_NotImplemented", "res_ApplicationTitle", MessageIcon.InformationIcon);
        }

        #endregion

        public override void WindowKeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the window without choosing a button, leaving the result to whatever
            // the close path stores.
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        protected override void Dispose(bool isDisposable)
        {
            // Detaches the Yes/OK and No/Cancel click handlers and drops the references to them
            // and to the message text before base disposal.
            if (isDisposable)
            {
                this.btnYes_OK.Click -= OnYesOK;
                this.btnYes_OK = null;
                this.btnNo_Cancel.Click -= OnNoCancel;
                this.btnNo_Cancel = null;
                this.txtMessage = null;
                this.Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
    }
}
