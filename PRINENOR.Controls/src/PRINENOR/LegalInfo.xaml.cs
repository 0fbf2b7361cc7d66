/*
 * Shows a window with legal text loaded from an RTF file in the application's Repositories folder,
 * plus a localized title and an OK button that closes it. The resource-provider constructor first
 * calls the parameterless one, so InitializeComponent has created btn_OK and richTextBox1 before
 * they are filled. GetOwner picks the owning window by skipping helper and not-yet-loaded windows.
 * A failed load is logged and leaves the text box empty.
 */
using DPI.ACP;
using DPI.ACP;
using DPI.Application;
using DPI.Controls;
using DPI.Data;
using DPI.FF;
using DPI.Localization;
using DPI.XTERS;
using DPI.XTERS;
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PRINENOR
{
    /// <summary>
    /// Interaction logic for LegalInfo.xaml
    /// </summary>
    public partial class LegalInfo : WindowControl
    {
        #region Public Property
        private ImageSource _LicenseText;

        public ImageSource LicenseText
        {
            get { return _LicenseText; }
            set { _LicenseText = value; }
        }
        #endregion Public Property
        public LegalInfo()
        {
            InitializeComponent();
        }

        public LegalInfo(DPI.Localization.IResourceProvider resourceProvider)
            : this()
        {
            this.ResourceProvider = resourceProvider;
            //By defalut set as false
            this.ShowInTaskbar = false;
            // The owner is assigned before the window is shown and may be null when GetOwner finds
            // no candidate.
            this.Owner = GetOwner();
            this.Title = ResourceProvider.GetString("res_LegalInfoApplicationTitle");
            this.btn_OK.Content = ResourceProvider.GetString("res_OK");
            this.AddLegalInfo();
        }

        /// <summary>
        /// To show the user the Legal info
        /// </summary>
        private void AddLegalInfo()
        {
            FileStream fileStream = null;
            try
            {
                fileStream = new FileStream(DPI.Application.App.GetAbsoultePath("Repositories\\LegalInformation.rtf"), FileMode.Open, FileAccess.Read);
                // Loads the RTF content into the text box through its selection; an exception here
                // skips straight to logging.
                this.richTextBox1.Selection.Load(fileStream, DataFormats.Rtf);
            }
            catch (Exception exp)
            {
                DPI.Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception captured while showing Legal information", exp);
            }
            finally
            {// Close file stream in finally block to avoid file handle issue
                if (fileStream != null)
                {
                    fileStream.Flush();
                    fileStream.Close();
                    fileStream.Dispose();
                    fileStream = null;
                }
            }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Method to set the correct Owner of this window.
        /// </summary>
        private Window GetOwner()
        {
            Window owner = null;
            try
            {
                // With more than two open windows, walks from the last entry backwards and returns
                // the first loaded window that is not a progress, live-communication or
                // dock/undock window. This window is not loaded yet, so it is skipped as well. If
                // every window is skipped, null is returned. Otherwise the first application
                // window is used.
                if (Application.Current.Windows.Count > 2)
                {
                    for (int i = Application.Current.Windows.Count - 1; i >= 0; i--)
                    {
                        Window window = Application.Current.Windows[i];
                        if (window == null ||
                            window is PRINENOR.Controls.VAProgressWindow ||
                            window is PRINENOR.Controls.Views.LiveCommunicationProtocolView ||
                            !window.IsLoaded ||
                            window is PRINENOR.Controls.DockUndockWindow) continue;
                        return window;
                    }
                }
                else
                {
                    owner = Application.Current.Windows[0];
                }
            }
            catch (Exception exp)
            {
                // Any failure is logged, and the owner found so far, possibly null, is returned.
                DPI.Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception captured while setting window properties", exp);
            }

            return owner;
        }
    }
}
