/*
 * Hosts a modal dialog for editing Modbus connection settings, backed by a ModbusSettingViewModel
 * held in the window's DataContext. The constructor builds the view model, loads an existing
 * node's values when editing, copies a poll-mode node's IP address into the address control,
 * localizes labels and then blocks in ShowDialog. Event handlers keep the view model's IpAddress
 * in step with the IP control, let only digits into numeric fields, and tie the encryption option
 * to a 115200 baud rate. Dispose detaches handlers and releases the view model.
 */
namespace PRINENOR.Controls.Views
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using DPI.Data;
    using System.ComponentModel;
    using PRINENOR.Controls.ViewModels;

    /// <summary>
    /// Interaction logic for ModbusSettingView.xaml
    /// </summary>
    public partial class ModbusSettingView : VAWindowControl
    {
        #region Constructor(s)

        public ModbusSettingView(DPI.UI.IDPIContainer unityContainer,
                                     Microsoft.Practices.Composite.Events.IEventAggregator eventAggregator,
                                     DPI.Localization.IResourceProvider resourceProvider, bool isNew, DPI.Windows.INode selectedNode)
        { 
            // Controls must exist before the view model is assigned and labels applied, since
            // ApplyLables writes to named elements.
            InitializeComponent();

            this.ViewModel = new PRINENOR.Controls.ViewModels.ModbusSettingViewModel(unityContainer,
                                                                            eventAggregator,
                                                                            resourceProvider, isNew, selectedNode);
            if (this.ViewModel == null)
            {
                return;
            }

            // Only existing nodes are loaded into the view model; when editing, selectedNode must
            // be non-null because it is read here and again below.
            if(!isNew)
            {
                this.ViewModel.Initialize(selectedNode);
            }

            // Subscribed before ShowDialog so a close request raised by the view model shuts this
            // window; Dispose removes the same handler.
            this.ViewModel.Close += new PRINENOR.Controls.BaseViewModel.OnClosedDelegate(this.OnClose);
            // The && short-circuits, so selectedNode.Mode is never read for a new entry;
            // IPAddress.Parse throws FormatException if the view model's IpAddress is not a valid
            // address string.
            if(!isNew && selectedNode.Mode == (int)DPI.Windows.DeviceMode.Poll)
            {
               var addItems =System.Net.IPAddress.Parse(this.ViewModel.IpAddress);
               this.ipPollStartIPAddress.SetAddressBytes(addItems.GetAddressBytes());                
            }
            this.ApplyLables();

            // ShowDialog blocks until the window closes, so the constructor returns only after the
            // user has finished with the dialog.
            this.ShowDialog();
        }

        #endregion Constructor(s)

        private void ApplyLables()
        {
            // Without a view model or resource provider the default XAML text is kept.
            if (this.ViewModel == null || this.ViewModel.ResourceProvider == null)
            {
                return;
            }

            this.Title = this.ViewModel.ResourceProvider.GetString("res_Modbus");
            this.btnSave.Content = this.ViewModel.ResourceProvider.GetString("res_Save");
            this.btnCancel.Content = this.ViewModel.ResourceProvider.GetString("res_Cancel");
            this.btnHelp.Content = this.ViewModel.ResourceProvider.GetString("res_Help");
            
            this.gbModbusSetting.Header = this.ViewModel.ResourceProvider.GetString("res_ModbusSettings");
            this.txtMode.Text = this.ViewModel.ResourceProvider.GetString("res_Mode");
            this.txtComPort.Text = this.ViewModel.ResourceProvider.GetString("res_ComPort");
            this.txtBaudRate.Text = this.ViewModel.ResourceProvider.GetString("res_BaudRate");
            this.txtParity.Text = this.ViewModel.ResourceProvider.GetString("res_Parity");
            this.txtStopBits.Text = this.ViewModel.ResourceProvider.GetString("res_StopBits");
            this.txtIPAddress.Text = this.ViewModel.ResourceProvider.GetString("res_IPAddress");
            this.txtIPPort.Text = this.ViewModel.ResourceProvider.GetString("res_IPPort");
            this.txtTimeOutDelay.Text = this.ViewModel.ResourceProvider.GetString("res_TimeoutDelay");
            this.txtMSec.Text = this.ViewModel.ResourceProvider.GetString("res_PortTimeoutDelayRange");
            this.chkEncryption.Content = this.ViewModel.ResourceProvider.GetString("res_Encryption");
        }

        private void OnClose()
        {
            this.Close();
        }

        private void OnLostFocus(object sender, EventArgs e)
        {
            // Pushes the control's text back to the view model when the address control loses
            // focus, the reverse of the byte copy made in the constructor.
            this.ViewModel.IpAddress = this.ipPollStartIPAddress.Text;
        }

        private void OnPreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Rejects the composed text unless every character is numeric; char.IsNumber accepts
            // any Unicode numeric character, not only 0-9, and an empty string passes because All
            // is true on an empty sequence.
            e.Handled = !e.Text.All(char.IsNumber);
        }

        private void OnEncryptionChecked(object sender, RoutedEventArgs e)
        {

            CheckBox chk = sender as CheckBox;
            if (chk == null)
            {
                return;
            }

            // IsChecked is a bool?; Convert.ToBoolean turns the indeterminate null state into
            // false, so the warning appears only for a real check.
            if (Convert.ToBoolean(chk.IsChecked) == true)
            {
                PRINENOR.Controls.VAMessageBox.Show(this.ViewModel.ResourceProvider, "res_EncryptionWarning", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            }
        }
        
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb != null)
            {
                BaudRate baudRate = cb.SelectedItem as BaudRate;
                // Encryption is offered only at 115200 baud; changing from 115200 to 9600, say,
                // takes the else branch, which clears the check before hiding it so a hidden
                // checkbox never stays checked.
                if (baudRate != null && baudRate.Name.Equals("115200"))
                {
                    this.chkEncryption.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.chkEncryption.IsChecked = false;
                    this.chkEncryption.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        private void OnEncryptionChecked(object sender, KeyEventArgs e)
        {
            // Routes keyboard activation through the same warning path as a click, passing fresh
            // args since the routed handler does not read them.
            this.OnEncryptionChecked(sender, new RoutedEventArgs());
        }

        public override void WindowClosing(object sender, CancelEventArgs e)
        {
            // Records an audit entry when the dialog closes without saving; e.Cancel is left
            // alone, so closing proceeds.
            if (this.ViewModel != null && !this.ViewModel.IsSaved)
            {
                this.ViewModel.AuditLogEntry("Did not save Preferences changes", DPI.Common.EventCategories.None, string.Empty, string.Empty);
            }
        }

        private void TextBox_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Digit-only filter limited to ASCII 0-9; an empty text also matches because of the *
            // quantifier.
            Regex regex = new Regex("^[0-9]*$");
            
            if (regex.IsMatch(e.Text))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        #region IDisposable Implementation
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (this.ViewModel != null)
                {
                    // Removing with a new delegate works because delegates compare equal by target
                    // and method; unhooking first stops the disposed view model from calling back
                    // into this window.
                    this.ViewModel.Close -= new PRINENOR.Controls.BaseViewModel.OnClosedDelegate(this.OnClose);
                    this.ViewModel.Dispose();
                    this.ViewModel = null;
                }
                this.tbIPPort.PreviewTextInput -= new TextCompositionEventHandler(this.OnPreviewTextInput);
                this.ipPollStartIPAddress.LostFocus -= new EventHandler(this.OnLostFocus);
                this.Resources.Clear();
            }

            base.Dispose(isDisposable);
        }
        #endregion IDisposable Implementation

        /// <summary>
        /// Gets or sets view model property.
        /// </summary>
        public PRINENOR.Controls.ViewModels.ModbusSettingViewModel ViewModel
        {
            // The view model lives in DataContext so XAML bindings see it; the as-cast yields null
            // if DataContext holds another type or has been cleared, which the null checks
            // throughout rely on.
            get { return this.DataContext as PRINENOR.Controls.ViewModels.ModbusSettingViewModel; }
            set { this.DataContext = value; }
        }
    }
}
