/*
 * Shows the modal user administration dialog, built like the security groups dialog but around a
 * UsersViewModel. The constructor creates the view model as DataContext, picks an owner, hooks
 * Close, sets the captions and blocks in ShowDialog. Closing via the view model runs OnClose,
 * which shuts the window and then disposes it.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Controls;
using System;

using DPI;
using DPI.UI;
using DPI.Controls;
using DPI.Controls.Forms;
using DPI.Localization;

using PRINENOR.Controls.ViewModels;
using Microsoft.Practices.Composite.Events;

namespace PRINENOR.Controls.Views
{
    public partial class UsersView : WindowControl, IComponentConnector
    {
        /// <summary>
        /// Reads and writes DataContext, so it yields null once DataContext is cleared or holds
        /// another type.
        /// </summary>
        public UsersViewModel ViewModel
        {
            get { return DataContext as UsersViewModel; }
            set { DataContext = value; }
        }

        public UsersView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
        {
            InitializeComponent();

            ViewModel = new UsersViewModel(unityContainer, eventAggregator, resourceProvider);

            if (ViewModel == null)
                return;

            // The owner is assigned before ShowDialog, which is the only point at which WPF
            // accepts it for a modal window.
            this.Owner = GetOwner();
            ShowInTaskbar = false;

            ViewModel.Close += OnClose;

            ApplyLabels();

            // The constructor does not return until this dialog has been closed.
            ShowDialog();
        }

        #region Methods

        private void ApplyLabels()
        {
            if ((ViewModel == null) || (ViewModel.ResourceProvider == null))
                return;

            Title = ViewModel.ResourceProvider.GetString("res_Users");

            gbSecurityTagGroups.Header = ViewModel.ResourceProvider.GetString("res_SecurityTagGroup");
            // A colon is appended to the localized text, so the resource string itself carries
            // none.
            txtAccessRestrictedTo.Text = ViewModel.ResourceProvider.GetString("res_UserAccessRestricted") + ":";
            txtUserList.Text = ViewModel.ResourceProvider.GetString("res_UserList");
            txtSecurityGroup.Text = ViewModel.ResourceProvider.GetString("res_SecurityGroup");
            btnCancel.Content = ViewModel.ResourceProvider.GetString("res_Cancel");
            btnHelp.Content = ViewModel.ResourceProvider.GetString("res_Help");
            btnOk.Content = ViewModel.ResourceProvider.GetString("res_OK");
            btnAddNewUser.Content = ViewModel.ResourceProvider.GetString("res_AddNewUser");
            btnDeleteUser.Content = ViewModel.ResourceProvider.GetString("res_DeleteUser");
            // The Add button's caption gets an arrow suffix after the localized text.
            btnAdd.Content = ViewModel.ResourceProvider.GetString("res_Add") + " ->";
            btnChangePassword.Content = ViewModel.ResourceProvider.GetString("res_ChangePassword");
            btnRemove.Content = ViewModel.ResourceProvider.GetString("res_Remove");                           
        }

        /// <summary>
        /// Same owner search as the security groups dialog: above two windows it takes the newest
        /// loaded window that is not a progress, live communication or dock/undock window.
        /// Otherwise it takes Windows[0]. On an exception it returns null after logging.
        /// </summary>
        private Window GetOwner()
        {
            Window window = null;

            try
            {
                if (Application.Current.Windows.Count > 2)
                {
                    for (int index = Application.Current.Windows.Count - 1; index >= 0; index--)
                    {
                        Window fetch = Application.Current.Windows[index];

                        if (fetch == null)
                            continue;

                        if (((fetch is VAProgressWindow)) || ((fetch is LiveCommunicationProtocolView)))
                            continue;

                        if (fetch.IsLoaded)
                            if (fetch is DockUndockWindow)
                                continue;
                            else
                                return fetch;
                    }
                }
                else
                    window = Application.Current.Windows[0];
            }
            catch (Exception ex)
            {
                Log.ErrorException("Exception captured while setting window properties ", ex);
            }
            return window;
        }

        /// <summary>
        /// Close runs before Dispose so that the modal loop ends before the view model is torn
        /// down.
        /// </summary>
        private void OnClose()
        {
            Close();

            Dispose(true);
        }

        /// <summary>
        /// The switch holds only a default case and the base handler is not called, so no key press
        /// is acted on here.
        /// </summary>
        public override void WindowKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                default:
                    break;
            }
        }

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (ViewModel != null)
                {
                    // The handler is removed before the view model is disposed so that OnClose
                    // cannot run a second time.
                    ViewModel.Close -= OnClose;
                    ViewModel.Dispose();
                    ViewModel = null;
                }

                this.Resources.Clear();
            }

            base.Dispose(isDisposable);
        }

        #endregion Methods
    }
}
