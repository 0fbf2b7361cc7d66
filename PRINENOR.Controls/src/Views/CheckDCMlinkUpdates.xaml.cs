/*
 * Defines a window that fetches a remote XML list of builds, compares each build number with the
 * running version, and lists the features of every newer build. The constructor sets labels, then
 * starts a BackgroundWorker behind a modal progress window. The worker fills AllVersionsList, and
 * its completion handler either reports a connection failure or runs HandleVisibility, which calls
 * CheckUpdates to fill the feature text and choose between the two layouts. The Update button
 * launches an updater executable from the assembly folder. Dispose unhooks the worker and closes
 * the progress window, and may run more than once.
 */
namespace PRINENOR.Controls.Views
{
#region Using Directives

using System;
using System.ComponentModel;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using System.Reflection;
using System.Diagnostics;
using DPI;
using DPI.Core;
using DPI.UI;
using DPI.Localization;
using DPI.Controls;
using MessageIcon = PRINENOR.Controls.MessageIcon;
using Microsoft.Practices.Composite.Events;
#endregion Using Directives

    /// <summary>
    /// One build entry parsed from the version XML: its build number string and its feature lines.
    /// </summary>
    public class DCMlinkVersionInfo : DPIBase
    {
        private string _FileVersion = string.Empty;
        /// <summary>
        /// Holds the BuildVersion text as read; CheckUpdates parses it with System.Version, so it
        /// must have two to four numeric parts.
        /// </summary>
        public string FileVersion
        {
            get { return _FileVersion; }
            set
            {
                _FileVersion = value;
                OnPropertyChanged("FileVersion");
            }
        }
        private long _Version;
        public long Version
        {
            get { return _Version; }
            set
            {
                _Version = value;
                OnPropertyChanged("Version");
            }
        }
        private List<DCMlinkVersionFeature> _DCMlinkFeaturesList;       
        /// <summary>
        /// Set once by GetVersionList. Unlike the other properties, it raises no change
        /// notification.
        /// </summary>
        public List<DCMlinkVersionFeature> DCMlinkFeaturesList
        {
            get { return _DCMlinkFeaturesList; }
            set { _DCMlinkFeaturesList = value; }
        }


    }

    /// <summary>
    /// One Feature element's text; CheckUpdates also reuses this type to hold each formatted line
    /// it displays.
    /// </summary>
    public class DCMlinkVersionFeature : DPIBase
    {
        private string _DCMlinkFeature = string.Empty;
        public string DCMlinkFeature
        {
            get { return _DCMlinkFeature; }
            set
            {
                _DCMlinkFeature = value;
                OnPropertyChanged("DCMlinkFeature");
            }
        }       
    }

    /// <summary>
    /// Window that checks for available DCMlink updates.
    /// </summary>
    public partial class CheckDCMlinkUpdates : WindowControl
    {
        #region UI Member Variables
        //Holds the current application version
        string CurrentVersion = string.Empty;
        /// <summary>
        /// Written by OnDoWork on the worker thread; the UI thread reads it only after the worker
        /// completes. Set to null by Dispose.
        /// </summary>
        List<DCMlinkVersionInfo> AllVersionsList;
        /// <summary>
        /// Collects one formatted line per newer build during CheckUpdates; entries are only
        /// appended, never removed, until Dispose.
        /// </summary>
        List<DCMlinkVersionFeature> ApplicableFeaturesList;
        /// <summary>
        /// Stays null when no newer build is found; CheckUpdates treats null as the empty string
        /// and then skips the summary text.
        /// </summary>
        Version LatestVersion;
        private long TotalFileSizeToDownloadInBytes;
        private VAProgressWindow _ProgressWindow;
        private BackgroundWorker _WorkerThread;
        private bool _isXMLValid = true;
        #endregion UI Member Variables
        #region Constructor

        /// <summary>
        /// Default Constructor
        /// </summary>
        public CheckDCMlinkUpdates()
        {
            InitializeComponent();
            // Continue mode lets Tab move out of the window's last control to the next focus scope
            // instead of stopping there.
            KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Continue);
        }

        /// <summary>
        /// Constructor of CheckDCMlinkUpdates
        /// </summary>
        /// <param name="unityContainer">DPIContainer container object</param>            
        public CheckDCMlinkUpdates(IDPIContainer unityContainer, IEventAggregator eventAggregator,IResourceProvider resourceProvider)
            : this()
        {
            try
            {
                // Store the UI Container and Page Container
                UnityContainer = unityContainer;
                // Both lists are created before the worker starts, so if the download fails
                // AllVersionsList remains this empty list.
                AllVersionsList = new List<DCMlinkVersionInfo>();
                ApplicableFeaturesList = new List<DCMlinkVersionFeature>();
                ResourceProvider = resourceProvider;
                // Turn off taskbar icon
                ShowInTaskbar = false;

                // Make sure this window is owned by the Main App Window
                this.Owner = GetOwner();

                // Setting the Titlebar text
                this.Title = ResourceProvider.GetString("res_CheckDCMlinkUpdates");

                //Applying Resource Strings to labels
                ApplyLabels();

                // Show the current version
                txtVersion.Text = " " + GetVersion();

                // Read Version XML File
                ReadVersionXmlFile();
            }
            catch (Exception e)
            {

                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception caused while creating object of CheckDCMlinkUpdatesWindow", e);

                VAMessageBox.Show(this.ResourceProvider, "res_ErrorWhileLoadingDCMlinkUpdate", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);

                // Any failure during setup shows the error message and closes and disposes the
                // window, yet the object is still returned to the caller.
                this.Close();
                this.Dispose(true);
                return;
            }
        }
        #endregion Constructor

        #region Private Functions

        /// <summary>
        /// This method gets called to Apply resource strings to all text blocks in the window
        /// </summary>
        private void ApplyLabels()
        {
            // Labels stay at their XAML values when no resource provider was passed.
            if (ResourceProvider != null)
            {
                lblCurrentVersion.Text = ResourceProvider.GetString("res_CurrentVersion");
                lblFeatures.Text = ResourceProvider.GetString("res_FeaturesAreAvailable");
                lblAlreadyInstalled.Text = ResourceProvider.GetString("res_UpdatesAlreadyInstalled");
                btnClose.Content = ResourceProvider.GetString("res_Close");
                btnHelp.Content = ResourceProvider.GetString("res_Help");
                btnUpdate.Content = ResourceProvider.GetString("res_Update");   
                lblAlertNote.Text = ResourceProvider.GetString("res_UpdateAlertNote");
            }
        }

        /// <summary>
        /// This function will set the owner of the current window. It will pick the
        /// first visible window which is not of type 'ProgressBarWindow'
        /// </summary>
        /// <returns></returns>
        private Window GetOwner()
        {
            Window owner = null;

            try
            {
                // With more than two windows open, it scans from the most recently opened one
                // backward. It returns the first window that is loaded and not a progress,
                // live-communication or dock window; if none qualifies, null is returned.
                if (Application.Current.Windows.Count > 2)
                {
                    for (int i = Application.Current.Windows.Count - 1; i >= 0; i--)
                    {
                        Window window = Application.Current.Windows[i];

                        // Exclude the progress bar from being the owner. 
                        // exclude the client from being the owner and make the main form
                        // the owner.
                        if ((window != null) &&
                            (!(window is VAProgressWindow))&&
                             (!(window is LiveCommunicationProtocolView)) &&
                            (window.IsLoaded) &&
                            (!(window is DockUndockWindow )))
                            return window;
                    }
                }
                else
                {
                    // With one or two windows open, the first window in the application's
                    // collection becomes the owner. An empty collection throws, which the catch
                    // below logs before returning null.
                    owner = Application.Current.Windows[0];
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                        Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        "Exception captured while setting window properties", ex);
            }

            return owner;
        }

        private string GetVersion()
        {
            try
            {
                // CheckUpdates parses this string with System.Version, so it must stay in a form
                // Version accepts, such as four dotted numbers.
                CurrentVersion = "1.0.0.0";
           
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                                Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                "Exception occurred while getting assembly version.", ex);
            }

            return CurrentVersion;
        }

        /// <summary>
        /// This method is used to HandleVisibility of panels in the window
        /// </summary>
        private void HandleVisibility()
        {
            try
            {
                // CheckUpdates fills the feature text as a side effect, so it must run before the
                // features grid is shown. The two branches are exact opposites: the features
                // layout or the no-updates message is visible, never both.
                if (CheckUpdates())
                {
                    grdFeatures.Visibility = Visibility.Visible;
                    pnlNoUpdatesMessage.Visibility = Visibility.Collapsed;
                    bdrNoUpdatesMessage.Visibility = Visibility.Collapsed;
                    btnUpdate.Visibility = Visibility.Visible;
                    lblAlertNote.Visibility = Visibility.Visible;
                    imgAlertIcon.Visibility = Visibility.Visible;
                }
                else
                {
                    grdFeatures.Visibility = Visibility.Collapsed;
                    pnlNoUpdatesMessage.Visibility = Visibility.Visible;
                    bdrNoUpdatesMessage.Visibility = Visibility.Visible;
                    btnUpdate.Visibility = Visibility.Collapsed;
                    lblAlertNote.Visibility = Visibility.Collapsed;
                    imgAlertIcon.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                                Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                "Exception caused while creating object of CheckDCMlinkUpdatesWindow", ex);

                VAMessageBox.Show(this.ResourceProvider, "res_ErrorWhileLoadingDCMlinkUpdate", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);

                this.Close();
                this.Dispose(true);
                return;
            }
        }

        /// <summary>
        /// Compares the current version with the available versions and lists the new features.
        /// </summary>
        private bool CheckUpdates()
        {
            bool hasUpdates = false;
            try
            {
                // An empty current version leaves hasUpdates false, so the no-updates layout is
                // shown.
                if (!string.IsNullOrEmpty(CurrentVersion))
                {
                    Version clientVersion = new Version(CurrentVersion);

                    if (AllVersionsList != null && AllVersionsList.Count > 0)
                    {
                        // Walks the builds in file order. A build counts only if it is strictly
                        // newer than the current version, so an equal build number is not an
                        // update.
                        for (int i = 0; i < AllVersionsList.Count; i++)
                        {
                            Version compareVersion = new Version(AllVersionsList[i].FileVersion);

                            if (clientVersion.CompareTo(compareVersion) < 0 )
                            {
                                hasUpdates = true;

                                ApplicableFeaturesList.Add(new DCMlinkVersionFeature() { DCMlinkFeature = ResourceProvider.GetString("res_Version") + " " + AllVersionsList[i].FileVersion + " : " + AllVersionsList[i].DCMlinkFeaturesList[0].DCMlinkFeature + "\r\n"});

                                // LatestVersion is replaced when this is the first entry, or when
                                // this build is newer than the entry just before it in the list.
                                // Example with current 1.0 and list 1.1, 1.3, 1.2: i=0 sets 1.1,
                                // i=1 sets 1.3, and i=2 keeps 1.3 because 1.2 is not newer than
                                // 1.3.
                                if (i - 1 >=0 )
                                {
                                    Version previousVersion = new Version(AllVersionsList[i - 1].FileVersion);
                                    if (compareVersion.CompareTo(previousVersion) > 0)
                                    {
                                        LatestVersion = compareVersion;
                                    }
                                }
                                else
                                {
                                     LatestVersion = compareVersion;
                                }
                            }

                           
                        }

                        if (ApplicableFeaturesList != null && ApplicableFeaturesList.Count > 0)
                        {
                            // Convert.ToString returns an empty string for a null object, so this
                            // check skips the summary when LatestVersion was never set.
                            if (!string.IsNullOrEmpty(Convert.ToString(LatestVersion)))
                            {
                                txtNewVersionInfo.Text = ResourceProvider.GetString("res_DCMlinkUpdatesInfo1") + " " + Convert.ToString(LatestVersion) + " " + ResourceProvider.GetString("res_DCMlinkUpdatesInfo2");
                            }
                            // The lines are joined first and then appended in one call, so the
                            // text box receives a single update.
                            StringBuilder sb = new StringBuilder();
                            for (int i = 0; i < ApplicableFeaturesList.Count; i++)
                            {
                                sb.Append(ApplicableFeaturesList[i].DCMlinkFeature);
                            }
                            
                            txtFeatures.AppendText(sb.ToString());
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                               Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                               "Exception caused while creating object of CheckDCMlinkUpdatesWindow", ex);

                VAMessageBox.Show(this.ResourceProvider, "res_ErrorWhileLoadingDCMlinkUpdate", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);

                // A parse failure or missing feature closes the window, but the method still
                // returns whatever hasUpdates held so far. HandleVisibility may then adjust the
                // visibility of controls on a window that is already closed.
                this.Close();
                this.Dispose(true);
                return hasUpdates;
            }
            return hasUpdates;
        }

        /// <summary>
        /// Starts reading the version XML file in the background while showing a progress window.
        /// </summary>
        private void ReadVersionXmlFile()
        {
            try
            {
                // Handlers are attached before RunWorkerAsync. The worker is started from the UI
                // thread, so its ProgressChanged and RunWorkerCompleted events are raised back on
                // that thread.
                _WorkerThread = new BackgroundWorker();
                _WorkerThread.WorkerReportsProgress = true;
                _WorkerThread.WorkerSupportsCancellation = true;
                _WorkerThread.DoWork += new DoWorkEventHandler(OnDoWork);
                _WorkerThread.ProgressChanged += new ProgressChangedEventHandler(OnWorkProgress);
                _WorkerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnWorkCompleted);

                _ProgressWindow = new VAProgressWindow(UnityContainer);

                _ProgressWindow.Information = ResourceProvider.GetString("res_GettingUpdatesInfo");

                // The worker must be attached before RunWorkerAsync and ShowDialog so the progress
                // window is tied to it for the whole run.
                _ProgressWindow.AttachWorker(_WorkerThread);

                _ProgressWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                // The worker starts before the modal dialog opens. Its completion event is
                // dispatched inside the dialog's message loop, where OnWorkCompleted calls
                // CloseWindow and so ends ShowDialog.
                _WorkerThread.RunWorkerAsync();

                _ProgressWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                                Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                "Exception caused while creating object of CheckDCMlinkUpdatesWindow", ex);

                VAMessageBox.Show(this.ResourceProvider, "res_ErrorWhileLoadingDCMlinkUpdate", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);

                this.Close();
                this.Dispose(true);
                return;
            }
        }

        //Method to get Version xml from the remote server
        private List<DCMlinkVersionInfo> GetVersionList()
        {
                // Runs on the worker thread and downloads synchronously, so only the background
                // work waits on the network.
                XDocument root;

                root = XDocument.Load("http://updates.example/Web/DCMlink_Version.xml");

                // Descendants matches Version elements at any depth. Each one needs a BuildVersion
                // child and a Features child; if either is missing, a NullReferenceException is
                // thrown, which OnDoWork turns into a false result. Feature order in the file is
                // kept.
                return root.Descendants("Version").Select(versions => new DCMlinkVersionInfo()
                {
                    FileVersion = versions.Element("BuildVersion").Value,
                    DCMlinkFeaturesList = versions.Element("Features").Elements("Feature").Select(r => new DCMlinkVersionFeature
                    {
                        DCMlinkFeature = r.Value
                    }).ToList()
                }).ToList();
        }

        #endregion Private Functions

        #region Events

        /// <summary>
        /// This event call belongs to the 'Close' button click
        /// event of the Dialog. The function simply closes 
        /// the current Dialog and disposes it.
        /// </summary>
        private void OnCloseButton_Click(object sender, RoutedEventArgs e)
        {
           //Close Current Window
            this.Close();
            //Dispose Memory
            this.Dispose(true);
        }

        /// <summary>
        /// Starts the updater from the same folder as this assembly and does not wait for it to
        /// exit. This window stays open.
        /// </summary>
        private void OnUpdateButton_Click(object sender, RoutedEventArgs e)
        {
            Process mycal = new Process();
            mycal.StartInfo.FileName = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\DCMLinkUpdater.exe";
            // The first argument is one of two mode tokens chosen by the application-type flag.
            // The second is the assembly folder in quotes, so a path like C:\App Dir arrives as
            // one argument.
            if (DPI.Common.CurrentApplicationType.ISSNAPON)
            {
                mycal.StartInfo.Arguments = "SNAPON" + " " + "\"" + System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\"";
            }
            else
            {
                mycal.StartInfo.Arguments = "SOLO" + " " + "\"" + System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\"";
            }
            mycal.Start();
        }

        /// <summary>
        /// Copies a stream to its end through a 16 KB buffer. It stops when Read returns 0, so a
        /// stream that never ends never returns. The result is a fresh array sized to the bytes
        /// read.
        /// </summary>
        public static byte[] ReadFully(Stream input)
        {
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Reads the version XML file on the background worker.
        /// </summary>
        private void OnDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The result starts as true and becomes false only if the download or parse
                // throws. A partial list is never assigned because the assignment happens after
                // GetVersionList returns.
                e.Result = true;
                //Code to reading xml file
                AllVersionsList = GetVersionList();
            }
            catch (Exception ex)
            {
                e.Result = false;
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, 
                                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, 
                                    "Exception raised while reading version XML File : OnDoWork() Method.", ex);
            }
        }

        /// <summary>
        /// Shows the progress in the progress window.
        /// </summary>
        private void OnWorkProgress(object sender, ProgressChangedEventArgs e)
        {
            // Shows the progress window's small indicator whenever the worker reports progress.
            _ProgressWindow.ShowProgress(ProgressType.Small);
        }

        /// <summary>
        /// Called when reading the version XML file has completed. Shows a message if the
        /// server could not be reached, otherwise updates the window, and closes the progress window.
        /// </summary>
        private void OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {

                // False means the server could not be reached or the XML could not be parsed. The
                // window is closed without showing either layout.
                if ((e.Result != null) && (!(bool)e.Result))
                {
                    VAMessageBox.Show_OkHelp(this.ResourceProvider, "res_UnableToConnectRemoteServer", "res_CheckUpdates", MessageIcon.InformationIcon, true);
                        
                    this.Close();
                    this.Dispose(true);
                }
                else
                {
                    this.HandleVisibility();
                }

                // The progress window is closed on both paths. Closing it ends the ShowDialog call
                // in ReadVersionXmlFile.
                if (_ProgressWindow != null)
                {
                    _ProgressWindow.CloseWindow();
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                                   Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                   "Exception raised after reading version XML file : OnWorkCompleted() Method.", ex);
            }
        }


        #endregion Event Handlers

        #region Other Functions

        /// <summary>
        /// Disposes before closing. Dispose checks each member for null, so the Close and Dispose
        /// pair here and in the button handlers can run more than once safely.
        /// </summary>
        public override void WindowClosed(object sender, EventArgs e)
        {
            //Dispose memory
            this.Dispose(true);
            // Close this screen
            this.Close();
        }

        #endregion Other Functions

        #region IDisposable

        /// <summary>
        /// Implements dispose pattern. Must be overridden in derived classes. Derived classes
        /// do not need to implement dispose pattern as the base class already implements it.
        /// </summary>
        /// <param name="isDisposable">True to release both managed and unmanaged resources; False to releases only unmanaged resources.</param>
        protected override void Dispose(bool isDisposable)
        {
            // Lists are cleared and then set to null, so later calls see null and skip them;
            // CheckUpdates would also find them null and skip its work.
            if (isDisposable)
            {
                if (AllVersionsList != null)
                {
                    AllVersionsList.Clear();
                    AllVersionsList = null;
                }
                
                if (ApplicableFeaturesList != null)
                {
                    ApplicableFeaturesList.Clear();
                    ApplicableFeaturesList = null;
                }
                
                // CancelAsync only requests cancellation. The handlers are then removed; removal
                // with new delegates works because delegates with the same target and method
                // compare equal, so a late completion no longer reaches this window.
                if (_WorkerThread != null)
                {
                    if (_WorkerThread.IsBusy)
                    {
                        _WorkerThread.CancelAsync();
                    }

                    _WorkerThread.DoWork -= new DoWorkEventHandler(OnDoWork);
                    _WorkerThread.ProgressChanged -= new ProgressChangedEventHandler(OnWorkProgress);
                    _WorkerThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnWorkCompleted);

                    _WorkerThread.Dispose();
                    _WorkerThread = null;
                }
                
                // Closes and releases the progress window in case the window is disposed while the
                // check is still running.
                if (_ProgressWindow != null)
                {
                    _ProgressWindow.CloseWindow();
                    _ProgressWindow.Dispose();
                    _ProgressWindow = null;
                }

               //Clear all the resources
                this.Resources.Clear();
            }
            //Call the base class implementation which would release the resources used by the PageControl
            base.Dispose(isDisposable);
        }
        #endregion IDisposable
    }
}
