/*
 * A modal login window whose view model holds the login logic and the resource provider. The
 * constructor creates the view model, subscribes to its Close event and to the user-name box's
 * Loaded event, localizes the labels and calls ShowDialog, so it returns only after the window
 * closes. Escape cancels the login by clearing InitializeStatus. Dispose removes both
 * subscriptions before disposing the view model.
 */
using DPI.Localization;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using System.Windows;
using System.Windows.Input;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for UserLoginView.xaml
    /// </summary>
    public partial class UserLoginView : VAWindowWithOutClose
    {

        #region Properties

        public UserLoginViewModel ViewModel
        {
            get
            {
                return DataContext as UserLoginViewModel;
            }
            set
            {
                DataContext = value;
            }
        }

        #endregion Properties

        #region Constructor

        public UserLoginView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider,bool initializeStatus)
        {
            InitializeComponent();

            ViewModel = new UserLoginViewModel(unityContainer, eventAggregator, resourceProvider, initializeStatus);
            if (ViewModel == null)
            {
                return;
            }

            ViewModel.Close += new PRINENOR.Controls.BaseViewModel.OnClosedDelegate(OnClose);
            txtboxUserName.Loaded += new RoutedEventHandler(OnUserNameTextBoxLoaded);
            ApplyLables();
            ShowDialog();
        }

        #endregion Constructor

        #region Functions

        private void ApplyLables()
        {
            // Without a view model or resource provider, the labels keep their XAML values.
            if (this.ViewModel == null || this.ViewModel.ResourceProvider == null)
            {
                return;
            }
            Title = ViewModel.ResourceProvider.GetString("res_DCMlinkLogin");
            btnOk.Content = ViewModel.ResourceProvider.GetString("res_OK");
            btnCancel.Content = ViewModel.ResourceProvider.GetString("res_Cancel");
            txtUserName.Text = ViewModel.ResourceProvider.GetString("res_UserName") + ":";
            txtPassword.Text = ViewModel.ResourceProvider.GetString("res_Password");
        }


        #endregion Functions

        #region Events

        private void OnClose()
        {
            Close();
        }

        private void OnUserNameTextBoxLoaded(object sender, RoutedEventArgs e)
        {
            // The caret goes after any prefilled name, and both logical and keyboard focus are set
            // so typing starts in this box.
            txtboxUserName.CaretIndex = txtboxUserName.Text.Length;
            FocusManager.SetFocusedElement(this, txtboxUserName);
            Keyboard.Focus(txtboxUserName);
        }

        public override void WindowKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape reports a cancelled login to whoever reads InitializeStatus after
                // ShowDialog returns. OnClose, by contrast, leaves the value as the view model set
                // it.
                ViewModel.InitializeStatus = false;
                Close();
            }

        }

        #endregion Events

        #region Dispose

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (ViewModel != null)
                {
                    // Removing a fresh delegate instance works because delegates compare equal by
                    // target and method.
                    ViewModel.Close -= new PRINENOR.Controls.BaseViewModel.OnClosedDelegate(OnClose);
                    txtboxUserName.Loaded -= new RoutedEventHandler(OnUserNameTextBoxLoaded);
                    ViewModel.Dispose();
                    // Setting ViewModel to null clears DataContext, which drops the bindings to
                    // the disposed view model.
                    ViewModel = null;
                }
                this.Resources.Clear();
            }
            base.Dispose(isDisposable);
        }

        #endregion Dispose
    }
}
