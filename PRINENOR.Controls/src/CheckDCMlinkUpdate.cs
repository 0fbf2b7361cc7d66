/*
 * Compares a remote update information file with the installed version and, if the user accepts,
 * fetches the updater executable and starts it as a separate process. CheckForUpdate refuses to
 * proceed while an updater process is running, honours a remind-later date for automatic checks,
 * and runs CheckForVersionUpdate on a background worker. OnWorkCompleted reads the "version~date"
 * result, asks the user, then calls StartPreparingForDownload. That method's worker replaces the
 * local updater copy only when the server's updater version is newer.
 * PrepareForUpdate_OnWorkCompleted builds the updater's command line from the offline flags and
 * application type, launches it, and disposes its own worker and progress window.
 */
using DPI;
using DPI.Common;
using DPI.Controls;
using DPI.Data;
using DPI.Localization;
using DPI.Network;
using DPI.UI;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Reflection;
using System.Resources;
using System.Windows;

namespace PRINENOR.Controls
{
    /// <summary>
    /// This class checks for a newer application version and launches the updater
    /// </summary>
    public class CheckDCMlinkUpdate
    {

        #region Private member variables

        private IResourceProvider ResourceProvider;
        private IDPIContainer UnityContainer;
        /// <summary>
        /// True when the user asked for the check: progress and "no update" messages appear, and a
        /// running updater does not end the application.
        /// </summary>
        private bool IsLaunchFromMenu;
        /// <summary>
        /// Forces the update path even when the server version is not newer, skips the user prompt,
        /// and adds the removable disk location to the updater arguments.
        /// </summary>
        private bool IsOfflineUpdateForOthers;
        /// <summary>
        /// Makes the updater come from RemoveableDiskLocation instead of RemoteBaseUri, and selects
        /// an offline application type for the launch.
        /// </summary>
        private bool IsOfflineUpdateForSelf;

        private BackgroundWorker _BgThreadCheckUpdate;
        private BackgroundWorker _BgThreadLaunchUpdate;
        private VAProgressWindow _PrgWindowCheckUpdate;
        private VAProgressWindow _PrgWindowLaunchUpdate;
        /// <summary>
        /// Second field of the update information, written on the worker thread by
        /// CheckForVersionUpdate and read afterwards in OnWorkCompleted.
        /// </summary>
        private Version ServerVersionDCMlinkUpdater;
        private string RemoveableDiskLocation = string.Empty;
        /// <summary>
        /// Scratch folder under the user's temp path; PrepareForUpdate_DoWork deletes and recreates
        /// it before each download.
        /// </summary>
        private string DCMlinkTempDirectoryPath = System.IO.Path.GetTempPath() + @"DCMlink\";

        private static string RemoteBaseUri = "https://downloads.example/DCMlink_Software/";

        private static string DCMlinkUpdaterName = "DCMlinkUpdater";

        private static string DCMlinkUpdaterWithExtension = "DCMlinkUpdater.exe";

        private static string UpdateInformationRelativePath = "UpdateInformation.txt";

        /// <summary>
        /// Separates the fields of the server file and of the string passed from OnDoWork to
        /// OnWorkCompleted.
        /// </summary>
        private const char Delimeter = '~';

        private const string ExecutableAssemblyName = "DCMlink.exe";

        private const string DateFormat_MMDDYYYY = "MM/dd/yyyy";

        private const string DateFormat_DDMMMMYYYY = "dd MMMM yyyy";

        /// <summary>
        /// Update View
        /// </summary>
        private UpdaterView ObjUpdateView;

        private const string BACKSLASH = "\\";

        #endregion Private member variables

        #region Constructor

        public CheckDCMlinkUpdate(IDPIContainer Container, bool IsLaunchFromMenu, string SelectedNodeUserName, bool IsOfflineUpdateForOthers = false, bool IsOfflineUpdateForSelf = false, string RemoveableDiskLocation = "")
        {
            // With a null container the constructor returns at once, leaving the providers, view
            // and flags at their defaults.
            if (Container == null)
            { return; }

            UnityContainer = Container.Resolve<IDPIContainer>();
            ResourceProvider = Container.Resolve<IResourceProvider>();
            ObjUpdateView = new UpdaterView(Container);
            this.IsLaunchFromMenu = IsLaunchFromMenu;
            this.IsOfflineUpdateForOthers = IsOfflineUpdateForOthers;
            this.IsOfflineUpdateForSelf = IsOfflineUpdateForSelf;
            this.RemoveableDiskLocation = RemoveableDiskLocation;
        }

        #endregion Constructor

        #region Public Methods
        public void CheckForUpdate()
        {
            // Checked first so that a second update is not started while an updater runs. At
            // automatic launch this ends the application with exit code 1; a menu or offline
            // request only shows a message.
            Process[] DCMlinkUpdaterProcesses = Process.GetProcessesByName(CheckDCMlinkUpdate.DCMlinkUpdaterName);
            if (DCMlinkUpdaterProcesses != null && DCMlinkUpdaterProcesses.Length > 0)
            {
                if (this.IsLaunchFromMenu || this.IsOfflineUpdateForOthers)
                {
                    VAMessageBox.Show(ResourceProvider, "res_UpdateInProgress", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                }
                else
                {
                    VAMessageBox.Show(ResourceProvider, "res_UpdateInProgressAppLaunch", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    Environment.Exit(1);
                }
                return;
            }

            // Only automatic checks consult the remind-later setting, and a false result ends the
            // check without any message.
            if (!IsLaunchFromMenu && !IsOfflineUpdateForOthers)
            {
                if (!this.ShowUpdateMessage())
                    return;
            }

            _BgThreadCheckUpdate = new BackgroundWorker();
            _BgThreadCheckUpdate.WorkerSupportsCancellation = true;
            _BgThreadCheckUpdate.DoWork += OnDoWork;
            _BgThreadCheckUpdate.RunWorkerCompleted += OnWorkCompleted;

            // A menu-triggered check shows a small progress window tied to the worker; the
            // automatic check runs with no visible feedback.
            if (this.IsLaunchFromMenu)
            {
                _PrgWindowCheckUpdate = new VAProgressWindow(UnityContainer);
                _PrgWindowCheckUpdate.Information = ResourceProvider.GetString("res_CheckingForUpdates");
                _PrgWindowCheckUpdate.AttachWorker(_BgThreadCheckUpdate);
                _BgThreadCheckUpdate.RunWorkerAsync();
                _PrgWindowCheckUpdate.ShowProgress(ProgressType.Small);
            }
            else
            {
                _BgThreadCheckUpdate.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Runs on the worker thread. An empty result means no update, and any exception from
        /// reading or parsing reaches OnWorkCompleted as e.Error.
        /// </summary>
        private void OnDoWork(object sender, DoWorkEventArgs e)
        {
            String UpdateInfomation = string.Empty;
            if (this.CheckForVersionUpdate(out UpdateInfomation))
            {
                e.Result = UpdateInfomation;
            }
            else
            {
                e.Result = string.Empty;
            }
        }


        private Boolean CheckForVersionUpdate(out String UpdateInfomation)
        {
            bool isUpdateAvailable = false;
            UpdateInfomation = string.Empty;

            string updateInformationUrl = CheckDCMlinkUpdate.RemoteBaseUri + CheckDCMlinkUpdate.UpdateInformationRelativePath;
            using (WebClient webClient = new WebClient())
            {
                // Both are process-wide ServicePointManager settings, so they also apply to every
                // later request made by the application.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;//security update for TLS
                ServicePointManager.DefaultConnectionLimit = 9999;
                using (StreamReader streamReader = new StreamReader(webClient.OpenRead(updateInformationUrl)))
                {
                    Log.Info("Reading Update Information.");
                    // The file needs at least three "~"-separated fields: latest application
                    // version, updater version and release date as MM/dd/yyyy. With fewer, no
                    // update is reported; a malformed version makes Version.Parse throw.
                    string[] updateFields = streamReader.ReadToEnd().Split(new char[]{ CheckDCMlinkUpdate.Delimeter });
                    if (updateFields != null && updateFields.Length > 2)
                    {
                        DateTime updateDate;
                        Version latestVersion = Version.Parse(updateFields[0]);
                        ServerVersionDCMlinkUpdater = Version.Parse(updateFields[1]);
                        // An unparsable date leaves updateDate at DateTime.MinValue, which is
                        // still passed on.
                        DateTime.TryParseExact(updateFields[2], CheckDCMlinkUpdate.DateFormat_MMDDYYYY, CultureInfo.InvariantCulture, DateTimeStyles.None, out updateDate);
                        // The installed version comes from the assembly metadata of the main
                        // executable in the application base directory.
                        Version installedVersion = AssemblyName.GetAssemblyName(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DCMlink.exe")).Version;
                        if (latestVersion.CompareTo(installedVersion) > 0 || this.IsOfflineUpdateForOthers)
                        {
                            UpdateInfomation = latestVersion.ToString();
                            // The date is written again in invariant MM/dd/yyyy, so
                            // OnWorkCompleted can parse it with the same format.
                            UpdateInfomation = UpdateInfomation + @"~" + updateDate.ToString(CheckDCMlinkUpdate.DateFormat_MMDDYYYY, CultureInfo.InvariantCulture);
                            isUpdateAvailable = true;
                        }
                    }
                }
            }
            return isUpdateAvailable;
        }

        private void OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The progress window is closed before any message box appears.
            if (this.IsLaunchFromMenu)
            {
                if (_PrgWindowCheckUpdate != null)
                {
                    _PrgWindowCheckUpdate.CloseWindow();
                    _PrgWindowCheckUpdate.Dispose();
                    _PrgWindowCheckUpdate = null;
                }
            }

            // A failed check shows nothing to the user; a menu launch only makes sure
            // ObjUpdateView exists.
            if (e.Error != null)
            {
                if (this.IsLaunchFromMenu)
                {
                    if (ObjUpdateView == null)
                    {
                        ObjUpdateView = new UpdaterView(UnityContainer);
                    }
                }
            }
            else if (!string.IsNullOrEmpty(Convert.ToString(e.Result)))
            {
                DateTime UpdateDate;
                String[] Arr = Convert.ToString(e.Result).Split(Delimeter);
                String Version = Arr[0];
                bool IsUpdate = false;

                if (!IsOfflineUpdateForOthers)
                {
                    // The date is reformatted as "dd MMMM yyyy" in the current culture. The
                    // res_UpdateAvailable format string receives the version as argument 0 and
                    // this date as argument 1.
                    DateTime.TryParseExact(Arr[1], DateFormat_MMDDYYYY, CultureInfo.InvariantCulture, DateTimeStyles.None, out UpdateDate);
                    String Str_Date = UpdateDate.ToString(DateFormat_DDMMMMYYYY);
                    MessageBoxResult result = ObjUpdateView.Show_UpdaterMessage(IsLaunchFromMenu, String.Format(ResourceProvider.GetString("res_UpdateAvailable"), Arr[0], Str_Date), "res_ApplicationTitle", MessageIcon.NewIcon);

                    if (result.Equals(MessageBoxResult.Yes))
                    {
                        // For the DTM application type a second yes/no warning must also be
                        // accepted. result is reused, so answering No there cancels the update.
                        if (CurrentApplicationType.ISDTM)
                        {
                            result = VAMessageBox.Show_YesNo(ResourceProvider, "res_DCMlinkUpdateWarningForDTM", "res_ApplicationTitle", MessageIcon.QuestionIcon, true);
                        }
                        if (result.Equals(MessageBoxResult.Yes))
                            IsUpdate = true;
                    }
                }
                else
                    IsUpdate = true;

                if (IsUpdate)
                {
                    // Passes the server's application version and updater version, in that order.
                    this.StartPreparingForDownload(Version, System.Convert.ToString(ServerVersionDCMlinkUpdater)); ;
                }

            }
            else
            {
                if (this.IsLaunchFromMenu)
                {
                    VAMessageBox.Show(ResourceProvider, "res_NoUpdateAvailable", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }
            }

            // Handlers are detached and the worker disposed, so a later CheckForUpdate starts with
            // a fresh worker.
            if (_BgThreadCheckUpdate != null)
            {
                if (_BgThreadCheckUpdate.IsBusy)
                {
                    _BgThreadCheckUpdate.CancelAsync();
                }
                _BgThreadCheckUpdate.DoWork -= OnDoWork;
                _BgThreadCheckUpdate.RunWorkerCompleted -= OnWorkCompleted;
                _BgThreadCheckUpdate.Dispose();
                _BgThreadCheckUpdate = null;
            }
        }

        /// <summary>
        /// Returns false while the current time is before the stored RemindOn date, parsed as
        /// MM/dd/yyyy under the current culture. A missing, empty or unparsable date lets the check
        /// continue.
        /// </summary>
        private bool ShowUpdateMessage()
        {
            INetworkService NetworkService = UnityContainer.Resolve<INetworkService>();
            IPreferenceSettings Preference = NetworkService.PreferenceSettingModel;
            DPI.Data.Preference PreferenceObj = Preference.GetPreferenceSetting();
            DateTime Retry = new DateTime();
            if (PreferenceObj != null && PreferenceObj.UpdateSetting != null)
            {
                if (!string.IsNullOrEmpty(PreferenceObj.UpdateSetting.RemindOn))
                {
                    if (DateTime.TryParseExact(PreferenceObj.UpdateSetting.RemindOn, CheckDCMlinkUpdate.DateFormat_MMDDYYYY, CultureInfo.CurrentCulture, DateTimeStyles.None, out Retry))
                    {
                        if (DateTime.Compare(DateTime.Now, Retry) < 0)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        public void StartPreparingForDownload(string DCMlinkServerVersion, string DCMlinkUpdaterServerVersion)
        {
            // Both versions travel to the worker as one list: index 0 is the application version,
            // index 1 the updater version.
            List<string> args = new List<string> { DCMlinkServerVersion, DCMlinkUpdaterServerVersion};

            _BgThreadLaunchUpdate = new BackgroundWorker();
            _BgThreadLaunchUpdate.WorkerSupportsCancellation = true;
            _BgThreadLaunchUpdate.DoWork += PrepareForUpdate_DoWork;
            _BgThreadLaunchUpdate.RunWorkerCompleted += PrepareForUpdate_OnWorkCompleted;

            _PrgWindowLaunchUpdate = new VAProgressWindow(UnityContainer);
            _PrgWindowLaunchUpdate.Information = ResourceProvider.GetString("res_PreparingForDownload");
            _PrgWindowLaunchUpdate.AttachWorker(_BgThreadLaunchUpdate);
            // Unlike the check, this progress window is shown in every mode.
            _BgThreadLaunchUpdate.RunWorkerAsync(args);
            _PrgWindowLaunchUpdate.ShowProgress(ProgressType.Small);
        }

        private void PrepareForUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            List<string> Arguments;
            Arguments = ((List<string>)(e.Argument));
            string DCMlinkServerVersion = Arguments[0];
            // Stays 0.0.0 when no local updater exists, so any server updater version counts as
            // newer and is downloaded.
            Version localVersion = new Version(0, 0, 0);
            if (System.IO.File.Exists(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, CheckDCMlinkUpdate.DCMlinkUpdaterWithExtension)))
            {
                localVersion = AssemblyName.GetAssemblyName(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, CheckDCMlinkUpdate.DCMlinkUpdaterWithExtension)).Version;
            }

            Version serverVersion = new Version(Arguments[1]);
            // When the local updater is already current the download is skipped, but e.Result
            // still carries the version, so the existing updater is launched.
            if (serverVersion.CompareTo(localVersion) > 0)
            {
                Log.Info("Preparing to DCMlink to update.");

                // The remote path is the base URI, then a folder named after the application
                // version, then the executable name. The offline-self source uses the same layout
                // under the removable disk location.
                string Source = CheckDCMlinkUpdate.RemoteBaseUri + DCMlinkServerVersion + CheckDCMlinkUpdate.BACKSLASH + CheckDCMlinkUpdate.DCMlinkUpdaterWithExtension;

                if (this.IsOfflineUpdateForSelf)
                {
                    Source = RemoveableDiskLocation + CheckDCMlinkUpdate.BACKSLASH + DCMlinkServerVersion + CheckDCMlinkUpdate.BACKSLASH + CheckDCMlinkUpdate.DCMlinkUpdaterWithExtension;
                }

                string Destination = DCMlinkTempDirectoryPath + CheckDCMlinkUpdate.DCMlinkUpdaterWithExtension;
                if (Directory.Exists(DCMlinkTempDirectoryPath))
                {
                    // Directory.Delete fails on read-only files, so file attributes are reset
                    // recursively first; the folder is then recreated empty.
                    ClearAttributes(DCMlinkTempDirectoryPath);
                    Directory.Delete(DCMlinkTempDirectoryPath, true);
                    Directory.CreateDirectory(DCMlinkTempDirectoryPath);
                }
                else
                {
                    Directory.CreateDirectory(DCMlinkTempDirectoryPath);
                }

                using (WebClient webClient = new WebClient())
                {
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;//security update for TLS
                    ServicePointManager.DefaultConnectionLimit = 9999;
                    webClient.DownloadFile(Source, Destination);
                }
                // The downloaded copy overwrites the updater next to the running assembly, which
                // is the path PrepareForUpdate_OnWorkCompleted looks for.
                System.IO.File.Copy(Destination, Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + CheckDCMlinkUpdate.DCMlinkUpdaterWithExtension, true);
            }
            e.Result = DCMlinkServerVersion;
        }
        /// <summary>
        /// Depth-first, sets every file in the tree to Normal attributes. Folder attributes are
        /// left as they are, and a missing path does nothing.
        /// </summary>
        public static void ClearAttributes(string DirectoryPath)
        {
            if (System.IO.Directory.Exists(DirectoryPath))
            {
                foreach (string subDirectory in Directory.GetDirectories(DirectoryPath))
                {
                    ClearAttributes(subDirectory);
                }
                foreach (string Filterfile in Directory.GetFiles(DirectoryPath))
                {
                    File.SetAttributes(Filterfile, FileAttributes.Normal);
                }
            }
        }

        private void PrepareForUpdate_OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                VAMessageBox.Show(ResourceProvider, "res_DownloadStartFailure", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                // The logged text has RemoteBaseUri removed from the exception message.
                Log.Error("Failed to prepare DCMlink for update. Exception Message: " + e.Error.Message.Replace(RemoteBaseUri, string.Empty));

            }
            else
            {
                string UpdateSource = Convert.ToString(e.Result);
                if (!string.IsNullOrEmpty(UpdateSource))
                {
                    Process DCMlinkUpdater = new Process();
                    string DCMlinkUpdaterPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + CheckDCMlinkUpdate.BACKSLASH + CheckDCMlinkUpdate.DCMlinkUpdaterWithExtension;
                    Log.Info("DCMlinkUpdaterPath: " + DCMlinkUpdaterPath);
                    if (File.Exists(DCMlinkUpdaterPath))
                    {
                        // Falls back to en-US when the provider is absent or reports no UI
                        // culture.
                        string strCulture = "en-US";
                        if (ResourceProvider != null && !string.IsNullOrEmpty(ResourceProvider.GetCurrentUICulture()))
                            strCulture = ResourceProvider.GetCurrentUICulture();

                        DCMlinkUpdater.StartInfo.FileName = DCMlinkUpdaterPath;
                        // Branch order matters: offline-for-others wins over offline-for-self, and
                        // the offline variants are tested before the plain SnapshotTool and DTM
                        // cases. Each command line holds the application type name, the quoted
                        // install folder and the version. Offline modes then add the quoted
                        // removable disk location, and every line ends with the quoted culture.
                        if (IsOfflineUpdateForOthers)
                        {
                            DCMlinkUpdater.StartInfo.Arguments = ApplicationType.Measurement_Assistant_X.ToString() + " \"" + Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\" " + UpdateSource + " \"" + RemoveableDiskLocation + "\" \"" + strCulture + "\"";
                        }
                        else if (IsOfflineUpdateForSelf && !CurrentApplicationType.ISSNAPON && !CurrentApplicationType.ISDTM)
                        {
                            DCMlinkUpdater.StartInfo.Arguments = ApplicationType.Offline_Measurement_Assistant_X.ToString() + " \"" + Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\" " + UpdateSource + " \"" + RemoveableDiskLocation + "\" \"" + strCulture + "\"";
                        }
                        else if (IsOfflineUpdateForSelf && CurrentApplicationType.ISSNAPON)
                        {
                            DCMlinkUpdater.StartInfo.Arguments = ApplicationType.Offline_SnapshotTool.ToString() + " \"" + Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\" " + UpdateSource + " \"" + RemoveableDiskLocation + "\" \"" + strCulture + "\"";
                        }
                        else if (IsOfflineUpdateForSelf && CurrentApplicationType.ISDTM)
                        {
                            DCMlinkUpdater.StartInfo.Arguments = ApplicationType.Offline_DTM.ToString() + " \"" + Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\" " + UpdateSource + " \"" + RemoveableDiskLocation + "\" \"" + strCulture + "\"";
                        }
                        else if (CurrentApplicationType.ISSNAPON)
                        {
                            DCMlinkUpdater.StartInfo.Arguments = ApplicationType.SnapshotTool.ToString() + " \"" + Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\" " + UpdateSource + " \"" + strCulture + "\"";
                        }
                        else if (CurrentApplicationType.ISDTM)
                        {
                            DCMlinkUpdater.StartInfo.Arguments = ApplicationType.ValveDiagnostics.ToString() + " \"" + Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\" " + UpdateSource + " \"" + strCulture + "\"";
                        }
                        else
                        {
                            DCMlinkUpdater.StartInfo.Arguments = ApplicationType.Measurement_Assistant.ToString() + " \"" + Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\" " + UpdateSource + " \"" + strCulture + "\"";
                        }

                        try
                        {
                            // Process.Start throws Win32Exception when the launch is refused, for
                            // example when elevation is declined. That case is only logged.
                            DCMlinkUpdater.Start();
                        }
                        catch(Win32Exception ex)
                        {
                            Log.Error("Failed to Start DCMlink Updater as Admin rights was not provided. Exception Message: " + ex.Message.Replace(RemoteBaseUri, string.Empty));
                        }
                        
                    }
                    else
                    {
                        VAMessageBox.Show(ResourceProvider, "DCMlinkUpdater does not exists.", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    }
                }
            }
            // Runs on both the error and the success path, so the progress window is always
            // closed.
            if (_PrgWindowLaunchUpdate != null)
            {
                _PrgWindowLaunchUpdate.Close();
                _PrgWindowLaunchUpdate = null;
            }
            if (_BgThreadLaunchUpdate != null)
            {
                if (_BgThreadLaunchUpdate.IsBusy)
                {
                    _BgThreadLaunchUpdate.CancelAsync();
                }
                _BgThreadLaunchUpdate.DoWork -= PrepareForUpdate_DoWork;
                _BgThreadLaunchUpdate.RunWorkerCompleted -= PrepareForUpdate_OnWorkCompleted;
                _BgThreadLaunchUpdate.Dispose();
                _BgThreadLaunchUpdate = null;
            }
        }
        #endregion Public Methods
    }
}
