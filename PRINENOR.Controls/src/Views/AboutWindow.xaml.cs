using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Threading;
using System.Diagnostics;
using System.Security.Principal;
using SOLRELIO;
using SOLRELIO.UI;
using SOLRELIO.Localization;
using System.Windows.Controls;
using SOLRELIO.Util;
using Xceed.Wpf.Toolkit;
using System.Text;
using Microsoft.Win32;
using SOLRELIO.Core;
using VA.Database;
using System.Linq;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// About Window UI code
    /// </summary>
    public partial class AboutWindow : VAWindowControl
    {
        public const string INTERESTED_IN = "Interested In";

        /// <summary>
        /// AboutWindow Constructor
        /// </summary>
        public AboutWindow()
        {
            InitializeComponent();
            // This is set in the parameterless constructor, so the resource-provider overload,
            // which chains here through this(), gets the same tab behaviour.
            KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Continue);
        }

        /// <summary>
        /// About Window creation with resource provider loading
        /// </summary>
        /// <param name="resourceProvider">Resource provider</param>
        public AboutWindow(IResourceProvider resourceProvider) : this ()
        {
            // Any exception in this block is logged and shown in a message box, and construction
            // continues, so the window still opens with whatever fields were filled before the
            // failure.
            try
            {
                // This is assigned before anything else because every GetString call below,
                // including the one in the catch block, reads this property.
                ResourceProvider = resourceProvider;
                
                Title = ResourceProvider.GetString("res_AboutTitle");

                btnOK.Content = ResourceProvider.GetString("res_OK");
                // The product caption is picked by application type in a fixed order, so if both
                // flags were true the ISSNAPON text would win.
                if (SOLRELIO.Common.CurrentApplicationType.ISSNAPON)
                {
                    txtAppVersion.Text = ResourceProvider.GetString("res_AboutDCMlinkDortaTroVersion");//"DCMlink DortaTro";
                }
                else if (SOLRELIO.Common.CurrentApplicationType.ISDTM)
                {
                    txtAppVersion.Text = ResourceProvider.GetString("res_AboutDCMlinkDTMVersion");//"DCMlink DTM";
                }
                else
                {
                    txtAppVersion.Text = ResourceProvider.GetString("res_AboutDCMlinkSoloVersion");//"DCMlink";
                }
                txtVersion.Text = string.Format(" {0}", GetVersion());
                txtcopyright.Text = GetCopyRight();

                // The status text is the same resource whether or not a user is licensed; only the
                // four customer fields below depend on LicenseManager.CurrentUser.
                txtLicenseStatus.Text = ResourceProvider.GetString("res_BasicFree");

                if (LicenseManager.CurrentUser != null)
                {
                    txtCustomerName.Text =LicenseManager.CurrentUser.CustomerName;
                    txtCompanyName.Text = LicenseManager.CurrentUser.CustomerCompany;
                    txtSerialNumber.Text = LicenseManager.CurrentUser.CustomerSerialNo;
                    txtSiteName.Text = LicenseManager.CurrentUser.CustomerSite;
                }
                else//Free Version 
                {
                    // With no current user the fields are cleared to empty strings, so no text
                    // from the XAML defaults stays visible.
                    txtCustomerName.Text = string.Empty;
                    txtCompanyName.Text = string.Empty;
                    txtSerialNumber.Text = string.Empty;
                    txtSiteName.Text = string.Empty;
                }
              

            }
            catch (Exception ex)
            {
                StringBuilder errMsg = new StringBuilder();

                errMsg.Append(ResourceProvider.GetString("res_ErrorWhileLoadingAboutDialog") + "\n\n" + ResourceProvider.GetString("res_PleaseTryAgain"));
                // The logged location is built as "Assembly.Type.Method"; in a constructor
                // GetCurrentMethod names the method ".ctor".
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception caused during creating object of AboutWindow", ex);
                
                VAMessageBox.Show(ResourceProvider,errMsg.ToString(), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }
            // These labels are set after the try/catch, so they are filled both on success and
            // after a handled failure.
            txtBlkUnauthorizedDistributionProhibited.Text = ResourceProvider.GetString("res_UnauthorizedDistributionProhibited");
            txtBlkCustomer.Text =ResourceProvider.GetString("res_Customer");
            txtBlkCompanyName.Text = ResourceProvider.GetString("res_CompanyName");
            txtBlkSite.Text = ResourceProvider.GetString("res_Site");
            txtBlkSerialNumber.Text = ResourceProvider.GetString("res_SerialNumber");
            txtBlkLicenseStatus.Text = ResourceProvider.GetString("res_LicenseStatus");
            txtLicenseStatus.ToolTip = ResourceProvider.GetString("res_ViewUpgradeLicense");
        }

        /// <summary>
        /// Read a License Wizard setting from registry
        /// </summary>
        /// <param name="keyToSearch">Name of the registry value to read</param>
        /// <returns>Returns value of the given key in Setting subkey</returns>
        private string GetRegDetails(string keyToSearch)
        {
            // Returns an empty string when the key, the subkey or the value is missing, and also
            // after a logged exception, so callers cannot tell these cases apart.
            string strRegDetail = string.Empty;

            try
            {
                RegistryKey regKey;
                string requiredRegKey = string.Empty;
                string requiredSubKey = "SOFTWARE\\CYTATIX Controls\\DCMlink\\DCMlink License Wizard\\Setting";
                
                // The key path is opened under HKEY_CURRENT_USER first, then the Setting subkey is
                // opened relative to it. OpenSubKey returns null rather than throwing when a key
                // is absent.
                regKey = Registry.CurrentUser.OpenSubKey(requiredRegKey);
                if (regKey != null)
                {
                    regKey = regKey.OpenSubKey(requiredSubKey);
                    if (regKey != null)
                    {
                        // GetValue returns null for a missing value name, so it is checked before
                        // ToString is called.
                        if (regKey.GetValue(keyToSearch) != null)
                        {
                            strRegDetail = regKey.GetValue(keyToSearch).ToString();
                        }

                        regKey.Close();
                    }
                }
            }
            catch (Exception e)
            {
                SOLRELIO.Log.Error(Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name + "Exception message: " + e.Message);
            }

            return strRegDetail;
        }

        /// <summary>
        /// Retrieve DCMlink version number
        /// </summary>
        /// <returns>DCMlink EXE Version number. Eg: 2.5.0.071</returns>
        private string GetVersion()
        {
            try
            {               
                // GetAssemblyName reads the version from the file's metadata without loading the
                // assembly into the domain. A missing or non-.NET file throws, and the exception
                // is logged below.
                return Convert.ToString(AssemblyName.GetAssemblyName(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DCMlink.exe")).Version);
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception caused during reading DCMlink.exe version ", ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// Retrieve Copy right information for application
        /// </summary>
        /// <returns>Copyright String</returns>
        public string GetCopyRight()
        {
            Attribute[] attributes;

            // The false argument keeps the lookup to attributes declared on the assembly itself.
            attributes = Attribute.GetCustomAttributes(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute), false);
            return (((AssemblyCopyrightAttribute)(attributes[0])).Copyright);          
        }        


        /// <summary>
        /// Returns observable Collection of License users
        /// </summary>
        /// <returns>License users collection</returns>
        private SOLRELIO.Util.ObservableCollectionEx<LicensedUser> GetItems()
        {
            // A new collection is built on every call, and nothing is added before it is returned,
            // so the result always has zero items.
            var liclUsers = new SOLRELIO.Util.ObservableCollectionEx<LicensedUser>();

            return liclUsers;

        }

        /// <summary>
        /// To Close About Window
        /// </summary>
        /// <param name="sender">Object of OK button</param>
        /// <param name="e">On click of OK Button</param>
        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            base.Close();
        }

        /// <summary>
        /// Dispose the about window associated resources
        /// </summary>
        /// <param name="isDisposable">Make true dispose it</param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {                
                // Only the OK handler is detached, and only when disposing is true.
                btnOK.Click -= OnOKClick;
            }
        }

        /// <summary>
        /// To Upgrade License
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">To UPGRADE</param>
        private void btnUpgradeLicense_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The license wizard is started from the application's base directory with the
                // argument "1". A failure to start it is only logged, and the About window stays
                // open.
                Process.Start(AppDomain.CurrentDomain.BaseDirectory + "\\VALicenseWiz.exe" , "1");
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception caused during opening License wizard", ex);
            }
        }
    }
}
