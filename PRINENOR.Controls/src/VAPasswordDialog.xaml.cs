using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using DPI;
using DPI.Controls;
using DPI.Localization;
using PRINENOR.Controls.Views;


namespace PRINENOR.Controls
{
	/// <summary>
	/// Interaction logic for PasswordDialog.xaml
	/// </summary>
	public partial class VAPasswordDialog : WindowControl
	{
		#region Local Variables
		private bool pwdMatchStatus;
        private string _ValidPassword = string.Empty;
		#endregion Local Variables

        #region Properties
        public bool PwdMatchStatus
		{
			get
			{
				return pwdMatchStatus;
			}
		}
		#endregion Properties

		#region Constructor
        public VAPasswordDialog(IResourceProvider resourceProvider,string validPassword,string headerLabel)
		{
            _ValidPassword = validPassword;
		    ResourceProvider = resourceProvider;
			InitializeComponent();
			// Owner is chosen before the window is shown so CenterOwner has a window to center on;
			// a null owner leaves the dialog unowned.
			Owner = GetOwner();
			ShowInTaskbar = false;
            ApplyLabel(headerLabel);
		}
		#endregion Constructor

		#region Public Methods
        public void ApplyLabel(string headerLabel)
        {
            Title = ResourceProvider.GetString("res_EnterPassword");
            lblPassword.Text=ResourceProvider.GetString("res_Password");
            btnOK.Content = ResourceProvider.GetString("res_OK");
            btnCancel.Content = ResourceProvider.GetString("res_Cancel");
            TxtBlk_HeaderLbl.Text = headerLabel;
            // ShowDialog runs inside the constructor, so construction blocks until the dialog
            // closes; read PwdMatchStatus only after the constructor returns.
            ShowDialog();
        }
		#endregion Public Methods

		#region Private Methods
		/// <summary>
		/// returns the owner for this window
		/// </summary>
		/// <returns></returns>
		private Window GetOwner()
		{
			Window owner = null;
			
			try
			{
				//VAProgressWindow implies that progress window is open, avoid it from being an owner, rather select another window
				if (Application.Current.Windows.Count > 2)
				{
					// Walks from the most recently opened window backwards and takes the first
					// loaded one that is not a progress, live-communication or dock/undock window.
					for (int i = (Application.Current.Windows.Count - 1); i >= 0; i--)
					{
						Window window = Application.Current.Windows[i];
						if (window != null && !(window is VAProgressWindow) && !(window is LiveCommunicationProtocolView) && window.IsLoaded && !(window is DockUndockWindow))
						{
							owner = window;
							return owner;
						}
					}
				}
				else
				{
					// With two or fewer open windows the first application window, unless it is this
					// dialog itself, is taken as owner without any of these exclusions.
					if (Application.Current.Windows[0] != this)
						owner = Application.Current.Windows[0];
				}
			}
			catch (Exception exception)
			{
				// Any failure while choosing is logged and the dialog continues with a null owner.
				Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception captured while setting window properties", exception);
			}

			return owner;
		}
		#endregion Private Methods

		#region Events
		/// <summary>
		/// Handler method for OK Button
		/// </summary>
		/// <param name="sender">Corresponding OK Button Instance</param>
		/// <param name="e">Event Arguments having event data</param>
		private void OnOK(object sender, RoutedEventArgs e)
		{
            string password = string.Empty;
            // Reads whichever box the checkbox currently shows; the two are only synchronized when
            // the checkbox toggles.
            if (showPassword.IsChecked == true)
                password = passwordTxtBox.Text;
            else
                password = txtPassword.Password;

			if (string.IsNullOrEmpty(password))
			{
				VAMessageBox.Show(ResourceProvider, ResourceProvider.GetString("res_PwdFieldEmpty"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                if (passwordTxtBox.Visibility == Visibility.Visible)
                    passwordTxtBox.Focus();
                else
				    txtPassword.Focus();

				return;
			}

            // Comparison is ordinal and case-sensitive.
            if (password != _ValidPassword)
			{
				VAMessageBox.Show(ResourceProvider, ResourceProvider.GetString("res_InvalidPassword"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                // Both boxes are cleared so the hidden one cannot carry the rejected text back on
                // the next toggle.
                passwordTxtBox.Text = txtPassword.Password = string.Empty;
                if (passwordTxtBox.Visibility == Visibility.Visible)
                    passwordTxtBox.Focus();
                else
				    txtPassword.Focus();
				// Stays false on every exit except a match, including Cancel, the space key and
				// closing the window.
				pwdMatchStatus = false;

				return;
			}

			pwdMatchStatus = true;
			Close();
		}

		/// <summary>
		/// Handler method for Cancel Button
		/// </summary>
		/// <param name="sender">Corresponding Cancel Button Instance</param>
		/// <param name="e">Event Arguments having event data</param>
		private void OnCancel(object sender, RoutedEventArgs e)
		{
			txtPassword.Password = string.Empty;
			Close();
		}

        //Closes the window and releases its resources
		public override void  WindowClosed(object sender, EventArgs e)
		{
			Close();
			Dispose(true);
		}

        //Event handler to handle KeyDown event and check the key pressed , if Space key is pressed window will be closed
        private void WindowControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Space closes the dialog without a match and leaves PwdMatchStatus false.
            if(e.Key==System.Windows.Input.Key.Space)
            Close();
        }

		//Help Button handler
		private void OnHelp(object sender, RoutedEventArgs e)
		{
			VACustomMessageBox mbox = new VACustomMessageBox(ResourceProvider);
			mbox.Show("dnt_NotImplemented", "res_ApplicationTitle", MessageIcon.InformationIcon);
		}

        private void ShowPassword_Checked(object sender, RoutedEventArgs e)
        {
            // Copies the text before swapping visibility so the visible box shows what was typed.
            passwordTxtBox.Text = txtPassword.Password;
            txtPassword.Visibility = Visibility.Hidden;
            passwordTxtBox.Visibility = Visibility.Visible;
        }

        private void ShowPassword_Unchecked(object sender, RoutedEventArgs e)
        {
            // Copies edits from the plain box back so OK reads the current text after unchecking.
            txtPassword.Password = passwordTxtBox.Text;
            passwordTxtBox.Visibility = Visibility.Hidden;
            txtPassword.Visibility = Visibility.Visible;
        }

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {   
                // Handlers are detached before the fields are nulled; after this the window must
                // not be used again.
                btnOK.Click -= OnOK;
                btnOK = null;
                btnCancel.Click -= OnCancel;
                btnCancel = null;
                lblPassword = null;             
                Resources.Clear(); 
            }
            base.Dispose(isDisposable);
        }
		#endregion Events
	}
}
