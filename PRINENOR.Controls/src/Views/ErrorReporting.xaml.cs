/*
 * Collects a user's contact details, application version, recent log text and an error title and
 * description, then submits them through a hidden web form on a reporting site. The constructor
 * fills the labels and user fields, and the send button validates the input before starting a
 * background worker. The worker checks connectivity, asks the UI thread to navigate the embedded
 * browser, and then polls two flags. The browser's load handler fills and submits the form on the
 * first page and sets those flags when a later page loads. The completion handler reads the
 * worker's result and the stored connectivity state to choose the message shown.
 */
using mshtml;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using PRINENOR.Controls.Help;
using SOLRELIO;
using SOLRELIO.Localization;
using SOLRELIO.Util;
using PRINENOR.DCMlink.LicenseWizard.RegistryManager;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for ErrorReporting.xaml
    /// </summary>
    public partial class ErrorReporting : VAWindowControl
    {
        /// <summary>
        /// Written by the worker thread in CheckNetworkConnectivity and read afterwards on the UI
        /// thread to pick the failure message, so it must keep its value until the completion
        /// handler runs.
        /// </summary>
        private ConnectionEnum NetworkAvailability = ConnectionEnum.InternetConnected;

        private BackgroundWorker _bgWorker = null;

        /// <summary>
        /// Placeholder texts that the focus handlers and validation compare against; the
        /// constructor replaces both with localized strings, so comparisons use whatever was loaded
        /// there.
        /// </summary>
        string DefaultErrorDesc = "Enter Error Description here";
        string DefaultErrorTitle = "Enter Error title here";

        /// <summary>
        /// Set by webBrowser_LoadCompleted on the UI thread and polled by bgWorker_DoWork;
        /// UploadData resets both to false before each run so a result from an earlier run is not
        /// reused.
        /// </summary>
        private bool IsPageLoadedCompleted = false;
        private bool IsLoggingSuccessful = false;
        /// <summary>
        /// Outcome of the connectivity check; only VelledexSiteConnected leads the worker to try a
        /// submission.
        /// </summary>
        private enum ConnectionEnum
        {
            InternetConnected,
            VelledexSiteConnected,
            NoInternet,
            VelledexSiteNotConnected            
        }
        #region Constructors

        /// <summary>
        /// Continue tab navigation lets focus move out of the window's last control instead of
        /// stopping or wrapping, and the gray foreground marks the description as showing
        /// placeholder text.
        /// </summary>
        public ErrorReporting()
        {
            this.InitializeComponent();

            KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Continue);
            txtErrorDescription.Foreground = Brushes.Gray;
        }

        /// <summary>
        /// The title and description arguments, when not blank, are shown in black as real text;
        /// blank ones fall back to the localized placeholders assigned after the try block.
        /// </summary>
        public ErrorReporting(IResourceProvider resourceProvider, string strErrorTitle = "", string strErrorDescription = "")
            : this()
        {
            try
            {

                if (resourceProvider != null)
                {
                    this.ResourceProvider = resourceProvider;

                    this.Title = this.ResourceProvider.GetString("res_ErrorReporting");
                    btnSend.Content = this.ResourceProvider.GetString("res_Send");
                }

                if (!string.IsNullOrWhiteSpace(strErrorTitle))
                {
                    txtErrorTitle.Text = strErrorTitle;
                    txtErrorTitle.Foreground = Brushes.Black;
                }
                if (!string.IsNullOrWhiteSpace(strErrorDescription))
                {
                    txtErrorDescription.Text = strErrorDescription;
                    txtErrorDescription.Foreground = Brushes.Black;
                }
                // Runs inside the try, so a registry or log-reading failure that escapes
                // FillUserDetails is logged and shown as a message box instead of aborting
                // construction.
                FillUserDetails();
            }
            catch (Exception ex)
            {
                StringBuilder sbMessage = new StringBuilder();

                sbMessage.Append(this.ResourceProvider.GetString("res_ErrorWhileLoadingAboutDialog") + "\n\n" + this.ResourceProvider.GetString("res_PleaseTryAgain"));
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception caused during creating object of Error Reporting", ex);
                VAMessageBox.Show(this.ResourceProvider, sbMessage.ToString(), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }
            // These label and placeholder assignments sit outside the try, so they run even when
            // the block above failed part way.
            txtBlkCustomerName.Text = this.ResourceProvider.GetString("res_CustomerName");
            txtBlkCompanyName.Text = this.ResourceProvider.GetString("res_CompanyName");
            txtBlkEmailId.Text = this.ResourceProvider.GetString("res_EmailId");
            txtBlkDCMlinkRevision.Text = this.ResourceProvider.GetString("res_DCMlinkRevison");
            txtBlkRegistrationCode.Text = this.ResourceProvider.GetString("res_RegistrationCode");
            txtBlkErrorTitle.Text = this.ResourceProvider.GetString("res_ErrorTitle");
            txtBlkErrorDescription.Text = this.ResourceProvider.GetString("res_ErrorDescription");
            txtBlkErrorLog.Text = this.ResourceProvider.GetString("res_ErrorLog");
            DefaultErrorDesc = this.ResourceProvider.GetString("res_EnterErrorDescription");
            DefaultErrorTitle = this.ResourceProvider.GetString("res_EnterErrorTitle");
            // The placeholder is applied only when no caller text was given, so a supplied
            // description is never overwritten by the default.
            if (string.IsNullOrWhiteSpace(strErrorDescription))
            {
                txtErrorDescription.Text = DefaultErrorDesc;
            }
            if (string.IsNullOrWhiteSpace(strErrorTitle))
            {
                txtErrorTitle.Text = DefaultErrorTitle;
            }
            btnSend.Content = this.ResourceProvider.GetString("res_Send");
            btnHelp.Content = this.ResourceProvider.GetString("res_Help");
        }

        #endregion Constructors

        #region private methods

        /// <summary>
        /// Copies the stored registration values into the user fields, then shows the version and
        /// the tail of the application log; each registry key is copied only if present, so missing
        /// keys leave their fields unchanged.
        /// </summary>
        private void FillUserDetails()
        {
            RegistryDetails.Read();
            if (RegistryDetails.DicRegValues != null)
            {
                if (RegistryDetails.DicRegValues.ContainsKey("Contact Name"))
                {
                    txtContactName.Text = RegistryDetails.DicRegValues["Contact Name"];
                }
                if (RegistryDetails.DicRegValues.ContainsKey("Company"))
                {
                    txtCompanyName.Text = RegistryDetails.DicRegValues["Company"];
                }
                if (RegistryDetails.DicRegValues.ContainsKey("E-Mail ID"))
                {
                    txtEmail.Text = RegistryDetails.DicRegValues["E-Mail ID"];
                }
                if (RegistryDetails.DicRegValues.ContainsKey("Registration code"))
                {
                    txtRegistrationCode.Text = RegistryDetails.DicRegValues["Registration code"];
                }
                
            }

            // GetVersion returns an empty string on failure, which leaves just the single leading
            // space from the format string.
            txtVersion.Text = string.Format(" {0}", GetVersion());
            try
            {
                string fileContent  = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "\\\\Logs\\\\Application.log");

                // Keeps only the last 3000 characters: for a 5000-character log, Substring(2000)
                // keeps characters 2000 through 4999, the most recent entries.
                if (fileContent.Length > 3000)
                {
                    fileContent = fileContent.Substring(fileContent.Length - 3000);
                }
                txtErrorLog.AppendText(fileContent);
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }             
        }

        /// <summary>
        /// This  method will update the data in website.
        /// </summary>
        public void UploadData()
        {
            // A new worker is created for each send, so handlers from an earlier run are not
            // attached again to the same instance.
            _bgWorker = new BackgroundWorker();
            _bgWorker.WorkerSupportsCancellation = true;
            _bgWorker.DoWork += new DoWorkEventHandler(bgWorker_DoWork);
            _bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorker_RunWorkerCompleted);
            // Shows the progress overlay and disables the form so the fields cannot change while
            // the web page is being filled from them.
            Brd_ProgressStatus.Visibility = System.Windows.Visibility.Visible;           
            Brd_Container.IsEnabled = false;
            IsPageLoadedCompleted = false;
            IsLoggingSuccessful = false;
            _bgWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a worker thread and reports true only when the submission page was reached;
        /// every exception is caught here, so failures arrive as a false result rather than as
        /// e.Error.
        /// </summary>
        private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            bool Success = false;
            try
            {
                NetworkAvailability = CheckNetworkConnectivity();

                if (NetworkAvailability == ConnectionEnum.VelledexSiteConnected)
                {
                    // The browser control belongs to the UI thread, so navigation is sent there
                    // with Invoke; the page's LoadCompleted handler then runs on the UI thread and
                    // sets the flags polled below.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        webBrowser.Navigate("https://go.reporting.example/DCMlinkReportError");
                    }
                   ));
                    // Waits up to 9 sleeps of 10 seconds, 90 seconds in all, ending early once a
                    // page load marks completion; after a timeout IsLoggingSuccessful is still
                    // false, so the result is failure.
                    for (int i = 0; (!IsPageLoadedCompleted) && (i < 9); i++)
                    {
                        Thread.Sleep(10000);
                    }
                    if (IsLoggingSuccessful)
                    {
                        Success = true;
                    }
                    else
                    {
                        Success = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            e.Result = Success;
        }

        /// <summary>
        /// Runs on the UI thread after the worker finishes; it restores the form first so it is
        /// usable whichever message follows.
        /// </summary>
        private void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Brd_ProgressStatus.Visibility = System.Windows.Visibility.Collapsed;
            Brd_Container.IsEnabled = true;

            if (e.Error == null)
            {
                if (Convert.ToBoolean(e.Result))
                {
                    // Yes resets the title, confirmation box and description placeholder so
                    // another error can be reported; No closes the window.
                    if (VAMessageBox.Show_YesNo(this.ResourceProvider, "res_ReportErrorSuccessful", "res_ApplicationTitle", MessageIcon.QuestionIcon, true) == MessageBoxResult.Yes)
                    {                                         
                        txtErrorTitle.Clear();
                        Chk_Confirmation.IsChecked = false;
                        txtErrorTitle.Focus();
                        txtErrorDescription.Text = DefaultErrorDesc;
                        txtErrorDescription.Foreground = Brushes.Gray;                        
                        return;
                    }
                    else
                    {
                        this.Close();
                        return;
                    }
                }
                else
                {
                    // Any failure other than NoInternet, including a timeout, a failed submission
                    // or a site check that did not succeed, shows the domain message.
                    if (NetworkAvailability == ConnectionEnum.NoInternet)
                    {
                        VAMessageBox.Show(this.ResourceProvider, "res_ReportErrorUnsuccessful", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    }
                    else
                    {
                        VAMessageBox.Show(this.ResourceProvider, "res_VelledexDomainNotAdded", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    }
                }
            }
        }

        /// <summary>
        /// Check network connectivity
        /// </summary>
        private ConnectionEnum CheckNetworkConnectivity()
        {
            // Pings a fixed public host first; only after a successful ping does it request the
            // reporting site's page, so the result tells no network apart from an unreachable
            // site.
            Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Checking Network Connectivity.");

            ConnectionEnum network = ConnectionEnum.NoInternet;
            try
            {

                Ping pingSender = new Ping();
                string hostNameorAddress = "google.com";
                byte[] buffer = new byte[32];
                // Ping timeout in milliseconds, 30 seconds, with a 32-byte zero-filled payload.
                int timeout = 30000;
                PingOptions pingOptions = new PingOptions();
                PingReply reply = pingSender.Send(hostNameorAddress, timeout, buffer, pingOptions);

                if (reply.Status == IPStatus.Success)
                {
                    network = ConnectionEnum.InternetConnected;
                    // These ServicePointManager settings are process-wide, so they also apply to
                    // later web requests made by the application.
                    ServicePointManager.Expect100Continue = true;
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    // The status is set to InternetConnected before this request, so if
                    // GetResponse throws, as it does for many error statuses, the catch leaves
                    // that value and the method returns InternetConnected.
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://go.reporting.example/DCMlinkUserDetails");
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        network = ConnectionEnum.VelledexSiteConnected;
                    }
                    else
                    {
                        network = ConnectionEnum.VelledexSiteNotConnected;
                    }
                }
                else
                {
                    network = ConnectionEnum.NoInternet;
                }

            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception while checking Network Connectivity.", ex); 
            }
            return network;
        }

        /// <summary>
        /// Runs after every navigation of the embedded browser so script error dialogs from the
        /// loaded pages are suppressed.
        /// </summary>
        private void webBrowser_Navigated(object sender, NavigationEventArgs e)
        {
            HideScriptErrors(webBrowser, true);
        }

        /// <summary>
        /// Reaches the WPF WebBrowser's non-public COM browser field through reflection and sets
        /// its Silent property; if the field or its value is missing, it returns without change.
        /// </summary>
        public void HideScriptErrors(WebBrowser wb, bool Hide)
        {
            var fiComWebBrowser =
                typeof(WebBrowser).GetField("_axIWebBrowser2",
                BindingFlags.Instance | BindingFlags.NonPublic);
            if (fiComWebBrowser == null) return;
            var objComWebBrowser = fiComWebBrowser.GetValue(wb);
            if (objComWebBrowser == null) return;
            objComWebBrowser.GetType().InvokeMember("Silent",
            BindingFlags.SetProperty, null, objComWebBrowser, new object[] { Hide });
        }

        /// <summary>
        /// Drives the submission as a small state machine keyed on the current URL: the report page
        /// is filled and submitted, the confirmation page marks success, and any other page marks
        /// failure.
        /// </summary>
        private void webBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            try
            {
                dynamic activeX = webBrowser.Document;
                // Loading the report page does not set IsPageLoadedCompleted, so the worker keeps
                // waiting until the page reached after the submit click fires this handler again.
                if (activeX != null && webBrowser.Source.AbsoluteUri == "https://go.reporting.example/DCMlinkReportError")
                {
                    // Each form field is filled only if an element with that id exists; a missing
                    // element is skipped, but the log line after it is still written.
                    if (activeX.GetElementByID("name") != null)
                    {
                        activeX.GetElementByID("name").SetAttribute("value", txtContactName.Text);
                    }

                    Log.Info("Updated user name to Velledex server");
                    if (activeX.GetElementByID("emailAddress") != null)
                    {
                        activeX.GetElementByID("emailAddress").SetAttribute("value", this.txtEmail.Text);
                    }
                    Log.Info("Updated user email Address to Velledex server");

                    if (activeX.GetElementByID("company") != null)
                    {
                        activeX.GetElementByID("company").SetAttribute("value", txtCompanyName.Text);
                    }
                    Log.Info("Updated company name to Velledex server");

                    if (activeX.GetElementByID("regCode") != null)
                    {
                        activeX.GetElementByID("regCode").SetAttribute("value", txtRegistrationCode.Text);
                    }
                    Log.Info("Updated DCMlink Registration code to Velledex server");

                    if (activeX.GetElementByID("dcmlinkRev") != null)
                    {
                        activeX.GetElementByID("dcmlinkRev").SetAttribute("value", txtVersion.Text);
                    }
                    Log.Info("Updated DCMlink Revision to Velledex server");

                    if (activeX.GetElementByID("errorTitle") != null)
                    {
                        activeX.GetElementByID("errorTitle").SetAttribute("value", txtErrorTitle.Text);
                        
                    }
                    Log.Info("Updated Error title to Velledex server");

                    if (activeX.GetElementByID("errorDes") != null)
                    {
                        activeX.GetElementByID("errorDes").SetAttribute("value", txtErrorDescription.Text);
                    }
                    Log.Info("Updated error description to Velledex server");

                    if (activeX.GetElementByID("errorLog") != null)
                    {
                        // The error log box is a rich text box, so its plain text is read through
                        // a TextRange spanning the whole document.
                        string errorLog = new TextRange(txtErrorLog.Document.ContentStart, txtErrorLog.Document.ContentEnd).Text;
                        activeX.GetElementByID("errorLog").SetAttribute("value", errorLog);

                    }
                    Log.Info("Updated Error log to Velledex server");

                    if (activeX.GetElementByID("fe156944") != null)
                    {
                        activeX.GetElementByID("fe156944").SetAttribute("checked", "checked");
                    }
                    Log.Info("Accepted all data privacy terms and conditions");

                    if (activeX.GetElementByID("fe156942") != null)
                    {
                        ((HTMLInputElement)activeX.all.item("fe156942")).click();
                    }
                    Log.Info("Submitted all error details to Velledex server");
                }
                else if (webBrowser.Source.AbsoluteUri == "https://go.reporting.example/DCMlinkUserDetailsSubmitted")
                {
                    IsPageLoadedCompleted = true;
                    IsLoggingSuccessful = true;
                    Log.Info("Successfully uploaded all user details to Velledex server");
                }
                else
                {
                    IsPageLoadedCompleted = true;
                    IsLoggingSuccessful = false;
                    Log.Error("Failed to upload details to Velledex Server loaded");
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the worker's wait at once with a failed result instead of
                // letting it run to the 90-second limit.
                IsPageLoadedCompleted = true;
                IsLoggingSuccessful = false;
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception caused during Loading data to server ", ex);
            }
        }

        /// <summary>
        /// Reads the version from the executable file in the base directory without loading it; on
        /// any failure it logs the error and returns an empty string.
        /// </summary>
        private string GetVersion()
        {
            try
            {
                return System.Convert.ToString(AssemblyName.GetAssemblyName(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DCMlink.exe")).Version);
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception caused during reading DCMlink.exe version ", ex);
            }

            return string.Empty;
        }

        public string GetCopyRight()
        {
            return ((AssemblyCopyrightAttribute)Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
        }

        /// <summary>
        /// Returns a new, empty collection on every call.
        /// </summary>
        private ObservableCollectionEx<LicensedUser> GetItems()
        {
            ObservableCollectionEx<LicensedUser> items = new ObservableCollectionEx<LicensedUser>();

            return items;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, each showing its own message:
        /// required name, company and title, then placeholder text left in the title or
        /// description, then the email format.
        /// </summary>
        public bool IsUserEntryTextValid()
        {
            // Only plain emptiness is tested here; a title still showing its placeholder passes
            // this check and is caught by the next one.
            if ((!string.IsNullOrEmpty(txtContactName.Text) && !string.IsNullOrEmpty(txtCompanyName.Text) && !string.IsNullOrEmpty(txtErrorTitle.Text)))
            {
                
            }
            else
            {
                VAMessageBox.Show(this.ResourceProvider, "res_InvalidUserEntry", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                return false;
            }

            if (txtErrorTitle.Text.Equals(DefaultErrorTitle) || txtErrorDescription.Text.Equals(DefaultErrorDesc))
            {
                VAMessageBox.Show(this.ResourceProvider, "res_InvalidUserEntry", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                return false;
            }

            if (!IsValidEmail(txtEmail.Text))
            {
                VAMessageBox.Show(this.ResourceProvider, "res_InvalidEmail", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// check the email is in valid format
        /// </summary>
        public bool IsValidEmail(string email)
        {
            // Rewrites the part after the @ to its ASCII form with IdnMapping, so
            // internationalized domain names can match the ASCII-only pattern below.
            string DomainMapper(Match match)
            {
                var idn = new IdnMapping();
                string domainName = idn.GetAscii(match.Groups[2].Value);
                return match.Groups[1].Value + domainName;
            }

            if (string.IsNullOrWhiteSpace(email))
                return false;

            try
            {
                // IdnMapping throws on invalid domain labels, and that exception is turned into a
                // false result here.
                email = Regex.Replace(email, @"(@)(.+)$", DomainMapper, RegexOptions.None);
            }
            catch (Exception)
            {
                return false;
            }

            try
            {
                return Regex.IsMatch(email, @"^([^@\s]+)@((?:[-a-z0-9]+\.)+[a-z]{2,63})$",
                RegexOptions.IgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion private methods

        #region UI events

        /// <summary>
        /// Starts an upload only after validation passes; a failed check has already shown its
        /// message.
        /// </summary>
        private void btnSend_Click(object sender, RoutedEventArgs e)
        {
            if (IsUserEntryTextValid())
            {
                UploadData();
                return;
            }
        }      

        private void VAWindowControl_Loaded(object sender, RoutedEventArgs e)
        {
            txtErrorTitle.Focus();
        }

        /// <summary>
        /// Hands the link's URI to the shell, which opens it with the system's default handler.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.ToString());
        }

        /// <summary>
        /// Restores the gray placeholder when the user leaves the description blank or whitespace.
        /// </summary>
        private void txtErrorDescription_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtErrorDescription.Text))
            {
                txtErrorDescription.Text = DefaultErrorDesc;
                txtErrorDescription.Foreground = Brushes.Gray;
            }
        }

        /// <summary>
        /// Clears the placeholder on focus so the user types into an empty box; real text that
        /// differs from the placeholder is kept.
        /// </summary>
        private void txtErrorDescription_GotFocus(object sender, RoutedEventArgs e)
        {
            if (txtErrorDescription.Text.Equals(DefaultErrorDesc))
            {
                txtErrorDescription.Text = string.Empty;
                txtErrorDescription.Foreground = Brushes.Black;
            }
        }

        private void txtErrorTitle_GotFocus(object sender, RoutedEventArgs e)
        {
            if (txtErrorTitle.Text.Equals(DefaultErrorTitle))
            {
                txtErrorTitle.Text = string.Empty;
                txtErrorTitle.Foreground = Brushes.Black;
            }
        }

        private void txtErrorTitle_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtErrorTitle.Text))
            {
                txtErrorTitle.Text = DefaultErrorTitle;
                txtErrorTitle.Foreground = Brushes.Gray;
            }
        }

        /// <summary>
        /// Escape and Alt+F4, which WPF reports as Key.System with SystemKey F4, are marked as
        /// handled here.
        /// </summary>
        public override void WindowKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape || (e.Key == Key.System && e.SystemKey == Key.F4))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Opens the help topic registered under this key.
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            HelpProvider.ShowHelp("ReportAnErrorHelp");
        }

        #endregion UI events
    }
}
