/*
 * Backs a report output dialog by gathering a file name, destination folder, file type and
 * printer, and writing them into a shared PrintConfigData object. The constructor assigns that
 * object through its property, which replaces its FilePath with the stored ReportPath setting.
 * LoadInitialData then fills the file-type and printer lists and seeds the fields from the object
 * or from generated defaults. FileName and FilePath write through to the object on every change,
 * so Cancel puts back the file name kept in PreviousFileName. Save checks Word for the Word file
 * type, validates input, creates the folder, stores ReportPath, copies printer and type across,
 * sets IsDataSaved and raises Close.
 */
using SOLRELIO.Application;
using SOLRELIO.DTM.ViewModels;
using SOLRELIO.Localization;
using SOLRELIO.UI;
using Microsoft.Office.Interop.Word;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.ObjectModel;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using SOLRELIO.ViewModels;
namespace PRINENOR.Controls.Reports
{
    public class PrintConfigDialogViewModel : BaseViewModel
    {
        #region Private Variables

        private string _SelectedPrinter = string.Empty;
        private string _FilePath = string.Empty;
        private string _FileName = string.Empty;
        private string _SelectedFileType = string.Empty;
        /// <summary>
        /// File name captured at load time; Cancel writes it back into the shared data because
        /// FileName edits go straight through.
        /// </summary>
        private string _PreviousFileName = string.Empty;


        private ObservableCollection<string> _FileTypes;
        private ObservableCollection<string> _Printers;
        /// <summary>
        /// Shared with the code that built the dialog; several setters write into it directly, so
        /// it must be non-null before FilePath, FileName, IsPrintTo or IsSaveAs are set.
        /// </summary>
        private PrintConfigData _PrintConfigData;

        #endregion Private Variables

        #region Public Proeprties

        public ObservableCollection<string> FileTypes
        {
            get { return _FileTypes; }
            set
            {
                _FileTypes = value;
                OnPropertyChanged("FileType");
            }
        }

        public ObservableCollection<string> Printers
        {
            get { return _Printers; }
            set
            {
                _Printers = value;
                OnPropertyChanged("Printers");
            }
        }

        public string SelectedPrinter
        {
            get { return _SelectedPrinter; }
            set
            {
                _SelectedPrinter = value;
                OnPropertyChanged("SelectedPrinter");
            }
        }

        public string FilePath
        {
            get { return _FilePath; }
            set
            {
                _FilePath = value;
                // Writes through at once, so the shared data holds the new folder even if the
                // dialog is later cancelled.
                _PrintConfigData.FilePath = _FilePath;
                OnPropertyChanged("FilePath");
            }
        }

        public string FileName
        {
            get { return _FileName; }
            set
            {
                _FileName = value;
                _PrintConfigData.FileName = _FileName;
                OnPropertyChanged("FileName");
            }
        }

        public string SelectedFileType
        {
            get { return _SelectedFileType; }
            set
            {
                _SelectedFileType = value;
                OnPropertyChanged("SelectedFileName");
            }
        }

        /// <summary>
        /// IsPrintTo and IsSaveAs keep no field of their own; they read and write the shared data,
        /// and Save requires at least one of them to be true.
        /// </summary>
        public bool IsPrintTo
        {
            get { return _PrintConfigData.IsPrintTo; }
            set
            {
                _PrintConfigData.IsPrintTo = value;
                OnPropertyChanged("IsPrintTo");
            }
        }

        public bool IsSaveAs
        {
            get { return _PrintConfigData.IsSaveAs; }
            set
            {
                _PrintConfigData.IsSaveAs = value;
                OnPropertyChanged("IsSaveAs");
            }
        }

        public PrintConfigData PrintConfigData
        {
            get { return _PrintConfigData; }
            set
            {
                _PrintConfigData = value;
                if (_PrintConfigData != null)
                {
                    // Any non-null object assigned here has its FilePath overwritten by the stored
                    // ReportPath setting, so a folder passed in by the caller is replaced; if the
                    // setting is empty, LoadInitialData later falls back to App.Path.
                    _PrintConfigData.FilePath = GetSettingValue("ReportPath");
                }
                OnPropertyChanged("PrintConfigData");
            }
        }
        public string PreviousFileName
        {
            get
            {
                return _PreviousFileName;
            }
            set
            {
                _PreviousFileName = value;
                OnPropertyChanged("PreviousFileName");
            }
        }
        #endregion Public Proeprties

        #region Public Variables

        /// <summary>
        /// Set only at the end of a successful Save; the dialog's WindowClosing reads it to decide
        /// whether to drop the data.
        /// </summary>
        public bool IsDataSaved { get; set; }

        #endregion Public Variables

        #region Constructor and Destructor

        public PrintConfigDialogViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator,
            IResourceProvider resourceProvider, PrintConfigData printConfigData = null, bool isBatchReport = true)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            // Assigning through the property rather than the field runs the ReportPath lookup
            // before LoadInitialData reads FilePath.
            PrintConfigData = (printConfigData == null) ? new PrintConfigData(string.Empty) : printConfigData;
            LoadInitialData(isBatchReport);
        }

        #endregion Constructor and Destructor

        #region Public Functions

        public override void Save(object parameter)
        {
            IsSaved = true;

            // Check For MS Word Version
            try
            {
                // The Word check runs only when the selected file type equals this exact display
                // string, which has to match the description LoadFileTypes produced from
                // FileTypeEnum.
                if (_SelectedFileType == "Word Document (*.doc;*.docx)")
                {
                    Type type_word;
                    // Creates a COM object from the CLSID below; if creation throws, the catch
                    // block shows the same warning as a version that is too old and Save stops.
                    Guid wordclsid = new Guid("000209FF-0000-0000-C000-000000000046");
                    type_word = Marshal.GetTypeFromCLSID(wordclsid);
                    Microsoft.Office.Interop.Word.Application word = (Microsoft.Office.Interop.Word.Application)Activator.CreateInstance(type_word);
                    if (word == null)
                    {
                        return;
                    }
                    word.Visible = false;
                    // word.Version is a string such as "9.0"; it converts to 9, which is below 10,
                    // so the user is warned and Save returns without closing the dialog.
                    if (Convert.ToDouble(word.Version) < 10)
                    {
                        VAMessageBox.Show(ResourceProvider, "res_MsWordMessage", "res_ApplicationTitle", MessageIcon.WarningIcon, true);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                VAMessageBox.Show(ResourceProvider, "res_MsWordMessage", "res_ApplicationTitle", MessageIcon.WarningIcon, true);
                SOLRELIO.Log.Error("PrintconfigDataViewModel:: Save " + ex.Message);
                return;
            }

            // Validation runs after the Word check: an empty file name, or neither output option
            // ticked, shows a warning and leaves the dialog open.
            if (string.IsNullOrEmpty(_PrintConfigData.FileName) || (!IsSaveAs && !IsPrintTo))
            {
                VAMessageBox.Show(ResourceProvider, "res_EnterValidInput", "res_ApplicationTitle", MessageIcon.WarningIcon, isWindowCloseReq: true);
                return;
            }
            // The destination folder is created on demand so the chosen path exists before it is
            // stored as the next default.
            if (!Directory.Exists(_FilePath))
            {
                Directory.CreateDirectory(_FilePath);
            }
            // Persisting ReportPath makes this folder the starting FilePath for the next dialog,
            // because the PrintConfigData setter reads it back.
            UpdateSetting("ReportPath", _FilePath);
            // Printer and file type reach the shared data only here, unlike FileName and FilePath,
            // so cancelling leaves its earlier printer and type as they were.
            _PrintConfigData.Printer = _SelectedPrinter;
            _PrintConfigData.FileType = _SelectedFileType;
            IsDataSaved = true;
            // The dialog window handles Close by closing itself.
            CloseView();
        }

        public override void Browse(object parameter)
        {
            // Only an OK result updates FilePath, and through the setter the chosen folder goes
            // straight into the shared data.
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                FilePath = folderBrowserDialog.SelectedPath;
            }
        }

        #endregion Public Functions

        #region Private functions

        private void LoadFileTypes()
        {
            // Builds one display string per FileTypeEnum member, in enum order, and selects the
            // first; with an empty enum SelectedFileType becomes null.
            _FileTypes = new ObservableCollection<string>();
            foreach (FileTypeEnum type in Enum.GetValues(typeof(FileTypeEnum)))
            {
                _FileTypes.Add(GetEnumDescription(type as Enum));
            }
            SelectedFileType = _FileTypes.FirstOrDefault();
        }

        private void LoadPrinters()
        {
            // Lists every installed printer name and selects the first; with no printers
            // SelectedPrinter is null, and LoadInitialData later replaces it with a saved printer
            // if one is set.
            _Printers = new ObservableCollection<string>();
            foreach (string printer in PrinterSettings.InstalledPrinters)
            {
                Printers.Add(printer);
            }
            SelectedPrinter = _Printers.FirstOrDefault();
        }

        #endregion Private functions

        #region Implement Events

        public override void Cancel(object parameter)
        {
            IsSaved = false;
            // FileName edits already went into the shared data, so the name captured at load time
            // is written back; FilePath changes are not rolled back.
            _PrintConfigData.FileName = PreviousFileName;
            CloseView();
        }

        #endregion Implement Events

        #region Closed Event

        public event OnClosedDelegate Close;

        /// <summary>
        /// Raises Close only when a handler is attached; the dialog subscribes in its constructor.
        /// </summary>
        public void CloseView()
        {
            if (Close != null)
            {
                Close();
            }
        }

        #endregion Closed Event

        #region LoadInitialDataData

        private void LoadInitialData(bool isBatchReport = false)
        {
            LoadFileTypes();
            LoadPrinters();
            // A file name already in the shared data is reused; otherwise one is built from local
            // time as yyyyMMdd_HHmm, giving BATCH_yyyyMMdd_HHmm_REPORT for batch reports, or
            // Tag_yyyyMMdd_HHmm_REPORT when a tag is set and yyyyMMdd_HHmm_REPORT without one.
            if (string.IsNullOrEmpty(_PrintConfigData.FileName))
            {
                DateTime dateTime = DateTime.Now;
                if (isBatchReport)
                {
                    FileName = "BATCH_" + dateTime.Date.Year + dateTime.Date.ToString("MM") + dateTime.Date.ToString("dd")
                                + "_" + dateTime.ToString("HH") + dateTime.ToString("mm") + "_REPORT";
                    // Every branch copies the starting name into PreviousFileName, giving Cancel a
                    // value to restore.
                    PreviousFileName = FileName;
                }
                else
                {
                    FileName = (string.IsNullOrEmpty(_PrintConfigData.Tag) ? "" : _PrintConfigData.Tag + "_")
                        + dateTime.Date.Year + dateTime.Date.ToString("MM") + dateTime.Date.ToString("dd") + "_"
                        + dateTime.ToString("HH") + dateTime.ToString("mm") + "_REPORT";
                    PreviousFileName = FileName;
                }
            }
            else
            {
                FileName = _PrintConfigData.FileName;
                PreviousFileName = FileName;
            }

            // FilePath here holds the ReportPath setting copied in by the PrintConfigData setter;
            // when that is empty the application path is used.
            if (string.IsNullOrEmpty(_PrintConfigData.FilePath))
            {
                FilePath = string.IsNullOrEmpty(_PrintConfigData.FilePath) ? App.Path : _PrintConfigData.FilePath;
            }
            else
            {
                FilePath = _PrintConfigData.FilePath;
            }

            // A saved file type or printer replaces the first-item defaults from LoadFileTypes and
            // LoadPrinters; it is not checked against the loaded lists.
            if (!string.IsNullOrEmpty(_PrintConfigData.FileType))
            {
                SelectedFileType = _PrintConfigData.FileType;
            }

            if (!string.IsNullOrEmpty(_PrintConfigData.Printer))
            {
                SelectedPrinter = _PrintConfigData.Printer;
            }
        }

        #endregion LoadInitialDataData

        #region IDisposable member

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Dropping Close handlers and clearing both lists releases the references they
                // hold before the base class disposes.
                Close = null;
                if (_FileTypes != null)
                {
                    _FileTypes.Clear();
                    _FileTypes = null;
                }
                if (_Printers != null)
                {
                    _Printers.Clear();
                    _Printers = null;
                }
                _PrintConfigData = null;
            }
            base.Dispose(isDisposable);
        }

        #endregion
    }
}
