/*
 * Hosts a modal window for reading and writing firmware programs on a device, handing the actual
 * work to XTERS232FirmwareUpgradeViewModel, which serves as the DataContext. The constructor
 * builds the view model, hooks the status list and the view model's close event, applies localized
 * labels and then blocks in ShowDialog, so it returns only after the window has closed. The button
 * handlers check the selections and the device state, fill the view model's list of program,
 * operation and file path entries, and then start the read or write. The view model's close event
 * runs OnClose, which closes and disposes the window. Dispose unhooks that event and disposes the
 * view model. Newly added status entries are scrolled into view through the UI dispatcher.
 */
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PRINENOR.Controls.ViewModels.XTERS232FirmwareUpgrade;
using DPI;
using DPI.Localization;
using DPI.UI;
using VA.MainView;
using VA.Database;
using DPI.Network;

namespace PRINENOR.Controls.Views.XTERS232FirmwareUpgrade
{
    /// <summary>
    /// This class handles all the actions occurring in XTERS232UpgradeFirmwareView window
    /// </summary>
    public partial class XTERS232UpgradeFirmwareView : VAWindowWithOutClose
    {

        #region Private Fields
        
        /// <summary>
        /// Starts true. It is set false when the view model lacks a device or resource provider. It
        /// is copied from the view model before showing and again on close, so the caller can read
        /// the outcome after the constructor returns.
        /// </summary>
        bool _IsShowDialog = true;

        /// <summary>
        /// Stored only when the constructor receives a non-null device. The browse handler casts it
        /// to DPI.Network.Device to read its software revision and resource provider, and the start
        /// handler sets its data monitoring flag.
        /// </summary>
        DeviceUI _Device;

        #endregion

        #region Properties

        /// <summary>
        /// It tells whether to show the dialog or not
        /// </summary>
        public bool IsShowDialog
        {
            get { return _IsShowDialog; }
            set { _IsShowDialog = value; }
        }
       
        /// <summary>
        /// Firmware upgrade view Model
        /// </summary>
        public XTERS232FirmwareUpgradeViewModel ViewModel
        {
            get
            {
                // Yields null whenever DataContext holds anything else, including after Dispose
                // has cleared it, which is why every handler tests ViewModel for null.
                return base.DataContext as XTERS232FirmwareUpgradeViewModel;
            }
            set
            {
                // Assigning null, as Dispose does, also clears the window's DataContext.
                base.DataContext = value;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// XTERS232UpgradeFirmwareView constructor.
        /// </summary>
        public XTERS232UpgradeFirmwareView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider ,DeviceUI device)
        {
            InitializeComponent();
           
            ViewModel = new XTERS232FirmwareUpgradeViewModel(unityContainer, eventAggregator, resourceProvider, device);

            // With no device or resource provider, the constructor returns before any handler is
            // attached and before the window is shown; IsShowDialog false tells the caller nothing
            // ran.
            if (ViewModel == null || ViewModel.Device == null || ViewModel._ResourceProvider == null)
            {
                IsShowDialog = false;
                return;
            }

            ((System.Collections.Specialized.INotifyCollectionChanged)StatusHolder.Items).CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(StatusHolderCollectionChanged);
            Loaded += UpgradeFirmwareView_Loaded;
           
            // A null device also ends construction without showing the window, leaving _Device
            // null and the close event unhooked.
            if (device == null)
                return;
            _Device = device;
            // Hooked before ShowDialog so the view model can end the modal loop; Dispose removes
            // this same handler.
            ViewModel.close += OnClose;
            ApplyLabels();

            IsShowDialog = ViewModel.IsShowDialog;
            
            ShowInTaskbar = false;
            // Blocks until the window closes. Every click handler below runs inside this modal
            // loop.
            ShowDialog();
            
        }

        #endregion

        #region Methods

        /// <summary>
        /// Applies the names to the group headers and buttons
        /// </summary>
        private void ApplyLabels()
        {
            if (ViewModel == null || ViewModel._ResourceProvider == null)
                return;
            // Copies the view model's provider into the inherited ResourceProvider property, which
            // the message boxes in the click handlers rely on.
            ResourceProvider = ViewModel._ResourceProvider;
            Title                             = ResourceProvider.GetString("res_FirmwareDownload");
            grpFwCurrentVersions.Header       = ResourceProvider.GetString("res_FwCurrentVersions");
            GB_BrowseFirmwareFiles.Header     = ResourceProvider.GetString("res_BrowseFirmwareFiles");
            TXTBLK_Program.Text               = ResourceProvider.GetString("res_Program");
            TXTBLK_Operations.Text            = ResourceProvider.GetString("res_Operations");
            
            BTN_BrowseFile.Content            = ResourceProvider.GetString("res_Add");
            BTN_StartOperation.Content        = ResourceProvider.GetString("res_Start");
            lblParameter.Text                 = ResourceProvider.GetString("res_Parameter");
            lblVersion.Text                   = ResourceProvider.GetString("res_Revision");
            lblBoardRevision.Text             = ResourceProvider.GetString("res_BaseBoard");
            lblSoftwarePicRevision.Text       = ResourceProvider.GetString("res_SoftwarePICRevision");
            btnClose.Content                  = ResourceProvider.GetString("res_Close");
            btnHelp.Content                   = ResourceProvider.GetString("res_Help");
            btnRead.Content                   = ResourceProvider.GetString("res_Read");
            grpStatus.Header                  = ResourceProvider.GetString("res_Status");
        }

        private void UpgradeFirmwareView_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Reads IsShowDialog first because Dispose sets ViewModel to null; after that the value
        /// could no longer be read.
        /// </summary>
        private void OnClose()
        {
            if (ViewModel != null)
            {
                IsShowDialog = ViewModel.IsShowDialog;
            }
            Close();
            // Dispose unsubscribes this method from the view model's close event, so the event
            // will not call it again.
            Dispose(true);
        }

        public void OnRefresh()
        {
            try
            {
                // Posted to the UI dispatcher so it can be called from a non-UI thread.
                // BeginInvoke returns at once, so the catch below only covers failures while
                // posting, not exceptions thrown inside the lambda.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {   //Checks whether no of messages are greater than 0 and than selects and scrolls into the last message
                    if (ViewModel.StatusLogs != null && ViewModel.StatusLogs.Count > 0 && StatusHolder != null)
                    {
                        // Scrolls to the last log object, e.g. with 5 logs it passes
                        // StatusLogs[4].
                        StatusHolder.ScrollIntoView(ViewModel.StatusLogs[ViewModel.StatusLogs.Count - 1]);
                    }
                }));
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Status holder collection changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void StatusHolderCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // Posted rather than run inline, so scrolling happens after the current collection
                // change notification has finished; only Add actions scroll, and removals or
                // resets are ignored.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {   //Checks whether no of messages are greater than 0 and than selects and scrolls into the last message
                    if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                    {
                        if (StatusHolder.Items.Count > 0)
                        {
                            StatusHolder.ScrollIntoView(StatusHolder.Items[StatusHolder.Items.Count-1]);
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        #endregion

        #region UI Events

        private void btnRead_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                if (ViewModel.Device != null && ViewModel.Device.Identity != null)
                {
                    // An empty Port is treated as a disconnected device and stops before any read.
                    // If Device or Identity is null, this check is skipped and the read is still
                    // attempted.
                    if (string.IsNullOrEmpty(ViewModel.Device.Identity.Port))
                    {
                        VAMessageBox.Show(ResourceProvider, ResourceProvider.GetString("res_DeviceDisconnected"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                        return;
                    }
                }

                // A false result from the view model's read is reported with the same disconnected
                // message.
                if (!ViewModel.ReadCurrentVersions())
                {
                    VAMessageBox.Show(ResourceProvider, ResourceProvider.GetString("res_DeviceDisconnected"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                }
            }
        }

        #endregion

        protected override void Dispose(bool isDisposable)
        {
            // Order matters: unhook close, dispose the view model, then null it so later handlers
            // see no view model, and only then clear resources and call the base.
            if (isDisposable)
            {
                if (ViewModel!= null)
                {
                    ViewModel.close -= OnClose;
                    ViewModel.Dispose();
                    ViewModel = null;
                }

                this.Resources.Clear();
            }
            base.Dispose(isDisposable);
        }

        private void BTN_BrowseFile_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens unless both a program and an operation are selected.
            if (ViewModel != null && CMB_Programs.SelectedIndex != -1 && CMB_Operation.SelectedIndex != -1)
            {
                // Before each add, for each default program name, removes at most one queued Read
                // entry for that program. These are the entries the missing-files path below
                // queues.
                foreach (var defaultFileName in ViewModel.DefaultProgramFileList)
                {
                    if (ViewModel.ProgramFileList.Where<ProgramFilesData>(ProgramFile => (ProgramFile.Program).Equals(defaultFileName) && (ProgramFile.Operation).Equals("Read")).Count() > 0)
                    {
                        ViewModel.ProgramFileList.Remove(ViewModel.ProgramFileList.Where<ProgramFilesData>(ProgramFile => (ProgramFile.Program).Equals(defaultFileName) && (ProgramFile.Operation).Equals("Read")).FirstOrDefault<ProgramFilesData>());
                    }
                }

                // For Read, asks where to save the result. E.g. program "Firmware" proposes
                // "FirmwareProgram.bin". Cancelling adds nothing.
                if ((CMB_Operation.SelectedValue).ToString().Equals("Read"))
                {
                    using (var sfd = new System.Windows.Forms.SaveFileDialog())
                    {
                        sfd.CheckPathExists = true;
                        sfd.FileName = CMB_Programs.SelectedValue.ToString() + "Program.bin";

                        if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            ViewModel.AddDetailsToFileList(CMB_Programs.SelectedValue.ToString(), CMB_Operation.SelectedValue.ToString(), sfd.FileName);
                        }
                    }
                    return;
                }
                else
                {
                    bool isFirmewareFilesExists = true;
                    // Folder beside the running assembly, ending in a backslash so a name can be
                    // appended directly. A program named X maps to that folder plus
                    // "XProgram.bin". Path.Combine with a single element returns it unchanged.
                    String directoryPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Devices\XTE3000\Firmware\";

                    // For these four software revisions, bundled files are treated as absent. The
                    // folder check below is skipped, and since the flag is false, choosing a file
                    // later adds only that file without the default entries.
                    if (((DPI.Network.Device)_Device).Identity.SoftwareRevision.Equals(36867) || ((DPI.Network.Device)_Device).Identity.SoftwareRevision.Equals(36866) || ((DPI.Network.Device)_Device).Identity.SoftwareRevision.Equals(36869) || ((DPI.Network.Device)_Device).Identity.SoftwareRevision.Equals(36871))
                    {
                        isFirmewareFilesExists = false;
                    }
                    else if (CMB_Programs.SelectedValue.ToString().Equals("Firmware"))
                    {
                        // Stops at the first default program whose bin file is not in the folder.
                        foreach (String prog in ViewModel.DefaultProgramFileList)
                        {
                            if (!System.IO.File.Exists(System.IO.Path.Combine(new string[] { directoryPath + prog + "Program.bin" })))
                            {
                                isFirmewareFilesExists = false;
                                break;
                            }
                        }

                        if (!isFirmewareFilesExists)
                        {
                            // On Yes, queues a Read entry into the folder for every default
                            // program and then presses Start. Either answer returns without
                            // opening a file dialog.
                            if (VAMessageBox.Show_YesNo(((DPI.Network.Device)_Device).ResourceProvider, "res_FirmwareFileMissingMessage", "res_ApplicationTitle", MessageIcon.ErrorIcon, true) == MessageBoxResult.Yes)
                            {                              
                                if (!System.IO.Directory.Exists(directoryPath))
                                {
                                    // Created so that the reads queued below have a folder to
                                    // write into.
                                    System.IO.Directory.CreateDirectory(directoryPath);
                                }

                                foreach (String prog in ViewModel.DefaultProgramFileList)
                                {
                                    String str = System.IO.Path.Combine(new string[] { directoryPath + prog + "Program.bin" });
                                    ViewModel.AddDetailsToFileList(prog, "Read", str);
                                }

                                // Raises the Start button's Click event as if it were clicked, so
                                // the start checks and the confirmation prompt still apply.
                                BTN_StartOperation.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                            }
                            return;
                        }
                    }
                    using (var ofd = new System.Windows.Forms.OpenFileDialog())
                    {
                        // Only a single .bin file can be chosen; cancelling adds nothing.
                        ofd.Filter = "Bin Files (*.bin)|*.bin";
                        ofd.Multiselect = false;

                        if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            // When the bundled files exist and Firmware is selected, each default
                            // program that has no Write entry yet gets one pointing to its bundled
                            // file. The chosen file is then added for the selected program and
                            // operation.
                            if (isFirmewareFilesExists)
                            {
                                if (CMB_Programs.SelectedValue.ToString().Equals("Firmware"))
                                {
                                    foreach (String prog in ViewModel.DefaultProgramFileList)
                                    {
                                        if (ViewModel.ProgramFileList.Where<ProgramFilesData>(ProgramFile => (ProgramFile.Program).Equals(prog) && (ProgramFile.Operation).Equals("Write")).Count() == 0)
                                        {
                                            var checkStr = System.IO.Path.Combine(new string[] { directoryPath + prog + "Program.bin" });
                                            ViewModel.AddDetailsToFileList(prog, "Write", checkStr);
                                        }
                                    }
                                }
                            }
                            ViewModel.AddDetailsToFileList(CMB_Programs.SelectedValue.ToString(), CMB_Operation.SelectedValue.ToString(), ofd.FileName);
                        }
                    }
                }
            }
        }

        private void BTN_DeleteRow_Click(object sender, RoutedEventArgs e)
        {
            // SelectedValue is cast with as, so with no selected row, or one of another type, null
            // is passed to the view model.
            if (ViewModel != null)
                ViewModel.RemoveItemFromFileList(DG_ProgramFiles.SelectedValue as ProgramFilesData);
        }

        private void CMB_Programs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CMB_Programs.SelectedValue != null)
            {
                // Choosing "Language", in any letter case, forces the operation at index 1 and
                // locks the operation box. Any other program resets the operation to index 0 and
                // unlocks it, so each program change discards the earlier operation choice.
                if (CMB_Programs.SelectedValue.ToString().Equals("Language", StringComparison.InvariantCultureIgnoreCase))
                {
                    CMB_Operation.SelectedIndex = 1;
                    CMB_Operation.IsEnabled = false;
                }
                else
                {
                    CMB_Operation.SelectedIndex = 0;
                    CMB_Operation.IsEnabled = true;
                }
            }
        }

        private void BTN_StartOperation_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                bool IsCOMPortOpened;
                // One call reports both conditions: the out value says whether the port is open,
                // and the return value says whether the device is in stop mode.
                bool IsStopMp = ViewModel.IsStopMode(out IsCOMPortOpened);

                // The checks run in order: port open, stop mode, a non-empty file list, then
                // either no Write entries or new firmware upload enabled. The first one that fails
                // shows its own message and nothing starts.
                if (IsCOMPortOpened)
                {
                    if (IsStopMp)
                    {
                        if (ViewModel.ProgramFileList != null && ViewModel.ProgramFileList.Count > 0)
                        {
                            if (ViewModel.ProgramFileList.Where<ProgramFilesData>(PF => PF.Operation.Equals("Write")).Count() == 0 || ViewModel.IsUploadNewFirmwareEnable())
                            {
                                // Only after the user confirms is the device flagged for data
                                // monitoring, the old status lines cleared and the operation
                                // started.
                                if (VAMessageBox.Show_YesNo(ResourceProvider, "res_StartDownloadMessage", "res_ApplicationTitle", MessageIcon.WarningIcon, true) == MessageBoxResult.Yes)
                                {
                                    _Device.IsDataMonitoring = true;
                                    ViewModel.StatusLogs.Clear();
                                    ViewModel.StartReadOrWriteFirmware();
                                }
                            }
                            else {
                                VAMessageBox.Show(ResourceProvider, "res_FWDwonloadEnableNewFWUpdate", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                            }
                        }
                        else
                        {
                            VAMessageBox.Show(ResourceProvider, "res_SelectsFWFilesToDownloadUpload", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        }
                    }
                    else
                    {
                        VAMessageBox.Show(ResourceProvider, "res_FWDwonloadActuatorShallBeInStopMode", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                    }
                }
                else
                {
                    VAMessageBox.Show(ResourceProvider, "res_DeviceDisconnected", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                }

            }
        }

        /// <summary>
        /// Overrides the base key handling without calling it. Escape and Alt+F4 are marked
        /// handled, so neither keyboard shortcut closes the window.
        /// </summary>
        public override void WindowKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
            }

            if (e.Key == Key.System && e.SystemKey == Key.F4)
            {
                e.Handled = true;
            }
        }

    }

}
