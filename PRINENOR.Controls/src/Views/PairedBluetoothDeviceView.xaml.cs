/*
 * Shows a modal dialog that lists the machine's paired Bluetooth devices and lets the user unpair
 * the selected ones. Each load builds a BackgroundWorker that runs a PowerShell query in a
 * runspace, while a modal progress window blocks the UI until the worker finishes. The completion
 * handler binds the resulting list, switches between the list view and the "no device" message,
 * then tears the worker down so the next load starts fresh. Refresh and Unpair both reload through
 * the same path, and the checkbox handlers enable Unpair from the items' IsSelected flags.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DPI.Controls;
using PRINENOR.Controls.ViewModels;
using IContainer = DPI.UI.IDPIContainer;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for PairedBluetoothDeviceView.xaml
    /// </summary>
    public partial class PairedBluetoothDeviceView : VAWindowControl
    {
        #region Fields

        private BluetoothPollingViewModel _viewModel;
        private IContainer _unityContainer;
        private System.ComponentModel.BackgroundWorker _bgThreadWorker;
        private PRINENOR.Controls.VAProgressWindow _progressConnectWindow;
        /// <summary>
        /// Replaced as a whole on the worker thread by each successful load and read on the UI
        /// thread only after completion, so a failed load keeps the previous list.
        /// </summary>
        private ObservableCollection<Controls.ViewModels.BluetoothDevice> _pairedDeviceList;

        #endregion Fields

        #region Constructor

        public PairedBluetoothDeviceView(IContainer unityContainer, BluetoothPollingViewModel viewModel)
        {
            _viewModel = viewModel;
            // With no view model the constructor returns before InitializeComponent, so the window
            // is neither built nor shown.
            if (_viewModel == null)
                return;
            InitializeComponent();
            _unityContainer = unityContainer;
            // The device load must come first: it shows its own modal progress window and returns
            // only after that closes, so the list is already filled when this dialog opens.
            GetPairedDeviceList();
            ApplyLevel();
            // ShowDialog blocks inside the constructor until the user closes the dialog.
            ShowDialog();
        }

        #endregion

        #region Method
        /// <summary> 
        /// Method to Get Paired Device List
        /// </summary>
        private void GetPairedDeviceList()
        {
            // A new worker is made on every call because the completion handler disposes the
            // previous one and sets the field to null.
            _bgThreadWorker = new System.ComponentModel.BackgroundWorker();
            _bgThreadWorker.WorkerReportsProgress = true;
            _bgThreadWorker.WorkerSupportsCancellation = true;
            _bgThreadWorker.DoWork += BgThreadWorker_DoWork;
            _bgThreadWorker.RunWorkerCompleted += BgThreadWorker_WorkCompleted;

            _progressConnectWindow = new PRINENOR.Controls.VAProgressWindow(UnityContainer);
            _progressConnectWindow.Information = _viewModel.ResourceProvider.GetString("res_LoadingPairedDevices");
            _progressConnectWindow.AutoClose = true;
            _progressConnectWindow.AttachWorker(_bgThreadWorker);
            // The worker is started before the progress window's ShowDialog, which blocks;
            // AutoClose and the explicit CloseWindow in the completion handler end that modal
            // loop.
            _bgThreadWorker.RunWorkerAsync();
            _progressConnectWindow.ShowDialog();
        }

        /// <summary> 
        /// Method to Get Paired Device List
        /// Command
        /// Get-PnpDevice -class Bluetooth | ?{ $_.HardwareID -match 'DEV_' } | select Status, Class, FriendlyName, HardwareID, @{ N = 'Address'; E={ [uInt64]('0x{0}' -f $_.HardwareID[0].Substring(12)) } }
        /// </summary>
        private void BgThreadWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // A local list is filled and assigned to the field only on success, so the UI never
            // sees a half-built list.
            ObservableCollection<Controls.ViewModels.BluetoothDevice> deviceList = new ObservableCollection<Controls.ViewModels.BluetoothDevice>();
            Runspace runSpace = RunspaceFactory.CreateRunspace();
            try
            {
                runSpace.Open();

                Pipeline commandPipeline = runSpace.CreatePipeline();

                // Keeps only Bluetooth-class PnP devices whose HardwareID contains "DEV_", and
                // adds a computed Address made by reading the first HardwareID entry from
                // character index 12 onward as hex and casting it to uInt64.
                string script = "Get-PnpDevice -class Bluetooth | ?{$_.HardwareID -match 'DEV_'} | select Status, Class, FriendlyName, HardwareID, @{N='Address';E={[uInt64]('0x{0}' -f $_.HardwareID[0].Substring(12))}}";

                commandPipeline.Commands.AddScript(script);
                var results = commandPipeline.Invoke();
                foreach (PSObject device in results)
                {
                    // Members are matched by exact name; rows where Address is missing or converts
                    // to an empty string are skipped.
                    PSMemberInfo macAddresspsMemberInfo = device.Members.Where(memberInfo => memberInfo.Name.Equals("Address")).FirstOrDefault();
                    if (macAddresspsMemberInfo != null && !string.IsNullOrEmpty(Convert.ToString(macAddresspsMemberInfo.Value)))
                    {
                        Controls.ViewModels.BluetoothDevice bleDevice = new Controls.ViewModels.BluetoothDevice();
                        // The uInt64 from PowerShell is turned into its decimal string and parsed
                        // back, giving the numeric address that Unpair later passes to the view
                        // model.
                        bleDevice.DeviceAddress = Convert.ToUInt64(Convert.ToString(macAddresspsMemberInfo.Value));

                        PSMemberInfo namepsMemberInfo = device.Members.Where(memberInfo => memberInfo.Name.Equals("FriendlyName")).FirstOrDefault();
                        // A device without a FriendlyName member is still added, but with no name,
                        // image or type, and its IsSelected is left unset.
                        if (namepsMemberInfo != null)
                        {
                            bleDevice.DeviceName = Convert.ToString(namepsMemberInfo.Value);
                            // Convert.ToString returns an empty string for a null value, so
                            // GetBluetoothDeviceImage receives a string here.
                            bleDevice.DeviceImage = GetBluetoothDeviceImage(bleDevice.DeviceName);

                            PSMemberInfo typepsMemberInfo = device.Members.Where(memberInfo => memberInfo.Name.Equals("Class")).FirstOrDefault();
                            if (typepsMemberInfo != null)
                            {
                                bleDevice.ConnectionType = Convert.ToString(typepsMemberInfo.Value);
                            }

                            // Named devices start out checked.
                            bleDevice.IsSelected = true;
                        }
                        deviceList.Add(bleDevice);
                    }
                }
                _pairedDeviceList = deviceList;
                e.Result = true;
            }
            catch (Exception ex)
            {
                // Any failure in opening the runspace, running the script or converting values
                // lands here; the completion handler then leaves the bound list as it was.
                e.Result = false;
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                    "Exception captured while loading Paired Bluetooth devices", ex);
            }
            finally { runSpace.Close(); }
        }

        /// <summary>
        /// Method to GetBluetoothDeviceImage
        /// </summary>
        public ImageSource GetBluetoothDeviceImage(string deviceName)
        {
            // Starts from the generic Bluetooth icon; the first matching rule below replaces it,
            // and the checks are case-sensitive. A name holding none of the listed substrings
            // keeps the generic icon.
            ImageSource image = Application.Current.Resources["BluetoothIcon"] as ImageSource;

            // Each rule needs both a vendor substring and a model suffix, for example a name
            // containing the first vendor text together with "-XTE".
            if ((deviceName.Contains("PELLALOR") && deviceName.Contains("-XTE")))
            {
                image = Application.Current.Resources["XTE3000SmallIcon"] as ImageSource;
            }
            else if (deviceName.Contains("LANTAVO") && deviceName.Contains("-ICON"))
            {
                image = Application.Current.Resources["ICON3000SmallIcon"] as ImageSource;
            }
            else if (deviceName.Contains("LANTAVO") && deviceName.Contains("-EFS"))
            {
                image = Application.Current.Resources["EFSSmallIcon"] as ImageSource;
            }
            else if (deviceName.Contains("LANTAVO") && deviceName.Contains("-F01"))
            {
                image = Application.Current.Resources["F01SmallIcon"] as ImageSource;
            }
            else if ((deviceName.StartsWith("Velledex") && deviceName.EndsWith(" 005")))
            {
                image = Application.Current.Resources["RTSSmallIcon"] as ImageSource;
            }

            return image;
        }

        /// <summary> 
        /// Method to Call back Paired Bluetooth Device List
        /// </summary> 
        private void BgThreadWorker_WorkCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // BackgroundWorker raises this on the thread that started it, so the controls can be
            // touched here; a false or null result skips all UI updates.
            if (e.Result != null && Convert.ToBoolean(e.Result))
            {
                lv_PairedBluetoothDevices.ItemsSource = _pairedDeviceList;

                // An empty list hides the group box and warning note, shows the no-device message
                // and disables Unpair.
                if (_pairedDeviceList != null && _pairedDeviceList.Count == 0)
                {
                    //Msg UI
                    TxtBlk_Msg.Visibility = Visibility.Visible;
                    //GroupBox UI
                    GrpBx_PairedDevice.Visibility = Visibility.Hidden;
                    //Note Text msg UI
                    TxtBlk_WarningMsg.Visibility = Visibility.Hidden;
                    //Disabled Unpaire Button
                    btnUnpair.IsEnabled = false;
                }
                else
                {
                    //Msg UI
                    TxtBlk_Msg.Visibility = Visibility.Hidden;
                    //GroupBox UI
                    GrpBx_PairedDevice.Visibility = Visibility.Visible;
                    //Note Text msg UI
                    TxtBlk_WarningMsg.Visibility = Visibility.Visible;
                }
            }

            // Closed here as well so the progress window goes away even on the failure path.
            if (_progressConnectWindow != null)
            {
                _progressConnectWindow.CloseWindow();
            }
            if (_bgThreadWorker != null)
            {
                if (_bgThreadWorker.IsBusy)
                {
                    _bgThreadWorker.CancelAsync();
                }
                // Unsubscribing and disposing lets each reload start from a fresh worker with no
                // handlers left on the old one.
                _bgThreadWorker.DoWork -= BgThreadWorker_DoWork;
                _bgThreadWorker.RunWorkerCompleted -= BgThreadWorker_WorkCompleted;
                _bgThreadWorker.Dispose();
                _bgThreadWorker = null;
            }
        }
        #endregion Method

        #region Override Methods

        /// <summary>
        /// Method called while pressing any key.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void WindowKeyDown(object sender, KeyEventArgs e)
        {
            // Escape and Alt+F4 (which WPF reports as Key.System with SystemKey F4) are marked
            // handled, so the dialog can only be closed through the Close button.
            if (e.Key == Key.Escape || (e.Key == Key.System && e.SystemKey == Key.F4))
            {
                e.Handled = true;
                return;
            }
        }

        #endregion Override Methods

        #region Button Click Event Handler

        /// <summary> 
        /// Close button click method 
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary> 
        /// UnpairBluetoothDevice button click method 
        /// </summary>
        private void btnUnpair_Click(object sender, RoutedEventArgs e)
        {
            if (_pairedDeviceList != null)
            {
                // Unpair acts on every item whose IsSelected is true, checked or preselected.
                List<Controls.ViewModels.BluetoothDevice> selectedList = _pairedDeviceList.Where(bleDevice => bleDevice.IsSelected).ToList();
                if (selectedList != null && selectedList.Count > 0)
                {
                    List<Controls.ViewModels.BluetoothDevice> unPairedDeviceList = new List<Controls.ViewModels.BluetoothDevice>();
                    foreach (Controls.ViewModels.BluetoothDevice device in selectedList)
                    {
                        // Each selected address is sent to the view model one at a time on the UI
                        // thread; a failure does not stop the others.
                        bool isUnpaired = _viewModel.UnPairBluetoothDevice(device.DeviceAddress);
                        if (!isUnpaired)
                        {
                            unPairedDeviceList.Add(device);
                        }
                    }
                    
                    // Reloading shows the progress window again and rebinds the list, so unpaired
                    // devices drop out of view.
                    GetPairedDeviceList();
                }
                else
                {
                    // The same information message is shown whether nothing is selected or no list
                    // has been loaded yet.
                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_SelectDeviceToUnpair", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }
                
            }
            else
            {
                VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_SelectDeviceToUnpair", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            }
        }

        /// <summary> 
        /// Refresh button click method 
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            GetPairedDeviceList();
        }
        #endregion Button Click Event Handler

        #region Culture change 

        /// <summary>
        /// Method called to Apply Localization.
        /// </summary>
        private void ApplyLevel()
        {
            // Without a resource provider the XAML default texts stay in place.
            if (_viewModel == null ||
                _viewModel.ResourceProvider == null)
                return;

            // Localized texts are set in code, so any new control text needs a resource key here.
            Title = _viewModel.ResourceProvider.GetString("res_UnpairBluetoothDevice");

            GrpBx_PairedDevice.Header = _viewModel.ResourceProvider.GetString("res_PairedBluetoothDevices");
            btnClose.Content = _viewModel.ResourceProvider.GetString("res_Close");
            btnRefresh.Content = _viewModel.ResourceProvider.GetString("res_Refresh");
            btnUnpair.Content = _viewModel.ResourceProvider.GetString("res_Unpair");

            Txt_Notes.Text = _viewModel.ResourceProvider.GetString("res_Notes");
            Txt_NotesMsg.Text = _viewModel.ResourceProvider.GetString("res_UnpairConectedDeviceWarning");
            TxtBlk_Msg.Text = _viewModel.ResourceProvider.GetString("res_NoPairedDevice");
        }
        #endregion Culture change 

        #region CheckBox Event
        /// <summary>
        /// Method to CheckBox_Checked event Get the IsSelected set true count
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // The state is recomputed from the whole list rather than from the sender, so Unpair
            // stays enabled while any item is still selected.
            if(_pairedDeviceList != null && _pairedDeviceList.Count > 0)
            {
                List<Controls.ViewModels.BluetoothDevice> selectedList = _pairedDeviceList.Where(bleDevice => bleDevice.IsSelected).ToList();
                btnUnpair.IsEnabled = (selectedList.Count > 0);
            }
        }

        /// <summary>
        /// Method to CheckBox_Unchecked event Get the IsSelected set true count
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // With no list or an empty list the button state is left unchanged; the completion
            // handler has already disabled it for an empty list.
            if (_pairedDeviceList != null && _pairedDeviceList.Count > 0)
            {
                List<Controls.ViewModels.BluetoothDevice> selectedList = _pairedDeviceList.Where(bleDevice => bleDevice.IsSelected).ToList();
                btnUnpair.IsEnabled = (selectedList != null && selectedList.Count > 0);
            }
        }

        #endregion CheckBox Event


    }
}
