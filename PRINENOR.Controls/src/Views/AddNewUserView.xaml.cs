/*
 * Shows a modal dialog for entering a user name and a password twice, used both to add a user and
 * to change a password. The constructor passes selectedUser into a new view model, picks an owner
 * and hooks the view model's Close event and the name box's Loaded event. It then fills the labels
 * and calls ShowDialog, so it returns only after the window closes. ApplyLables chooses the add or
 * change wording from whether ViewModel.UserName is empty. A close through the view model goes via
 * OnClose and keeps UserName, while any other close empties it in WindowClosing.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using SOLRELIO.Controls;
using SOLRELIO.Localization;
using SOLRELIO.UI;

using Microsoft.Practices.Composite.Events;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for AddNewUserView.xaml
    /// </summary>
    public partial class AddNewUserView : WindowControl
    {
        #region Properties

        public ViewModels.AddNewUserViewModel ViewModel
        {
            get { return DataContext as ViewModels.AddNewUserViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Set only in OnClose. It tells WindowClosing to keep the entered user name.
        /// </summary>
        private bool _IsFromOkButton = false;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewUserView"/> class.
        /// </summary>
        public AddNewUserView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, string selectedUser)
        {

            InitializeComponent();
            this.ViewModel = new ViewModels.AddNewUserViewModel(unityContainer, eventAggregator, resourceProvider, selectedUser);
            if (this.ViewModel != null)
            {
                this.Owner = GetOwner();
                this.ViewModel.Close += OnClose;
                // Focus is applied in this handler, which runs once the box has loaded after
                // ShowDialog starts, rather than here in the constructor.
                this.txtboxUserName.Loaded += OnUserNameTextBoxLoaded;
                ApplyLables();
                this.ShowInTaskbar = false;
                this.ShowDialog();
            }
        }

        #endregion

        #region Private Methods

        private void ApplyLables()
        {
            if (this.ViewModel != null && this.ViewModel.ResourceProvider != null)
            {
                // An empty UserName picks the add wording: UserName "" gives res_AddNewUser, while
                // UserName "admin" gives res_ChangePassword. The same test picks the password
                // label below.
                this.Title = this.ViewModel.ResourceProvider.GetString(string.IsNullOrEmpty(this.ViewModel.UserName) ? "res_AddNewUser" : "res_ChangePassword");
                this.btnOk.Content = this.ViewModel.ResourceProvider.GetString("res_OK");
                this.btnCancel.Content = this.ViewModel.ResourceProvider.GetString("res_Cancel");
                this.btnHelp.Content = this.ViewModel.ResourceProvider.GetString("res_Help");
                this.txtUserName.Text = this.ViewModel.ResourceProvider.GetString("res_UserName") + ":";
                // Unlike the other labels, which append ':', this one strips trailing colons from
                // the resource text. "Password:" becomes "Password", and text without a colon is
                // unchanged.
                this.txtPassword.Text = (this.ViewModel.ResourceProvider.GetString(string.IsNullOrEmpty(this.ViewModel.UserName) ? "res_Password" : "res_NewPassword")).TrimEnd(':');
                this.txtVerifyPassword.Text = this.ViewModel.ResourceProvider.GetString("res_VerifyPassword") + ":";
                this.txtUserNamePasswordValidationMsg.Text = this.ViewModel.ResourceProvider.GetString("res_UserNamePasswordValidationMsg");
            }
        }

        private void OnClose()
        {
            this._IsFromOkButton = true;
            this.Close();
        }

        /// <summary>
        /// To get the referenced(owner window).
        /// </summary>
        /// <returns></returns>
        private Window GetOwner()
        {
            // With over two windows, it searches newest first for a loaded window other than the
            // excluded progress, protocol and dock/undock types, returning null if none fits.
            // Otherwise it takes Windows[0] unfiltered. Any exception is logged and null is
            // returned.
            Window owner = null;
            try
            {
                if (System.Windows.Application.Current.Windows.Count > 2)
                {
                    for (int i = System.Windows.Application.Current.Windows.Count - 1; i >= 0; i--)
                    {
                        Window win = System.Windows.Application.Current.Windows[i];
                        if (win != null && !(win is VAProgressWindow) && !(win is LiveCommunicationProtocolView) && win.IsLoaded && !(win is DockUndockWindow))
                        {
                            return win;
                        }
                    }
                }
                else
                {
                    owner = System.Windows.Application.Current.Windows[0];
                }
            }
            catch (Exception ex)
            {
                SOLRELIO.Log.ErrorException("Exception captured while setting window properties ", ex);
            }
            return owner;
        }

        /// <summary>
        /// Called when [user name text box loaded].
        /// </summary>
        /// <param name="sender">The source Control.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OnUserNameTextBoxLoaded(object sender, RoutedEventArgs e)
        {
            this.txtboxUserName.CaretIndex = this.txtboxUserName.Text.Length;
            FocusManager.SetFocusedElement(this, this.txtboxUserName);
            Keyboard.Focus(this.txtboxUserName);
        }

        /// <summary>
        /// Overrides without calling base, so the base class's key handling does not run for this
        /// dialog. The pressed key is read but not acted on.
        /// </summary>
        public override void WindowKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            Key keyPressed = e.Key;
        }

        public override void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Empties UserName on any close not routed through OnClose, so the caller sees an
            // empty name.
            if (!this._IsFromOkButton)
                this.ViewModel.UserName = string.Empty;
            base.WindowClosing(sender, e);
        }

        #endregion

        #region IDisposable

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {

                if (ViewModel != null)
                {
                    this.ViewModel.Close -= OnClose;
                    // Both subscriptions made in the constructor are undone before the view model
                    // is disposed and DataContext is cleared.
                    this.txtboxUserName.Loaded -= OnUserNameTextBoxLoaded;
                    this.ViewModel.Dispose();
                    this.ViewModel = null;
                }
                this.Resources.Clear();
            }
        }
        #endregion

    }
}
