namespace PRINENOR.Controls
{
    using System;
    using System.Reflection;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using DPI;
    using DPI.Localization;
    /// <summary>
    /// Interaction logic for VACustomMessageBox.xaml
    /// </summary>
    public partial class VACustomMessageBox : VAWindowControl
    {
        #region [Public Member Functions]
        
        /// <summary>
        /// Each instance is built for one dialog; the ResourceProvider set here turns every "res_"
        /// key used by the Show methods into display text.
        /// </summary>
        public VACustomMessageBox(IResourceProvider resourceProvider)
        {
            this.InitializeComponent();
            this.ResourceProvider = resourceProvider;
        }

        /// <summary>
        /// method to show custom message box with Yes/No option
        /// </summary>
        /// <param name="message">message string to be shown in the custom message box</param>
        /// <param name="title">title of the custom messgae box</param>
        /// <param name="iconName">icon assigned to be shown in the message box</param>
        public MessageBoxResult Show_YesNo(string messageText, string title, MessageIcon iconName)
        {
            // Only btnNo_Cancel is made visible, so btn_Cancel keeps its collapsed state from the
            // markup and the box shows exactly two buttons.
            this.SetProperties(messageText, title, iconName);
            this.btnYes_OK.Content = this.ResourceProvider.GetString("res_Yes");
            this.btnNo_Cancel.Content = this.ResourceProvider.GetString("res_No");
            this.btnNo_Cancel.Visibility = Visibility.Visible;
            this.ShowDialog();
            // Yes maps from _Result true and No from false; _Result starts false, so closing by
            // Escape or the title bar also reports No.
            return this.ReturnYesNoCancelResult();
        }

        /// <summary>
        /// method to show custom message box with OK/Cancel option
        /// </summary>
        /// <param name="message">message string to be shown in the custom message box</param>
        /// <param name="title">title of the custom messgae box</param>
        /// <param name="iconName">icon assigned to be shown in the message box</param>
        public MessageBoxResult Show_OkCancel(string messageText, string title, MessageIcon iconName)
        {
            this.SetProperties(messageText, title, iconName);
            this.btnYes_OK.Content = this.ResourceProvider.GetString("res_OK");
            this.btnNo_Cancel.Content = this.ResourceProvider.GetString("res_Cancel");
            this.btnNo_Cancel.Visibility = Visibility.Visible;
            this.ShowDialog();
            // Convert.ToBoolean treats a null _Result as false, so any close without the first
            // button yields Cancel.
            return Convert.ToBoolean(this._Result) ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }

        /// <summary>
        /// method to show custom message box with Yes/No option
        /// </summary>
        /// <param name="message">message string to be shown in the custom message box</param>
        /// <param name="title">title of the custom messgae box</param>
        /// <param name="iconName">icon assigned to be shown in the message box</param>
        public MessageBoxResult Show_YesNo(string messageText1, string messageText2, string title, MessageIcon iconName)
        {
            // Both texts are combined into one message by the four-argument SetProperties, which
            // behaves differently from the single-text overload.
            this.SetProperties(messageText1, messageText2, title, iconName);
            this.btnYes_OK.Content = this.ResourceProvider.GetString("res_Yes");
            this.btnNo_Cancel.Content = this.ResourceProvider.GetString("res_No");
            this.btnNo_Cancel.Visibility = Visibility.Visible;
            this.ShowDialog();
            return this.ReturnYesNoCancelResult();
        }

        /// <summary>
        /// method to show custom message box with Ok option
        /// </summary>
        /// <param name="message">message string to be shown in the custom message box</param>
        /// <param name="title">title of the custom messgae box</param>
        /// <param name="iconName">icon assigned to be shown in the message box</param>
        public MessageBoxResult Show_Ok(string messageText, string title, MessageIcon iconName)
        {
            this.SetProperties(messageText, title, iconName);
            this.btnYes_OK.Content = this.ResourceProvider.GetString("res_OK");
            // This collapses the second button explicitly; the result can still be No, because
            // _Result defaults to false when the window is closed without a click.
            this.btnNo_Cancel.Visibility = Visibility.Collapsed;
            this.ShowDialog();
            if (this._Result == true)
            {
                return MessageBoxResult.OK;
            }

            return this.ReturnYesNoCancelResult();
        }

        /// <summary>
        /// method to show custom message box with Ok option
        /// </summary>
        /// <param name="message">message string to be shown in the custom message box</param>
        /// <param name="title">title of the custom messgae box</param>
        /// <param name="iconName">icon assigned to be shown in the message box</param>
        public MessageBoxResult Show(string messageText, string title, MessageIcon iconName)
        {
            this.SetProperties(messageText, title, iconName);
            this.btnYes_OK.Content = this.ResourceProvider.GetString("res_OK");
            // The result is always OK no matter how the dialog was closed, and btnNo_Cancel
            // visibility is left untouched, so it follows the markup default.
            this.ShowDialog();
            return MessageBoxResult.OK;
        }

        /// <summary>
        /// method to show custom message box with Retry/Cancel option
        /// </summary>
        /// <param name="message">message string to be shown in the custom message box</param>
        /// <param name="title">title of the custom messgae box</param>
        /// <param name="iconName">icon assigned to be shown in the message box</param>
        public MessageBoxResult Show_RetryCancel(string messageText, string title, MessageIcon iconName)
        {
            this.SetProperties(messageText, title, iconName);
            this.btnYes_OK.Content = this.ResourceProvider.GetString("res_Retry");
            this.btnNo_Cancel.Content = this.ResourceProvider.GetString("res_Cancel");
            this.btnNo_Cancel.Visibility = Visibility.Visible;
            this.ShowDialog();
            // Retry on the first button is reported as OK rather than Retry, and Cancel or closing
            // the window is reported as Cancel.
            return Convert.ToBoolean(this._Result) ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }

        /// <summary>
        /// method to show custom message box with Yes/No/Cancel option
        /// </summary>
        /// <param name="message">message string to be shown in the custom message box</param>
        /// <param name="title">title of the custom messgae box</param>
        /// <param name="iconName">icon assigned to be shown in the message box</param>
        public MessageBoxResult Show_YesNoCancel(string messageText, string title, MessageIcon iconName)
        {
            this.SetProperties(messageText, title, iconName);
            this.btnYes_OK.Content = this.ResourceProvider.GetString("res_Yes");
            this.btnNo_Cancel.Content = this.ResourceProvider.GetString("res_No");
            this.btn_Cancel.Content = this.ResourceProvider.GetString("res_Cancel");
            this.btnNo_Cancel.Visibility = Visibility.Visible;
            this.btn_Cancel.Visibility = Visibility.Visible;
            this.ShowDialog();
            // The Cancel button leaves no result, and closing clears _Result to null, so an
            // empty result is reported as Cancel.
            MessageBoxResult result = this.ReturnYesNoCancelResult();
            return result == MessageBoxResult.None ? MessageBoxResult.Cancel : result;
        }

        /// <summary>
        /// method to show custom message box with Abort/Retry/Ignore option
        /// </summary>
        /// <param name="message">message string to be shown in the custom message box</param>
        /// <param name="title">title of the custom messgae box</param>
        /// <param name="iconName">icon assigned to be shown in the message box</param>
        public MessageBoxResult Show_AbortRetryIgnore(string messageText, string title, MessageIcon iconName)
        {
            this.SetProperties(messageText, title, iconName);
            this.btnYes_OK.Content = this.ResourceProvider.GetString("res_Abort");
            this.btnNo_Cancel.Content = this.ResourceProvider.GetString("res_Retry");
            this.btn_Cancel.Content = this.ResourceProvider.GetString("res_Ignore");
            this.btnNo_Cancel.Visibility = Visibility.Visible;
            this.btn_Cancel.Visibility = Visibility.Visible;
            this.ShowDialog();
            // Abort returns Yes and Retry returns No; Ignore and closing the window leave _Result
            // false, so they also return No.
            return this.ReturnYesNoCancelResult();
        }

        /// <summary>
        /// To handle some window close event
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">RoutedEventArgs</param>
        public override void WindowClosed(object sender, EventArgs e)
        {
            // The Show methods read _Result after ShowDialog returns, so clearing it here affects
            // what they report once the window has closed.
            this.Close();
            this._Result = null;
            this.Dispose(true);
        }

        /// <summary>
        /// To handle some keyboard events
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">RoutedEventArgs</param>
        public override void WindowKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape leaves _Result unchanged, so the caller gets whatever value it held
                // before, which is initially false.
                this.Close();
            }
        }
        #endregion

        #region [Protected Member Functions]
        /// <summary>
        /// To dispose resource
        /// </summary>
        /// <param name="isDisposable">isDisposable</param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Handlers are removed before the references are nulled because the unsubscribe
                // needs the button instance.
                this.btnYes_OK.Click -= this.OnYesOK;
                this.btnYes_OK = null;
                this.btnNo_Cancel.Click -= this.OnNoCancel;
                this.btnNo_Cancel = null;
                this.txtMessage = null;
                this.Resources.Clear();
            }

            // Base disposal always runs, even when isDisposable is false and only the base class
            // cleans up.
            base.Dispose(isDisposable);
        }
        #endregion

        #region [Private Member Functions]
        /// <summary>
        /// method to get the icon based the name specified
        /// </summary>
        /// <param name="iconName">icon name</param>
        private ImageSource GetIcon(string iconName)
        {
            try
            {
                // FindResource throws if the key is missing; the catch turns that into null, so
                // the box shows an empty image instead of failing.
                return Application.Current.FindResource(iconName) as ImageSource;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Method to get the MessageBoxResult based the result.
        /// </summary>
        /// <returns>MessageBoxResult</returns>
        private MessageBoxResult ReturnYesNoCancelResult()
        {
            // Convert.ToBoolean on a null bool? gives false, so null falls through to the next
            // check and ends as None.
            if (Convert.ToBoolean(this._Result))
            {
                return MessageBoxResult.Yes;
            }
            else if (this._Result == false)
            {
                return MessageBoxResult.No;
            }

            return MessageBoxResult.None;
        }

        private void SetProperties(string messageText, string title, MessageIcon iconName)
        {
            try
            {
                if (!string.IsNullOrEmpty(title))
                {
                    // The title is always treated as a resource key, and an empty title leaves the
                    // window title as it was.
                    this.Title = this.ResourceProvider.GetString(title);
                }

                if (iconName == MessageIcon.None)
                {
                    // Because icon visibility is only ever collapsed and never restored, reusing
                    // one instance for a later icon keeps the image hidden.
                    imgMessageIcon.Visibility = Visibility.Collapsed;
                }
                else
                {
                    imgMessageIcon.Source = this.GetIcon(iconName.ToString());
                }

                if (!string.IsNullOrEmpty(messageText))
                {
                    // Only texts starting with "res_" or "dnt_" are looked up; any other text is
                    // shown literally, and an empty text leaves the previous message in place.
                    if (messageText.StartsWith("res_") || messageText.StartsWith("dnt_"))
                    {
                        this.txtMessage.Text = this.ResourceProvider.GetString(messageText);
                    }
                    else
                    {
                        this.txtMessage.Text = messageText;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the dialog still opens, possibly with a
                // partly set title, icon or text.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        private void SetProperties(string messageText1, string messageText2, string title, MessageIcon iconName)
        {
            try
            {
                // Unlike the single-text overload, this passes the title to GetString even when it
                // is null or empty.
                this.Title = this.ResourceProvider.GetString(title);

                if (iconName == MessageIcon.None)
                {
                    imgMessageIcon.Visibility = Visibility.Collapsed;
                }
                else
                {
                    imgMessageIcon.Source = this.GetIcon(iconName.ToString());
                }

                // If either text has a resource prefix, both are passed to GetString, so a literal
                // sentence paired with a key is looked up as a key too.
                if ((!string.IsNullOrEmpty(messageText1) &&
                    (messageText1.StartsWith("res_") || messageText1.StartsWith("dnt_")))
                    ||
                    (!string.IsNullOrEmpty(messageText2) &&
                    (messageText2.StartsWith("res_") || messageText2.StartsWith("dnt_"))))
                {
                    // Resolved texts are separated by a blank line; the literal branch below uses
                    // a single line break.
                    this.txtMessage.Text =
                        this.ResourceProvider.GetString(messageText1) +
                        Environment.NewLine + Environment.NewLine +
                        this.ResourceProvider.GetString(messageText2);
                }
                else if (!string.IsNullOrEmpty(messageText1) && !string.IsNullOrEmpty(messageText2))
                {
                    // If one literal text is empty, neither is shown and txtMessage keeps its
                    // earlier content.
                    this.txtMessage.Text = messageText1 + Environment.NewLine + messageText2;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Method will be called when user clicks "Yes" button
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void OnYesOK(object sender, RoutedEventArgs e)
        {
            // _Result is set after Close; ShowDialog returns only after this handler finishes, so
            // the caller still sees true.
            this.Close();
            this._Result = true;
        }

        /// <summary>
        /// Method will be called when user clicks "No" button
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void OnNoCancel(object sender, RoutedEventArgs e)
        {
            this.Close();
            this._Result = false;
        }

        /// <summary>
        /// Method will be called when user clicks "Cancel" button
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void OnCancel(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region [private Fields]
        /// <summary>
        /// Starting at false instead of null is why a dismissal without a click reports No or
        /// Cancel and not None.
        /// </summary>
        private bool? _Result = false;
        #endregion
    }
}
