/*
 * Hosts the print configuration view model in a modal window. The constructor builds the view
 * model as its DataContext, links the model's Close event to closing the window, applies localized
 * labels and then blocks in ShowDialog until the user finishes. When the window closes without a
 * successful Save, the model's PrintConfigData is set to null, so after the dialog returns only a
 * saved dialog still holds the configuration. Dispose removes the event link and disposes the
 * model.
 */
using SOLRELIO.Application;
using SOLRELIO.Localization;
using SOLRELIO.UI;
using Microsoft.Practices.Composite.Events;
using System.ComponentModel;

namespace PRINENOR.Controls.Reports
{
    /// <summary>
    /// Interaction logic for PrintConfigurationDialog.xaml
    /// </summary>
    public partial class PrintConfigurationDialog
    {
        #region Public Properties

        public PrintConfigDialogViewModel ViewModel
        {
            // DataContext doubles as the view model store, so the getter returns null when nothing
            // or another kind of object is set.
            get { return DataContext as PrintConfigDialogViewModel; }
            set { DataContext = value; }
        }

        #endregion Public Params

        #region Constructor and Destructor

        public PrintConfigurationDialog(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider,
            PrintConfigData printConfigData, bool isBatchReport = false)
        {
            InitializeComponent();
            // isBatchReport defaults to false here, so without an argument the generated name uses
            // the tag-prefix form rather than BATCH_.
            ViewModel = new PrintConfigDialogViewModel(unityContainer, eventAggregator, resourceProvider, printConfigData, isBatchReport);
            if (ViewModel == null)
            {
                return;
            }
            ViewModel.Close += new BaseViewModel.OnClosedDelegate(OnClose);
            ApplyLabels();
            // ShowDialog runs inside the constructor, so construction does not return until the
            // window has closed.
            ShowDialog();
        }

        private void ApplyLabels()
        {
            // Without a resource provider the labels keep their markup defaults.
            if (ViewModel.ResourceProvider == null)
            {
                return;
            }
            Title = ViewModel.ResourceProvider.GetString("res_ReportOptions");
            // Labels get a trailing " : " separator, so a res_FileName string of File Name shows
            // as "File Name : ".
            chkPrintTo.Content = string.Format("{0} : ", ViewModel.ResourceProvider.GetString("res_PrintTo"));
            chkSaveAs.Content = string.Format("{0} : ", ViewModel.ResourceProvider.GetString("res_SaveAs"));
            txtFileName.Text = string.Format("{0} : ", ViewModel.ResourceProvider.GetString("res_FileName"));
            txtFileType.Text = string.Format("{0} : ", ViewModel.ResourceProvider.GetString("res_FileType"));
            txtDestination.Text = string.Format("{0} : ", ViewModel.ResourceProvider.GetString("res_DestinationFolder"));
            btnBrowse.Content = string.Format("{0} ", ViewModel.ResourceProvider.GetString("res_Browse"));
            btnOK.Content = ViewModel.ResourceProvider.GetString("res_OK");
            btnCancel.Content = ViewModel.ResourceProvider.GetString("res_Cancel");
            btnHelp.Content = ViewModel.ResourceProvider.GetString("res_Help");
        }

        private void OnClose()
        {
            // Closes the window when the view model raises Close, which happens after a successful
            // Save or on Cancel.
            Close();
        }

        #endregion Constructor and Destructor

        #region Override Events

        public override void WindowClosing(object sender, CancelEventArgs e)
        {
            // Unless IsDataSaved is set, PrintConfigData is set to null, which also covers closing
            // by the window frame; the setter skips its ReportPath lookup for null.
            if (ViewModel != null && !ViewModel.IsDataSaved)
            {
                ViewModel.PrintConfigData = null;
            }
        }

        #endregion Override Events

        #region IDisposable implementation

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (ViewModel != null)
                {
                    // A new delegate built from the same target and method compares equal, so this
                    // removes the handler added in the constructor.
                    ViewModel.Close -= new BaseViewModel.OnClosedDelegate(OnClose);
                    ViewModel.Dispose();
                    ViewModel = null;
                }
                Resources.Clear();
            }
            base.Dispose(isDisposable);
        }

        #endregion IDisposable implementation
    }
}
