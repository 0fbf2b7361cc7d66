/*
 * Shows a modal dialog for exiting or logging out, backed by an ExitOrLogoutViewModel that the
 * constructor creates. The constructor links the view model's Close event to OnClose and fills the
 * title, buttons and texts from the view model's resource provider before calling ShowDialog, so
 * every label is set before the dialog appears. The view model drives closing by raising Close,
 * and Dispose later detaches that handler and releases the view model.
 */
using SOLRELIO.Common;
using SOLRELIO.Localization;
using SOLRELIO.UI;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for ExitOrLogout.xaml
    /// </summary>
    public partial class ExitOrLogout : VAWindowControl
    {
        #region Properties
        public ExitOrLogoutViewModel ViewModel
        {
            // The view model is stored in DataContext, so XAML bindings and this property share
            // one instance. The as cast returns null when DataContext holds another type or after
            // Dispose has cleared it.
            get { return this.DataContext as ExitOrLogoutViewModel; }
            set { this.DataContext = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="unityContainer"></param>
        /// <param name="eventAggregator"></param>
        /// <param name="resourceProvider"></param>
        public ExitOrLogout(IDPIContainer unityContainer, IEventAggregator eventAggregator
            , IResourceProvider resourceProvider)
		{
			InitializeComponent();

			ViewModel = new ExitOrLogoutViewModel(unityContainer, eventAggregator, resourceProvider);
			if (ViewModel == null)
				return;

            ViewModel.Close += OnClose;

            ApplyLables();
            this.ShowDialog();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// This Method is used to apply labels to the Buttons and Menu.
        /// </summary>
        private void ApplyLables()
        {
            if ((ViewModel == null || ViewModel.ResourceProvider == null))
                return;
            // When CurrentApplicationType.ISDTM is set, the title uses the exit-only text;
            // otherwise it uses the combined exit-or-logout text. The button and description texts
            // below are the same in both cases.
            this.Title = ViewModel.ResourceProvider.GetString(CurrentApplicationType.ISDTM ? "res_Exit" : "res_ExitOrLogout");
            btnExit.Content = ViewModel.ResourceProvider.GetString("res_Exit");
            txtExit.Text = ViewModel.ResourceProvider.GetString("res_ExitDCMlink");
            btnLogout.Content = ViewModel.ResourceProvider.GetString("res_Logout");
            txtLogout.Text = ViewModel.ResourceProvider.GetString("res_LogoutMessage");
            btnCancel.Content = ViewModel.ResourceProvider.GetString("res_Cancel");
            txtCancel.Text = ViewModel.ResourceProvider.GetString("res_ReturnToDCMlink");
            btnHelp.Content = ViewModel.ResourceProvider.GetString("res_Help");
        }

        /// <summary>
        /// This Method is called when the View is Closed.
        /// </summary>
        private void OnClose()
        {
            this.Close();
        }

        /// <summary>
        /// Dispose Method
        /// </summary>
        /// <param name="isDisposable"></param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (ViewModel != null)
                {
                    // The handler is removed before the view model is disposed and dropped, so a
                    // Close raised by the view model afterwards no longer calls into this window.
                    this.ViewModel.Close -= OnClose;

                    ViewModel.Dispose();
                    ViewModel = null;
                }

                this.Resources.Clear();
            }
            base.Dispose(isDisposable);
        }

        #endregion
    }
}
