using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Text;
using System.Threading;
using DPI;
using DPI.Common;
using DPI.Data;
using System.Text.RegularExpressions;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.ViewModels;
using DPI.Hart;
using VA.Hart;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for SetUserLevel.xaml
    /// </summary>
    public partial class SetUserLevel : VAWindowControl
    {
        #region Variable Declaration
        DeviceUI _Device;
        Dictionary<int, string> userLevelDictionary;

        SetUserLevelViewModel _ViewModel;
        public SetUserLevelViewModel ViewModel
        {
            get { return _ViewModel; }
            set { _ViewModel = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// This is the constructor of the class SetUserLevel.
        /// Label and control width are set in the window and Datacontext for the view is assigned.
        /// </summary>
        /// <param name="unityContainer"></param>
        /// <param name="eventAggregator"></param>
        public SetUserLevel(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device)
        {
            InitializeComponent();
            _Device = device;            
            this.ViewModel = new SetUserLevelViewModel(unityContainer, eventAggregator, device);
            if (ViewModel == null)
            {
                Log.Error(Thread.CurrentThread.ManagedThreadId,
                System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." +
                System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                System.Reflection.MethodBase.GetCurrentMethod().Name, "BusInformation::Constructor : Failed to fetch Business Logic.");
                return;
            }

            this.DataContext = ViewModel;
            ViewModel.Close += new BaseViewModel.OnClosedDelegate(OnClose); // Subscribed to close event of view model

            this.ApplyLabelAndControlWidth();

            // userLevelDictionary only exists after ApplyLabelAndControlWidth has run, so that
            // call must stay above this line. The current level is filled into the resource text's
            // format placeholder only when the device reports a known level (0 to 3). Otherwise
            // the unformatted text is left as it is.
            if (_Device != null && userLevelDictionary.ContainsKey(_Device.Identity.UserLevel))
            {
                TxtBlk_CurrentUserLevel.Text = string.Format(TxtBlk_CurrentUserLevel.Text, userLevelDictionary[_Device.Identity.UserLevel]);
            }
            // ShowDialog blocks until the window closes, so the constructor does not return before
            // then. All setup and event wiring must come before this call.
            this.ShowDialog();
        }

        /// <summary>
        /// This is the control of the method ApplyLabelAndControlWidth.
        /// Label and control width are set in the window.
        /// </summary>
        private void ApplyLabelAndControlWidth()
        {
            // The dictionary keys 0 to 3 are the level values written to the device. The ComboBox
            // shows Value and returns Key as SelectedValue.
            userLevelDictionary = new Dictionary<int, string>();
            this.Title = ViewModel.ResourceProvider.GetString("res_SetUserLevel");            
            this.TxtBlk_StatusMessageText.Text = ViewModel.ResourceProvider.GetString("res_StatusMessageColon");
            this.TxtBlk_CurrentUserLevel.Text = ViewModel.ResourceProvider.GetString(LanguageVariables.res_CurrentUserLevel);
            this.TxtBlk_UserLevel.Text = ViewModel.ResourceProvider.GetString("res_UserLevel");
            this.TxtBlk_Password.Text = ViewModel.ResourceProvider.GetString("res_Password");
            this.Btn_SendCommand.Content = ViewModel.ResourceProvider.GetString("res_Set");
            this.btnClose.Content = ViewModel.ResourceProvider.GetString("res_Close");
            this.PwdBx_Password.Visibility = System.Windows.Visibility.Visible;
            this.showPassword.Visibility = System.Windows.Visibility.Visible;
            this.PwdBx_Password.Visibility = System.Windows.Visibility.Visible;
            this.TxtBlk_Notes.Text = ViewModel.ResourceProvider.GetString("res_NoteForReopenTag");

            userLevelDictionary.Add(0, ViewModel.ResourceProvider.GetString("res_Observer"));
            userLevelDictionary.Add(1, ViewModel.ResourceProvider.GetString("res_User"));
            userLevelDictionary.Add(2, ViewModel.ResourceProvider.GetString("res_Service"));
            userLevelDictionary.Add(3, ViewModel.ResourceProvider.GetString("res_Manufacturer"));
            Cmb_Options.ItemsSource = userLevelDictionary;
            
        }
        #endregion Constructor

        private void OnClose()
        {
            { this.Close(); }
        }

        /// <summary>
        /// This is the control for the method TxtBlk_Password_PreviewTextInput.
        /// This method is used to restrict user input to only accept letters, digits and underscores in a text box.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtBlk_Password_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Each text input chunk must consist entirely of letters, digits or underscores. Any
            // other character is rejected by marking the event handled.
            if (!Regex.IsMatch(e.Text, @"^[a-zA-Z0-9_]+$"))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// This is the control for the method Btn_SendCommand_Click.
        /// This method is used to send command to set user level and password when the user clicks send button.
        /// It is executed when the user clicks the Send button. It writes UserLevel and Password to the User Level
        /// and Password respective tags and sets User Level based on success of the request.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_SendCommand_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            
            bool UserLevelSuccess = false;            
            if (_Device != null)
            {
                // The PasswordBox and the TextBox are only synchronised when the checkbox toggles.
                // The currently visible one holds the latest entry.
                String strPassword = PwdBx_Password.Visibility == System.Windows.Visibility.Visible ? PwdBx_Password.Password : TxtBx_Password.Text;                
                // The && short-circuits, so the password is written only after the level write
                // succeeds. Both writes must be good for success. If no item is selected,
                // Convert.ToInt32 turns the null SelectedValue into 0.
                if (StatusCode.IsGood(_Device.Write("VA_User", Convert.ToInt32(Cmb_Options.SelectedValue))) &&
                    StatusCode.IsGood(_Device.Write("VA_Password", strPassword)))
                {
                    UserLevelSuccess = true;

                    String strSuccess = _Device.ResourceProvider.GetString("res_SuccessfullySetUserLevel");

                    ItemValueResult itemValue;
                    DiagnosticInfo errorDiagnostics;
                    ServerStatus opStatus;

                    //Read back written User Level from registers
                    opStatus = _Device.Read(new OperationContext(), new Item("VA_UserLevelLogged"), out itemValue, out errorDiagnostics);

                    int individualUserLevel;

                    //if read back User Level is success, display it when it is a known User Level, else display based on User Level given by the user.
                    if(StatusCode.IsGood(opStatus) &&
                        itemValue != null && 
                        Int32.TryParse(Convert.ToString(itemValue.Value), out individualUserLevel))
                    {
                        // A read-back value is shown by name when it is a known level. Otherwise
                        // the name of the level chosen in the ComboBox is shown.
                        TxtBlk_StatusMessage.Text = String.Format(strSuccess, new object[] { userLevelDictionary.ContainsKey(individualUserLevel) ? userLevelDictionary[individualUserLevel] : userLevelDictionary[Convert.ToInt32(Cmb_Options.SelectedValue)] });
                    }
                    else
                    {
                        // If the read fails or the value does not parse as an integer, the message
                        // falls back to the chosen level.
                        TxtBlk_StatusMessage.Text = String.Format(strSuccess, new object[] { userLevelDictionary[Convert.ToInt32(Cmb_Options.SelectedValue)] });
                    }                    

                    TxtBlk_StatusMessage.Foreground = System.Windows.Media.Brushes.Green;
                }

                // Any failed write, including one where only the password write failed, ends here
                // with the failure message in red.
                if (!UserLevelSuccess)
                {
                    TxtBlk_StatusMessage.Text = _Device.ResourceProvider.GetString("res_FailedToSetUserLevel");                
                    TxtBlk_StatusMessage.Foreground = System.Windows.Media.Brushes.Red;
                }
            }
        }

        /// <summary>
        /// This is the control for the method ShowPassword_Checked.
        /// This method is used to display entered password in readable format.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowPassword_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // The text is copied before the visibility is swapped, so the revealed box shows what
            // was typed in the masked one.
            this.TxtBx_Password.Text = this.PwdBx_Password.Password;
            this.PwdBx_Password.Visibility = System.Windows.Visibility.Hidden;
            this.TxtBx_Password.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// This is the control for the method ShowPassword_Unchecked.
        /// This method is used to display entered password in non readable format.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowPassword_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Text is copied back into the PasswordBox so that edits made while it was revealed
            // are not lost when masking again.
            this.PwdBx_Password.Password = this.TxtBx_Password.Text;
            this.TxtBx_Password.Visibility = System.Windows.Visibility.Hidden;
            this.PwdBx_Password.Visibility = System.Windows.Visibility.Visible;
        }

    }
}
