/*
 * Edits an ordered list of batch steps and runs it against a device. Each step holds a
 * comma-separated tag list, a task number, a parameter, an estimated time and a result text, and
 * the list is saved and loaded as a tilde-delimited text file. Run starts RunTask on a background
 * thread, which resets each step's time, asks for confirmation, validates, then walks the steps
 * through ExecuteBatchItems. Each step gets its own progress thread whose timer counts down the
 * step's Time and EstimatedTime, while ExecuteTaskForTags creates an ExecuteTaskModel per tag and
 * polls its status. During a run _SelectedBatchItem is the step every helper reads and writes, and
 * _IsCancelled and _IsContinue carry the Cancel prompt's answer from the calling thread to the
 * wait loops on the batch thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using DPI;
using DPI.Common;
using DPI.Localization;
using DPI.Network;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Win32;
using PRINENOR.Controls.Reports;
using PRINENOR.Controls.Views;
using VA.Database;
using TaskStatus = PRINENOR.Controls.TaskStatus;
using System.Windows.Controls;

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// Members fall into two groups: command handlers called from the view, and RunTask with its
    /// helpers, which run on _BatchThread and share state with Cancel and with the timer callback
    /// through fields.
    /// </summary>
    public class BatchRunnerViewModel : BaseViewModel
    {
        #region Private Variable Section

        /// <summary>
        /// Status numbers handed to GetStatusTextbyStatusID to get the text written into a step's
        /// Result; all other status texts come from the task model's TaskStatus cast to int.
        /// </summary>
        private const int InProgressStatusID = 2;
        private const int NotExecutedStatusID = 4;
        private const int CancelledStatusID = 5;
        private const int SucceededStatusID = 7;

        /// <summary>
        /// Full path of the loaded or last saved file; while it is empty, Save hands over to SaveAs
        /// and Remove deletes nothing on disk.
        /// </summary>
        private string _FilePath = string.Empty;
        /// <summary>
        /// Name shown in Title: the picked file name up to its first '.', also offered as the
        /// default name in SaveAs.
        /// </summary>
        private string _FileName = string.Empty;
        private IDevice _Device;
        /// <summary>
        /// Thread running RunTask; StopBatchRunner and Dispose abort it if it is still alive.
        /// </summary>
        private Thread _BatchThread;
        /// <summary>
        /// Per-step thread running UpdateTaskProgress; a new one is started for each step, and
        /// ExecuteBatchItems stops it once that step's task returns.
        /// </summary>
        private Thread _ProgressThread;
        /// <summary>
        /// Countdown timer created by UpdateTaskProgress; ExecuteBatchItems, Cancel,
        /// StopBatchRunner and Dispose disable or dispose it, and its callback stops it when the
        /// task is no longer InProgress.
        /// </summary>
        private System.Timers.Timer _Timer;
        /// <summary>
        /// Model for the tag being executed: created per tag in ExecuteTaskForTags, polled by the
        /// Execute*Task helpers and disposed at the end of each step. Cancel reaches it from the
        /// other thread to cancel the task.
        /// </summary>
        private ExecuteTaskModel _ExecuteTaskModel;
        /// <summary>
        /// Batch-wide report settings: written to and read from the third line of the batch file,
        /// edited through AddAll, and used for the per-tag reports of the status monitor and max
        /// torque steps.
        /// </summary>
        private PrintConfigData _ReportPrintConfigData;
        /// <summary>
        /// Answer to the continue prompt: null while no answer applies, true to abandon the current
        /// step and go on, false to end the run. ExecuteBatchItems resets it to null before each
        /// step.
        /// </summary>
        private bool? _IsContinue;
        private bool _IsCancelEnabled = false;
        private bool _IsPasteEnabled = false;
        private bool _IsEnable = true;
        private bool _IsInsertEnabled = true;
        private bool _IsOpenorNewEnabled = true;
        private bool _IsCloseorLogoutEnabled = true;
        private ObservableCollection<BatchItem> _BatchItems;
        private BatchItem _SelectedBatchItem;
        /// <summary>
        /// Items captured by Cut or Copy; Update pastes new copies of them, so the list keeps the
        /// captured objects.
        /// </summary>
        private List<BatchItem> _ClipBoardItems;
        private bool _IsMacro;
        private bool _IsReportEnabled;
        private string _Title;
        private string _EstimatedTime;
        private string _CloseorLogoutText;
        private bool _IsRunEnabled;
        /// <summary>
        /// Set by Cancel; the batch thread's wait loops keep waiting until it is false again.
        /// </summary>
        private bool _IsCancelled;
        #endregion Private Variable Section

        #region Public Routed commands
        public DelegateCommand<object> InsertCommand { get; set; }
        public DelegateCommand<object> DeleteCommand { get; set; }
        public DelegateCommand<object> SaveAsCommand { get; set; }
        public DelegateCommand<object> RunCommand { get; set; }
        public DelegateCommand<object> CutCommand { get; set; }
        public DelegateCommand<object> CopyCommand { get; set; }
        public override event OnClosedDelegate Close;
        public override event OnRefreshDelegate Refresh;
        #endregion Public Routed commands

        #region Public Properties
        /// <summary>
        /// Also drives IsRunEnabled for a batch (non-macro) runner: RunTask sets IsEnable false,
        /// and through this setter Run then ignores further calls until the run ends. While
        /// _IsMacro is true, the run flag keeps whatever value it already has.
        /// </summary>
        public new bool IsEnable
        {
            get
            {
                return _IsEnable;
            }
            set
            {
                _IsEnable = value;
                if (!_IsMacro)
                {
                    IsRunEnabled = _IsEnable;
                }
                OnPropertyChanged("IsEnable");
            }
        }

        public bool IsCancelEnabled
        {
            get
            {
                return _IsCancelEnabled;
            }
            set
            {
                _IsCancelEnabled = value;
                OnPropertyChanged("IsCancelEnabled");
            }
        }

        public bool IsPasteEnabled
        {
            get
            {
                return _IsPasteEnabled;
            }
            set
            {
                _IsPasteEnabled = value;
                OnPropertyChanged("IsPasteEnabled");
            }
        }

        public bool IsInsertEnabled
        {
            get
            {
                return _IsInsertEnabled;
            }
            set
            {
                _IsInsertEnabled = value;
                OnPropertyChanged("IsInsertEnabled");
            }
        }

        public bool IsOpenorNewEnabled
        {
            get
            {
                return _IsOpenorNewEnabled;
            }
            set
            {
                _IsOpenorNewEnabled = value;
                OnPropertyChanged("IsOpenorNewEnabled");
            }
        }

        public ObservableCollection<BatchItem> BatchItems
        {
            get { return _BatchItems; }
            set
            {
                _BatchItems = value;
                OnPropertyChanged("BatchItems");
            }
        }

        public BatchItem SelectedBatchItem
        {
            get { return _SelectedBatchItem; }
            set
            {
                _SelectedBatchItem = value;
                OnPropertyChanged("SelectedBatchItem");
            }
        }

        public List<BatchItem> ClipBoardItems
        {
            get { return _ClipBoardItems; }
            set
            {
                _ClipBoardItems = value;
                OnPropertyChanged("ClipBoardItems");
            }
        }

        /// <summary>
        /// Chooses the file filter and first line written on save, and in Add whether a reset
        /// happens without the file-type choice.
        /// </summary>
        public new bool IsMacro
        {
            get
            {
                return _IsMacro;
            }
            set
            {
                _IsMacro = value;
                OnPropertyChanged("IsMacro");
            }
        }

        /// <summary>
        /// Turning reporting on also prepares the shared report config: it is created if missing,
        /// marked as a background task, pointed at the "ReportPath" setting and given the PDF file
        /// type if none is set. Turning it off changes only the flag. Browse sets this before
        /// copying the file's report fields, so the file's FilePath replaces the setting value.
        /// </summary>
        public bool IsReportEnabled
        {
            get
            {
                return _IsReportEnabled;
            }
            set
            {
                _IsReportEnabled = value;
                if (_IsReportEnabled)
                {
                    if (_ReportPrintConfigData == null)
                    {
                        _ReportPrintConfigData = new PrintConfigData(string.Empty);
                    }
                    _ReportPrintConfigData.IsBackgroundTask = true;
                    _ReportPrintConfigData.FilePath = GetSettingValue("ReportPath");
                    _ReportPrintConfigData.FileType = string.IsNullOrEmpty(_ReportPrintConfigData.FileType) ? "PDF Document (*.pdf)" : _ReportPrintConfigData.FileType;
                }
                OnPropertyChanged("IsReportEnabled");
            }
        }

        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                _Title = value;
                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// Sum of the step times; UpdateTaskProgress parses it back, so it must stay two
        /// colon-separated numbers such as "2:15".
        /// </summary>
        public string EstimatedTime
        {
            get
            {
                return _EstimatedTime;
            }
            set
            {
                _EstimatedTime = value;
                OnPropertyChanged("EstimatedTime");
            }
        }

        public string CloseorLogoutText
        {
            get
            {
                return _CloseorLogoutText;
            }
            set
            {
                _CloseorLogoutText = value;
                OnPropertyChanged("CloseorLogoutText");
            }
        }

        public bool IsRunEnabled
        {
            get
            {
                return _IsRunEnabled;
            }
            set
            {
                _IsRunEnabled = value;
                OnPropertyChanged("IsRunEnabled");
            }
        }

        /// <summary>
        /// RunTask resets this through the property, while Cancel and the wait loops use the field
        /// directly.
        /// </summary>
        public bool IsCancelled
        {
            get
            {
                return _IsCancelled;
            }
            set
            {
                _IsCancelled = value;
                OnPropertyChanged("IsCancelled");
            }
        }

        public new bool IsCloseorLogoutEnabled
        {
            get
            {
                return _IsCloseorLogoutEnabled;
            }
            set
            {
                _IsCloseorLogoutEnabled = value;
                OnPropertyChanged("IsCloseorLogoutEnabled");
            }
        }
        #endregion Public Properties

        #region Constructor
        /// <summary>
        /// Run starts enabled only for a batch runner. The shared report config starts with
        /// IsSaveAs set, and IntializeBatchRunner leaves one empty step selected.
        /// </summary>
        public BatchRunnerViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, IDevice device, bool isMacro)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            _IsMacro = isMacro;
            _Device = device;
            _ClipBoardItems = new List<BatchItem>();
            _BatchItems = new ObservableCollection<BatchItem>();
            _ReportPrintConfigData = new PrintConfigData(string.Empty) { IsSaveAs = true };
            IsRunEnabled = !isMacro;
            InsertCommand = new DelegateCommand<object>(Insert);
            DeleteCommand = new DelegateCommand<object>(Delete);
            SaveAsCommand = new DelegateCommand<object>(SaveAs);
            RunCommand = new DelegateCommand<object>(Run);
            CutCommand = new DelegateCommand<object>(Cut);
            CopyCommand = new DelegateCommand<object>(Copy);
            IntializeBatchRunner();
        }
        #endregion Constructor

        #region Public Command Methods

        /// <summary>
        /// Resets to a fresh untitled batch: one empty step numbered 1, an empty clipboard with
        /// Paste off, no file path and an empty estimate. Report settings and the other enable
        /// flags are left as they are.
        /// </summary>
        private void IntializeBatchRunner()
        {
            BatchItems.Clear();
            ClipBoardItems.Clear();
            IsPasteEnabled = false;
            EstimatedTime = _FileName = _FilePath = string.Empty;
            BatchItems.Add(new BatchItem(ResourceProvider) { StepNo = 1 });
            SelectedBatchItem = _BatchItems.FirstOrDefault();
            CloseorLogoutText = ResourceProvider.GetString("res_Close");
            Title = ResourceProvider.GetString("res_BatchRunner") + " - " + ResourceProvider.GetString("res_Untitled");
            Description = ResourceProvider.GetString("res_BatchRunner");
        }

        /// <summary>
        /// Loads a .dlb or .dlm file picked in a dialog; GetFilePath already updates _FileName and
        /// Title even if reading then fails. The file's second line is the description and its
        /// third the report settings; the first line is not checked. Any exception from a short or
        /// malformed file is logged and loading stops at that point.
        /// </summary>
        public override void Browse(object parameter)
        {
            if (!IsOpenorNewEnabled)
            {
                return;
            }

            _FilePath = GetFilePath();
            if (!string.IsNullOrWhiteSpace(_FilePath))
            {
                List<string> fileLines = ReadLinesFromFile(_FilePath);
                if (fileLines.Count > 0)
                {
                    try
                    {
                        Description = fileLines[1].Trim();
                        // Report fields in the order WriteToBatchFile writes them: enabled flag
                        // ("1" turns it on), print marker, save marker, file name, file path,
                        // printer. A marker with any text turns that option on.
                        string[] reportData = fileLines[2].Split(',');
                        IsReportEnabled = reportData[0].Trim() == "1";
                        _ReportPrintConfigData.IsPrintTo = !string.IsNullOrEmpty(reportData[1].Trim());
                        _ReportPrintConfigData.IsSaveAs = !string.IsNullOrEmpty(reportData[2].Trim());
                        _ReportPrintConfigData.FileName = reportData[3].Trim();
                        _ReportPrintConfigData.FilePath = reportData[4].Trim();
                        _ReportPrintConfigData.Printer = reportData[5].Trim();
                        // Drops the three header lines so only step lines remain; blank lines are
                        // skipped and the others are numbered from 1 in file order.
                        fileLines.RemoveRange(0, 3);
                        BatchItems.Clear();
                        var stepNo = 1;
                        fileLines.ForEach(batchItemData =>
                        {
                            if (string.IsNullOrWhiteSpace(batchItemData))
                            {
                                return;
                            }

                            BatchItems.Add(CreateBatchItem(batchItemData, stepNo++));
                        });

                        // Renumbers the steps and sums their stored times into EstimatedTime.
                        UpdateEstimatedTimeAndStep();
                        SelectedBatchItem = _BatchItems.FirstOrDefault();
                        IsInsertEnabled = true;
                        IsEnable = true;
                    }
                    catch (Exception ex)
                    {
                        Log.ErrorException("Browse::Exception occurred while Loading the batch file ", ex);
                    }
                }
            }
        }

        /// <summary>
        /// In macro mode this only resets to an empty macro. Otherwise a file-type view decides: a
        /// batch choice resets this runner, and a macro choice constructs a separate
        /// BatchRunnerView with isMacro true and disposes it when its using block ends. In every
        /// case insert and editing are switched back on and Refresh is raised.
        /// </summary>
        public override void Add(object parameter)
        {
            if (!IsOpenorNewEnabled)
            {
                return;
            }
            if (IsMacro)
            {
                IntializeBatchRunner();
            }
            else
            {
                using (SelectFileTypeView selectFileTypeView = new SelectFileTypeView(UnityContainer, EventAggregator, ResourceProvider))
                {
                    if (selectFileTypeView.ViewModel != null && selectFileTypeView.ViewModel.IsOk)
                    {

                        if (selectFileTypeView.ViewModel.IsBatch)
                        {
                            IntializeBatchRunner();
                        }
                        else if (selectFileTypeView.ViewModel.IsMacro)
                        {
                            using (BatchRunnerView batchRunnerView = new BatchRunnerView(UnityContainer, EventAggregator, ResourceProvider, _Device, true))
                            {
                            }
                        }
                    }
                }
            }
            if (!_IsInsertEnabled)
            {
                IsInsertEnabled = true;
            }
            if (!_IsEnable)
            {
                IsEnable = true;
            }
            Refresh();
        }

        /// <summary>
        /// Opens the print configuration dialog on the batch-wide report settings, the same object
        /// WriteToBatchFile saves on the file's third line.
        /// </summary>
        public override void AddAll(object parameter)
        {
            new PrintConfigurationDialog(UnityContainer, EventAggregator, ResourceProvider, _ReportPrintConfigData, true);

            Refresh();
        }

        /// <summary>
        /// After confirmation, deletes the file on disk if one was loaded or saved, empties the
        /// list, turns off editing, paste, cancel, insert and reporting, and drops the file name
        /// from the title. Declining only raises Refresh.
        /// </summary>
        public override void Remove(object parameter)
        {
            try
            {
                var result = VAMessageBox.Show_OkCancel(ResourceProvider, "res_DeleteBatchFileConfirmMsg", "res_ApplicationTitle", MessageIcon.WarningIcon);
                if (result == MessageBoxResult.OK)
                {
                    if (!string.IsNullOrWhiteSpace(_FilePath))
                    {
                        File.Delete(_FilePath);
                    }
                    BatchItems.Clear();
                    Title = ResourceProvider.GetString("res_BatchRunner");
                    Description = EstimatedTime = _FileName = _FilePath = string.Empty;
                    IsEnable = false;
                    IsCancelEnabled = false;
                    IsPasteEnabled = false;
                    IsReportEnabled = false;
                    IsInsertEnabled = false;
                }
                Refresh();
            }
            catch (Exception ex)
            {
                Log.ErrorException("Remove::Exception occurred while Deleting the batch file ", ex);
            }
        }

        /// <summary>
        /// With editing enabled this raises Close; Close is checked for null because Dispose clears
        /// it. With editing off, a SecureModeLoginView is constructed and disposed instead, and
        /// nothing closes.
        /// </summary>
        public override void RemoveAll(object parameter)
        {
            if (!IsEnable)
            {
                using (SecureModeLoginView secureModeLoginView = new SecureModeLoginView(UnityContainer, EventAggregator, ResourceProvider))
                {
                }
                return;
            }

            if (Close != null)
            {
                Close();
            }
        }

        /// <summary>
        /// Called from the view while the batch thread runs. Setting _IsCancelled first holds the
        /// batch thread in its wait loops while the task model is cancelled and the timer stopped.
        /// If the selected step is not the last, the user is asked whether to continue: clearing
        /// _IsCancelled releases the wait, Yes sets _IsContinue so the current step is abandoned,
        /// and No stops the whole run. On the last step the run stops without asking.
        /// </summary>
        public override void Cancel(object parameter)
        {
            if (IsCancelEnabled)
            {
                _IsCancelled = true;
                if (_ExecuteTaskModel != null)
                {
                    _ExecuteTaskModel.CancelTask();
                    _ExecuteTaskModel.Status = TaskStatus.Cancelled;
                }

                if (_Timer != null)
                    _Timer.Enabled = false;
                // Example: with 4 steps and the third selected, 4 - 1 = 3 differs from index 2, so
                // the prompt appears; with the fourth selected, 3 equals 3 and the run stops at
                // once.
                if (_BatchItems.Count() - 1 != _BatchItems.IndexOf(_SelectedBatchItem))
                {
                    var result = VAMessageBox.Show_YesNo(ResourceProvider, "res_ContinueBatchwithNextStep", "res_ApplicationTitle", MessageIcon.QuestionIcon);
                    _IsCancelled = false;
                    if (result == MessageBoxResult.Yes)
                    {
                        if (_ExecuteTaskModel != null)
                        {
                            _ExecuteTaskModel.Status = TaskStatus.Cancelled;
                            _IsContinue = true;
                        }
                    }
                    else
                    {
                        _IsContinue = false;
                        StopBatchRunner();
                    }
                    Refresh();
                }
                else
                {
                    StopBatchRunner();
                }
            }
        }

        /// <summary>
        /// Adds an empty step right after the selected one, or at the top when nothing is selected
        /// (-1 becomes 0), selects it and renumbers. The new step has no Time, which the estimate
        /// counts as zero.
        /// </summary>
        public virtual void Insert(object parameter)
        {
            if (IsInsertEnabled)
            {
                var selectedIndex = _SelectedBatchItem == null ? -1 : _BatchItems.IndexOf(_SelectedBatchItem);
                _BatchItems.Insert(++selectedIndex, new BatchItem(ResourceProvider));
                SelectedBatchItem = _BatchItems[selectedIndex];
                UpdateEstimatedTimeAndStep();
                if (!IsEnable)
                {
                    IsEnable = true;
                }
            }
        }

        /// <summary>
        /// Expects the grid's selected items; entries that are not BatchItem are ignored. Removing
        /// the last step turns editing off, which also disables Run for a batch runner. Selection
        /// moves to the first remaining step, or to null.
        /// </summary>
        public virtual void Delete(object parameter)
        {
            if (parameter == null || !IsEnable)
            {
                return;
            }

            IEnumerable itemsToDelete = parameter as IEnumerable;
            List<BatchItem> items = new List<BatchItem>();
            if (itemsToDelete != null)
            {
                items.AddRange(itemsToDelete.OfType<BatchItem>().ToList());
            }

            if (items.Count > 0)
            {
                items.ForEach(item =>
                {
                    BatchItems.Remove(item);
                });
                UpdateEstimatedTimeAndStep();
                IsEnable = _BatchItems.Count > 0;
            }
            SelectedBatchItem = _BatchItems.FirstOrDefault();
        }

        /// <summary>
        /// A description containing '~' is not saved in this call: the tildes become spaces and the
        /// user has to save again. With no file path yet, the work goes to SaveAs. Otherwise the
        /// existing file is emptied and rewritten, and success or failure is written to the audit
        /// log.
        /// </summary>
        public override void Save(object parameter)
        {
            if (!IsEnable)
            {
                return;
            }

            if (Description.Contains('~'))
            {
                VAMessageBox.Show(ResourceProvider, "res_TildeRestrictedMessage", "res_ApplicationTitle", MessageIcon.InformationIcon);
                Description = Description.Replace('~', ' ');
                Refresh();
            }
            else
            {
                try
                {
                    if (string.IsNullOrWhiteSpace(_FilePath))
                    {
                        SaveAs(string.Empty);
                    }
                    else
                    {
                        File.WriteAllText(_FilePath, string.Empty);
                        WriteToBatchFile(_FilePath);
                        IsSaved = true;
                        AuditLogEntry("Batch Runner changes saved successfully", EventCategories.CategoryConfigurationChanges);
                    }
                }
                catch (Exception ex)
                {
                    IsSaved = false;
                    Log.ErrorException("Save::Exception occurred while saving the batch file ", ex);
                    AuditLogEntry("Batch Runner changes not saved successfully", EventCategories.CategoryConfigurationChanges);
                }
            }
        }

        /// <summary>
        /// The dialog filter follows IsMacro, so a macro is saved as .dlm and a batch as .dlb. The
        /// file is written before _FilePath and Title change, so a failed write leaves the previous
        /// path in place. _FileName keeps the text before the first '.', so "line.a.dlb" gives
        /// "line".
        /// </summary>
        public virtual void SaveAs(object parameter)
        {
            if (!IsEnable)
            {
                return;
            }

            if (Description.Contains('~'))
            {
                VAMessageBox.Show(ResourceProvider, "res_TildeRestrictedMessage", "res_ApplicationTitle", MessageIcon.InformationIcon);
                Description = Description.Replace('~', ' ');
                Refresh();
            }
            else
            {
                try
                {
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    saveFileDialog.Filter = IsMacro ? "Macro File(*.dlm)|*.dlm" : "Batch File(*.dlb)|*.dlb";
                    saveFileDialog.FileName = string.IsNullOrWhiteSpace(_FileName) ? ResourceProvider.GetString("res_Untitled") : _FileName;

                    if (saveFileDialog.ShowDialog().Value)
                    {
                        if (!string.IsNullOrEmpty(saveFileDialog.FileName))
                        {
                            WriteToBatchFile(saveFileDialog.FileName);
                            _FilePath = saveFileDialog.FileName;
                            _FileName = saveFileDialog.SafeFileName.Split('.')[0];
                            Title = ResourceProvider.GetString("res_BatchRunner") + " - " + _FileName;
                            IsSaved = true;
                            AuditLogEntry("Batch Runner changes Saved successfully", EventCategories.CategoryConfigurationChanges);
                        }
                    }
                }
                catch (Exception ex)
                {
                    IsSaved = false;
                    Log.ErrorException("SaveAs::Exception occurred during saveas operation of batch file ", ex);
                    AuditLogEntry("Batch Runner changes not saved successfully", EventCategories.CategoryConfigurationChanges);
                }
            }
        }

        /// <summary>
        /// The batch runs on its own background thread, so the process can exit without waiting for
        /// it. Its apartment is set to STA before Start, the only point where it can be set. Calls
        /// are ignored while IsRunEnabled is false.
        /// </summary>
        public virtual void Run(object parameter)
        {
            if (IsRunEnabled)
            {
                _BatchThread = new Thread(RunTask) { IsBackground = true };
                _BatchThread.SetApartmentState(ApartmentState.STA);
                _BatchThread.Start();
            }
        }

        /// <summary>
        /// Locks the editing commands and switches CloseorLogoutText to the logout text, which
        /// stays enabled unless the application type is ISSNAPON or ISDTM. Each step's default time
        /// is recomputed before the run prompt. Declining the prompt or failing validation skips
        /// execution but still restores every flag. After a run the times are recomputed again
        /// without clearing the results. An empty list does nothing.
        /// </summary>
        private void RunTask()
        {
            if (_BatchItems.Count > 0)
            {
                IsCancelled = IsEnable = IsInsertEnabled = IsPasteEnabled = IsOpenorNewEnabled = false;
                IsCancelEnabled = true;
                CloseorLogoutText = ResourceProvider.GetString("res_Logout");
                IsCloseorLogoutEnabled = !CurrentApplicationType.ISSNAPON && !CurrentApplicationType.ISDTM;
                ReIntializeBatchItems();

                if (VAMessageBox.Show_OkCancel(ResourceProvider, "res_RunBatchNow", "res_BatchRunner", MessageIcon.WarningIcon) == MessageBoxResult.OK)
                {
                    if (ValidateBatchItems())
                    {
                        Refresh();
                        ExecuteBatchItems();
                        ReIntializeBatchItems(false);
                    }
                }

                CloseorLogoutText = ResourceProvider.GetString("res_Close");
                IsCancelEnabled = false;
                IsCloseorLogoutEnabled = IsEnable = IsInsertEnabled = IsOpenorNewEnabled = true;
                IsPasteEnabled = _ClipBoardItems.Count > 0;
                Refresh();
            }
        }

        /// <summary>
        /// Stops at the first invalid step and names it by StepNo; a blank tag is reported before a
        /// missing task (-1). A print diagnostic report step also needs a Parameter and a valid
        /// print configuration, while steps of other tasks pass with just a tag and a task.
        /// </summary>
        private bool ValidateBatchItems()
        {
            foreach (BatchItem item in _BatchItems)
            {
                if (string.IsNullOrWhiteSpace(item.Tag) || item.SelectedTask == -1)
                {
                    var msg = string.Format(ResourceProvider.GetString(string.IsNullOrWhiteSpace(item.Tag) ? "res_StepTagCannotbeEmpty" : "res_StepTaskCannotbeEmpty"), item.StepNo);
                    VAMessageBox.Show(ResourceProvider, msg, "res_ApplicationTitle", MessageIcon.WarningIcon);
                    return false;
                }
                else
                {
                    if (((int)Tasks.PrintDiagnosticReport).Equals(item.SelectedTask))
                    {
                        if (string.IsNullOrWhiteSpace(item.Parameter) || !item.IsValidPrintConfig())
                        {
                            var msg = string.Format(ResourceProvider.GetString("res_StepParameterCannotbeEmpty"), item.StepNo);
                            VAMessageBox.Show(ResourceProvider, msg, "res_ApplicationTitle", MessageIcon.WarningIcon);
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Each step in turn becomes SelectedBatchItem, which every task helper and the timer
        /// callback read. An exception in one step is logged and the loop goes on to the next.
        /// </summary>
        private void ExecuteBatchItems()
        {
            foreach (BatchItem item in _BatchItems)
            {
                try
                {
                    SelectedBatchItem = item;
                    _IsContinue = null;
                    // Holds here while a Cancel prompt is open; its answer then decides whether
                    // this step is skipped (true) or the run ends (false).
                    while (_IsCancelled)
                    {
                        if (Thread.CurrentContext != null)
                        {
                            Thread.Sleep(50);
                        }
                    }

                    if ((_IsContinue ?? false))
                    {
                        continue;
                    }
                    else if (_IsContinue == false)
                    {
                        return;
                    }

                    // The progress thread starts before the task so the countdown runs while the
                    // task helpers block on polling.
                    _ProgressThread = new Thread(UpdateTaskProgress) { IsBackground = true };
                    _ProgressThread.Start();
                    // Only these six tasks are executed here; any other task number, such as a
                    // macro step, is marked NotExecuted.
                    if (((int)Tasks.StatusMonitor).Equals(item.SelectedTask)
                        || ((int)Tasks.ClearESDCounter).Equals(item.SelectedTask)
                        || ((int)Tasks.ExitFromSetupMode).Equals(item.SelectedTask)
                        || ((int)Tasks.PrintDiagnosticReport).Equals(item.SelectedTask)
                        || ((int)Tasks.ExtractDeviceInfo).Equals(item.SelectedTask)
                        || ((int)Tasks.ReadMaxTorquePrefile).Equals(item.SelectedTask))
                    {
                        ExecuteTaskForTags(item);
                    }
                    else
                        _SelectedBatchItem.Result = GetStatusTextbyStatusID(NotExecutedStatusID);

                    // Once the task returns, the timer and the progress thread are stopped so the
                    // next step starts a fresh countdown.
                    if (_Timer != null)
                    {
                        _Timer.Enabled = false;
                        _Timer.Stop();
                        _Timer.Dispose();
                        _Timer = null;
                    }

                    if (_ProgressThread != null)
                    {
                        if (_ProgressThread.IsAlive)
                        {
                            _ProgressThread.Interrupt();
                            _ProgressThread.Abort();
                        }
                        _ProgressThread = null;
                    }

                    // The finished step shows zero time and full progress; recomputing the
                    // estimate then sums only the time of the remaining steps.
                    _SelectedBatchItem.Time = "0:00";
                    _SelectedBatchItem.ProgressValue = 100;
                    UpdateEstimatedTimeAndStep();
                }
                catch (Exception ex)
                {
                    Log.Error("BatchRunnerViewModel: Errror occurred while executing batch task" + ex.Message);
                }

            }
        }

        /// <summary>
        /// Every task except the print diagnostic report runs once per tag in the comma-separated
        /// Tag. Each tag gets its own ExecuteTaskModel, which connects to the device and is
        /// disconnected afterwards. Result grows by one status text per tag, each followed by ", ":
        /// the in-progress text is appended first, then replaced by the final status. The report
        /// task instead runs once with the whole tag list.
        /// </summary>
        private void ExecuteTaskForTags(BatchItem batchItem)
        {
            if (!((int)Tasks.PrintDiagnosticReport).Equals(batchItem.SelectedTask))
            {
                // Blank entries, such as the gap in "A,,B", are skipped; the others are trimmed.
                var tags = _SelectedBatchItem.Tag.Split(',');
                for (int i = 0; i < tags.Length; i++)
                {
                    var tag = tags[i];
                    if (string.IsNullOrWhiteSpace(tag))
                    {
                        continue;
                    }
                    var extractedTag = tag.Trim();
                    // Trace for tags A and B: Result "" becomes the in-progress text,
                    // GetLastTaskResult finds it and it is removed, then "<A status>, " is
                    // appended. For B the in-progress text follows "<A status>, " and is replaced
                    // the same way, giving "<A status>, <B status>, ".
                    _SelectedBatchItem.Result += GetStatusTextbyStatusID(InProgressStatusID);
                    _ExecuteTaskModel = new ExecuteTaskModel(UnityContainer, EventAggregator, ResourceProvider, _Device, extractedTag);
                    if (!_ExecuteTaskModel.ValidateTag(_SelectedBatchItem.SelectedTask) || !_ExecuteTaskModel.CreateDeviceInstance(batchItem.SelectedTask == (int)Tasks.PrintDiagnosticReport, false, -1))
                    {
                        // A tag that fails validation or device creation gets the model's current
                        // status without its task being run.
                        _SelectedBatchItem.Result = _SelectedBatchItem.Result.Replace(GetLastTaskResult(_SelectedBatchItem.Result), string.Empty);
                        _SelectedBatchItem.Result += GetStatusTextbyStatusID((int)_ExecuteTaskModel.Status) + ", ";
                    }
                    else
                    {
                        if (((int)Tasks.StatusMonitor).Equals(batchItem.SelectedTask))
                        {
                            ExecuteStatusMonitorTask((int)Tasks.StatusMonitor, extractedTag);
                        }
                        else if (((int)Tasks.ReadMaxTorquePrefile).Equals(batchItem.SelectedTask))
                        {
                            ExecuteReadMaxTorqueTask((int)Tasks.ReadMaxTorquePrefile, extractedTag);
                        }
                        else if (((int)Tasks.ExtractDeviceInfo).Equals(batchItem.SelectedTask))
                        {
                            ExecuteExtractDeviceInfoTask((int)Tasks.ExtractDeviceInfo, extractedTag, _SelectedBatchItem);
                        }
                        else if (((int)Tasks.ExitFromSetupMode).Equals(batchItem.SelectedTask))
                        {
                            ExecuteExistFromSetupModeTask((int)Tasks.ExitFromSetupMode);
                        }
                        else if (((int)Tasks.ClearESDCounter).Equals(batchItem.SelectedTask))
                        {
                            ExecuteClearESDTask((int)Tasks.ClearESDCounter);
                        }

                        // DisconnectAndDispose()
                        _ExecuteTaskModel.DisconnectAndDisposeDevice();

                        // Set Result Status
                        _SelectedBatchItem.Result = _SelectedBatchItem.Result.Replace(GetLastTaskResult(_SelectedBatchItem.Result), string.Empty);
                        _SelectedBatchItem.Result += GetStatusTextbyStatusID((int)_ExecuteTaskModel.Status) + ", ";
                    }
                }

                // Execute Conccurent report
                if (_IsReportEnabled && _SelectedBatchItem.IsConcurrentTag)
                {
                    // For a concurrent step with reporting on, the last tag's status is swapped
                    // for the succeeded text. One concurrent report covering the whole Tag list
                    // then runs on the last tag's model with the step's own print settings, and
                    // its status is appended.
                    _SelectedBatchItem.Result = _SelectedBatchItem.Result.Replace(GetLastTaskResult(_SelectedBatchItem.Result), GetStatusTextbyStatusID(SucceededStatusID));
                    _ExecuteTaskModel.ExecuteConcurrentReportTask(_SelectedBatchItem.PrintConfigData, _SelectedBatchItem.Tag, _SelectedBatchItem.SelectedTask, false);
                    _SelectedBatchItem.Result += GetStatusTextbyStatusID((int)_ExecuteTaskModel.Status);
                }
            }
            else
            {
                // Reached only for the print diagnostic report: the whole Tag string goes to a
                // single model. On failed validation the in-progress entry is replaced by the
                // model's status.
                if (((int)Tasks.PrintDiagnosticReport).Equals(batchItem.SelectedTask))
                {
                    _SelectedBatchItem.Result += GetStatusTextbyStatusID(InProgressStatusID);
                    _ExecuteTaskModel = new ExecuteTaskModel(UnityContainer, EventAggregator, ResourceProvider, _Device, _SelectedBatchItem.Tag);
                    if (!_ExecuteTaskModel.ValidateTag(_SelectedBatchItem.SelectedTask))
                    {
                        _SelectedBatchItem.Result = _SelectedBatchItem.Result.Replace(GetLastTaskResult(_SelectedBatchItem.Result), string.Empty);
                        _SelectedBatchItem.Result += GetStatusTextbyStatusID((int)_ExecuteTaskModel.Status) + ", ";
                    }
                    else
                    {
                        var resultStatus = string.Empty;
                        // On success the in-progress entry is first set to the succeeded text,
                        // then replaced by the status text the report call returns.
                        _SelectedBatchItem.Result = _SelectedBatchItem.Result.Replace(GetLastTaskResult(_SelectedBatchItem.Result), GetStatusTextbyStatusID(SucceededStatusID));
                        if (_SelectedBatchItem.IsConcurrentTag)
                        {
                            resultStatus = _ExecuteTaskModel.ExecuteConcurrentReportTask(_SelectedBatchItem.PrintConfigData, _SelectedBatchItem.Tag, _SelectedBatchItem.SelectedTask, true);
                        }
                        else
                        {
                            resultStatus = _ExecuteTaskModel.ExecuteReportTask(_SelectedBatchItem.PrintConfigData, _SelectedBatchItem.Tag, (int)Tasks.PrintDiagnosticReport, true);
                        }
                        _SelectedBatchItem.Result = _SelectedBatchItem.Result.Replace(GetLastTaskResult(_SelectedBatchItem.Result), resultStatus);
                    }
                }
            }
            // Commas at either end are trimmed. The model is disposed and cleared here because the
            // step is finished, and Cancel checks for null before using it.
            _SelectedBatchItem.Result = _SelectedBatchItem.Result.Trim(',');
            _ExecuteTaskModel.Dispose();
            _ExecuteTaskModel = null;
        }

        /// <summary>
        /// Ends the whole run from the calling thread: the selected step is marked Cancelled, the
        /// timer and task model are torn down, and the batch thread is aborted if alive. Times are
        /// then recomputed without clearing results, and the editing flags return as RunTask would
        /// restore them, with Paste on only if the clipboard holds items.
        /// </summary>
        private void StopBatchRunner()
        {
            _SelectedBatchItem.Result = GetStatusTextbyStatusID(CancelledStatusID);
            if (_Timer != null)
            {
                _Timer.Enabled = false;
                _Timer.Stop();
                _Timer.Dispose();
                _Timer = null;
            }

            if (_ExecuteTaskModel != null)
            {
                _ExecuteTaskModel.CancelTask();
                _ExecuteTaskModel.Dispose();
                _ExecuteTaskModel = null;
            }

            if (_BatchThread != null)
            {
                if (_BatchThread.IsAlive)
                {
                    _BatchThread.Interrupt();
                    _BatchThread.Abort();
                }
                _BatchThread = null;
            }
            ReIntializeBatchItems(false);
            CloseorLogoutText = ResourceProvider.GetString("res_Close");
            IsCancelEnabled = false;
            IsCloseorLogoutEnabled = IsEnable = IsInsertEnabled = IsOpenorNewEnabled = true;
            IsPasteEnabled = _ClipBoardItems.Count > 0;
            GC.Collect();
        }

        /// <summary>
        /// Runs on the progress thread and only sets up a repeating timer; the countdown happens in
        /// its Elapsed callback. Times are read as minutes:seconds, and one tick lasts Interval
        /// percent of the step's Time. Example: Time "1:30" with Interval 10 gives 9-second ticks;
        /// after the first tick ProgressValue is 10, Time is "1:21" and the estimate is 9 seconds
        /// lower.
        /// </summary>
        private void UpdateTaskProgress()
        {
            _Timer = new System.Timers.Timer();
            var taskMin = Convert.ToInt16(_SelectedBatchItem.Time.Split(':')[0]);
            var taskSec = Convert.ToInt16(_SelectedBatchItem.Time.Split(':')[1]);
            var estMin = Convert.ToInt16(_EstimatedTime.Split(':')[0]);
            var estSec = Convert.ToInt16(_EstimatedTime.Split(':')[1]);
            var intervalTime = GetIntervalTime(taskMin, taskSec);

            var intrMin = Convert.ToInt16(intervalTime.Split(':')[0]);
            var intrSec = Convert.ToInt16(intervalTime.Split(':')[1]);

            _Timer.Interval = ((intrMin * 60) + intrSec) * 1000;
            _Timer.AutoReset = true;
            _Timer.Enabled = true;
            // Progress starts at one Interval and rises by one Interval per tick, so the bar
            // reaches 100 after about 100 / Interval ticks.
            var progressValue = _SelectedBatchItem.Interval;
            _Timer.Elapsed += (e, o) =>
            {
                if (SelectedBatchItem == null)
                {
                    _Timer.Enabled = false;
                    _Timer.Stop();
                    return;
                }
                // Once progress passes 100 the step counts as finished: its Time becomes "0:00",
                // its remaining time comes off the estimate and the bar is held at 100.
                if (progressValue > 100)
                {
                    _SelectedBatchItem.Time = "0:00";
                    estMin -= taskMin;
                    estSec -= taskSec;
                    EstimatedTime = string.Format("{0}:{1:00}", estMin, estSec);
                    _SelectedBatchItem.ProgressValue = 100;
                }
                else
                {
                    _SelectedBatchItem.ProgressValue = progressValue;
                }

                // The timer stops when less than one tick of time is left, or when the task model
                // is gone or no longer InProgress, and the bar is set to 100.
                if ((_Timer != null && taskMin == 0 && taskSec < intrSec) || (_ExecuteTaskModel == null || _ExecuteTaskModel.Status != TaskStatus.InProgress))
                {
                    _Timer.Enabled = false;
                    _Timer.Stop();
                    _SelectedBatchItem.ProgressValue = 100;
                }
                else
                {
                    // Borrows 60 seconds from the minutes: "1:05" minus a 9-second tick becomes
                    // 0:65 - 0:09 = "0:56".
                    if (taskSec < intrSec)
                    {
                        taskMin--;
                        taskSec += 60;
                    }

                    if (estSec < intrSec)
                    {
                        estMin--;
                        estSec += 60;
                    }
                    taskSec -= intrSec;
                    taskMin -= intrMin;
                    estMin -= intrMin;
                    estSec -= intrSec;
                    _SelectedBatchItem.Time = string.Format("{0}:{1:00}", taskMin, taskSec);
                    EstimatedTime = string.Format("{0}:{1:00}", estMin, estSec);
                    progressValue += _SelectedBatchItem.Interval;
                }
            };
        }

        /// <summary>
        /// Interval percent of the step's time in whole seconds, using integer division: "0:30" at
        /// Interval 80 gives 30 * 80 / 100 = 24 seconds, "0:24"; "0:10" at 30 gives 3 seconds,
        /// "0:03".
        /// </summary>
        private string GetIntervalTime(int taskMin, int taskSec)
        {
            var totalItervalSec = ((taskMin * 60) + taskSec) * _SelectedBatchItem.Interval / 100;

            var min = 0;
            var sec = 0;

            min = totalItervalSec / 60;
            sec = totalItervalSec - (min * 60);

            return string.Format("{0}:{1:00}", min, sec);
        }

        /// <summary>
        /// Starts the extract task with a scheduler task carrying the step's task number, current
        /// Result and Parameter (the .dxf path chosen in HandleParameter). It then polls every 500
        /// ms until the status leaves InProgress and waits out any open Cancel prompt. Exceptions
        /// are logged, and the model's status stays as it was.
        /// </summary>
        private void ExecuteExtractDeviceInfoTask(int taskID, string tag, BatchItem batchItem)
        {
            try
            {
                _ExecuteTaskModel.StartTask(taskID, new SchedulerTask
                {
                    TaskTypeNO = batchItem.SelectedTask,
                    Status = batchItem.Result,
                    Parameters = batchItem.Parameter
                });

                while (_ExecuteTaskModel != null && _ExecuteTaskModel.Status == TaskStatus.InProgress)
                {
                    Thread.Sleep(500);
                }

                while (_IsCancelled)
                {
                    Thread.Sleep(50);
                }

                if (_IsContinue ?? false)
                {
                    return;
                }
                else if (_IsContinue == false)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException("ExecuteExtractDeviceInfoTask:: Exception occurred while executing tasks", ex);
            }
        }

        /// <summary>
        /// Polls every 500 ms until the task leaves InProgress, then waits out a Cancel prompt; any
        /// prompt answer skips the work after it. On success the newest dataset saved for the tag
        /// is looked up. If no Description row carries its DatasetID, a row with the tag key, the
        /// dataset ID and the "Batch - &lt;description&gt;" text is added. With no dataset at all,
        /// the status becomes FailedSavingReports, which ExecuteTaskForTags records as the tag's
        /// result.
        /// </summary>
        private void ExecuteStatusMonitorTask(int taskID, string tag)
        {
            try
            {
                _ExecuteTaskModel.StartTask(taskID);

                while (_ExecuteTaskModel != null && _ExecuteTaskModel.Status == TaskStatus.InProgress)
                {
                    Thread.Sleep(500);
                }

                while (_IsCancelled)
                {
                    Thread.Sleep(50);
                }

                if (_IsContinue ?? false)
                {
                    return;
                }
                else if (_IsContinue == false)
                {
                    return;
                }

                if (_ExecuteTaskModel.Status == TaskStatus.Succeeded)
                {
                    var statusMonitorData = Database.GetDatasetCollection("StatusMonitorWidget", tag, false, string.Empty);

                    //To save dataset information for saved tags
                    if (statusMonitorData != null && statusMonitorData.Count > 0)
                    {
                        var existingRow = Database.GetRowbyDataSetID("Description", "DatasetID", statusMonitorData.LastOrDefault().ActualValue);
                        if (string.IsNullOrEmpty(Convert.ToString(existingRow["DatasetID"])))
                        {
                            var tagTable = Database.GetRow("Tag", "Tag", tag);
                            var description = string.IsNullOrEmpty(Description) ? ResourceProvider.GetString("res_Batch") : ResourceProvider.GetString("res_Batch") + " - " + Description;
                            Database.AddRows(existingRow.Table.TableName, new List<Object[]>{
                                new object[]
                                {
                                    tagTable["TagKey"],
                                    statusMonitorData.LastOrDefault().ActualValue,
                                    description
                                }
                            }
                            );
                        }
                        if (_IsReportEnabled && !_SelectedBatchItem.IsConcurrentTag)
                        {
                            _SelectedBatchItem.Result = _SelectedBatchItem.Result.Replace(GetLastTaskResult(_SelectedBatchItem.Result), GetStatusTextbyStatusID(SucceededStatusID));
                            // With batch reporting on and a non-concurrent step, a report for this
                            // tag uses the batch-wide settings. The text it returns replaces the
                            // whole Result string, and the caller then edits that text's last
                            // entry.
                            _SelectedBatchItem.Result = _ExecuteTaskModel.ExecuteReportTask(_ReportPrintConfigData, tag, taskID, false);
                        }
                    }
                    else
                    {
                        _ExecuteTaskModel.Status = TaskStatus.FailedSavingReports;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException("ExecuteStatusMonitorTask:: Exception occurred while executing tasks", ex);
            }
        }

        /// <summary>
        /// Same flow as the status monitor task, reading datasets of the max torque profile widget
        /// instead.
        /// </summary>
        private void ExecuteReadMaxTorqueTask(int taskID, string tag)
        {
            try
            {
                _ExecuteTaskModel.StartTask(taskID);

                while (_ExecuteTaskModel != null && _ExecuteTaskModel.Status == TaskStatus.InProgress)
                {
                    Thread.Sleep(500);
                }

                while (_IsCancelled)
                {
                    Thread.Sleep(50);
                }

                if (_IsContinue ?? false)
                {
                    return;
                }
                else if (_IsContinue == false)
                {
                    return;
                }

                if (_ExecuteTaskModel.Status == TaskStatus.Succeeded)
                {
                    var rtpReadData = Database.GetDatasetCollection("MaxTorqueProfileWidget", tag, false, string.Empty);
                    //To save dataset information for saved tags
                    if (rtpReadData != null && rtpReadData.Count > 0)
                    {
                        var existingRow = Database.GetRowbyDataSetID("Description", "DatasetID", rtpReadData.LastOrDefault().ActualValue);
                        if (string.IsNullOrEmpty(Convert.ToString(existingRow["DatasetID"])))
                        {
                            var tagTable = Database.GetRow("Tag", "Tag", tag);
                            var description = string.IsNullOrEmpty(Description) ? ResourceProvider.GetString("res_Batch") : ResourceProvider.GetString("res_Batch") + " - " + Description;
                            Database.AddRows(existingRow.Table.TableName, new List<Object[]>{
                                new object[]
                                {
                                    tagTable["TagKey"],
                                    rtpReadData.LastOrDefault().ActualValue,
                                    description
                                }
                            }
                            );
                        }
                        if (_IsReportEnabled && !_SelectedBatchItem.IsConcurrentTag)
                        {
                            _SelectedBatchItem.Result = _SelectedBatchItem.Result.Replace(GetLastTaskResult(_SelectedBatchItem.Result), GetStatusTextbyStatusID(SucceededStatusID));
                            _SelectedBatchItem.Result = _ExecuteTaskModel.ExecuteReportTask(_ReportPrintConfigData, tag, taskID, false);
                        }
                    }
                    else
                    {
                        _ExecuteTaskModel.Status = TaskStatus.FailedSavingReports;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException("ExecuteStatusMonitorTask:: Exception occurred while executing tasks", ex);
            }
        }

        /// <summary>
        /// Returns the last non-empty comma-separated part, trimmed: "Done, Busy" gives "Busy". In
        /// "Done, " the last part is a single space, which is not empty, so the result is an empty
        /// string.
        /// </summary>
        private string GetLastTaskResult(string taskResult)
        {
            var resultSteps = taskResult.Split(',');
            var count = resultSteps.Count();
            for (int index = count - 1; index >= 0; index--)
            {
                var value = resultSteps[index];
                if (!string.IsNullOrEmpty(value))
                {
                    return value.Trim();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Starts the task, polls its status every 10 ms until it leaves InProgress, then waits
        /// while a Cancel prompt is open. Nothing follows, so the caller records the model's
        /// status.
        /// </summary>
        private void ExecuteClearESDTask(int taskID)
        {
            try
            {
                _ExecuteTaskModel.StartTask(taskID);

                while (_ExecuteTaskModel != null && _ExecuteTaskModel.Status == TaskStatus.InProgress)
                {
                    Thread.Sleep(10);
                }

                while (_IsCancelled)
                {
                    Thread.Sleep(50);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException("ExecuteClearESDTask:: Exception occurred while executing tasks", ex);
            }
        }

        /// <summary>
        /// Same as the clear ESD task, except that an exception also marks the task Failed, so the
        /// caller records a failure.
        /// </summary>
        private void ExecuteExistFromSetupModeTask(int taskID)
        {
            try
            {
                _ExecuteTaskModel.StartTask(taskID);

                while (_ExecuteTaskModel != null && _ExecuteTaskModel.Status == TaskStatus.InProgress)
                {
                    Thread.Sleep(10);
                }

                while (_IsCancelled)
                {
                    Thread.Sleep(50);
                }
            }
            catch (Exception ex)
            {
                _ExecuteTaskModel.Status = TaskStatus.Failed;
                Log.ErrorException("ExecuteExistFromSetupModeTask:: Exception occurred while executing tasks", ex);
            }
        }

        /// <summary>
        /// Gives every step the fixed time and tick percentage of its task, then sums the times
        /// into EstimatedTime. Results and progress are cleared only when isClearResult is true, as
        /// at the start of a run.
        /// </summary>
        private void ReIntializeBatchItems(bool isClearResult = true)
        {
            int hour = 0;
            int min = 0;
            foreach (BatchItem item in BatchItems)
            {
                if (isClearResult)
                {
                    item.Result = string.Empty;
                    item.ProgressValue = 0;
                }

                var tag = item.Tag;
                switch (item.SelectedTask)
                {
                    case (int)Tasks.RunMacro:
                        item.Time = "5:00";
                        item.Interval = 10;
                        break;
                    case (int)Tasks.StatusMonitor:
                        // A status monitor step with several tags gets 30 seconds per tag: 3 tags
                        // give 90 seconds, "1:30", with 10 percent ticks. A single tag keeps
                        // "0:30" at 30 percent.
                        if (!string.IsNullOrWhiteSpace(tag) && tag.Split(',').Count() > 1)
                        {
                            item.Time = string.Format("{0}:{1:00}", tag.Split(',').Count() * 30 / 60, (tag.Split(',').Count() * 30) % 60);
                            item.Interval = 10;
                        }
                        else
                        {
                            item.Time = "0:30";
                            item.Interval = 30;
                        }
                        break;
                    case (int)Tasks.PrintDiagnosticReport:
                        item.Time = "1:30";
                        item.Interval = 10;
                        break;
                    case (int)Tasks.ClearESDCounter:
                        item.Time = "0:10";
                        item.Interval = 30;
                        break;
                    case (int)Tasks.ExitFromSetupMode:
                        item.Time = "0:05";
                        item.Interval = 30;
                        break;
                    case (int)Tasks.ExtractDeviceInfo:
                        item.Time = "75:00";
                        item.Interval = 300;
                        break;
                    case (int)Tasks.ReadMaxTorquePrefile:
                        item.Time = "0:30";
                        item.Interval = 80;
                        break;
                    default:
                        item.Time = "0:00";
                        item.Interval = 10;
                        break;
                }
                // Sums first and second fields separately, carrying at 60: "1:30" plus "0:45"
                // gives 1 and 75, then 2 and 15, shown as "2:15".
                hour += !string.IsNullOrWhiteSpace(item.Time) ? Convert.ToInt16(item.Time.Split(':')[0]) : 0;
                min += !string.IsNullOrWhiteSpace(item.Time) ? Convert.ToInt16(item.Time.Split(':')[1]) : 0;
                hour += min / 60;
                min %= 60;
            }
            EstimatedTime = string.Format("{0}:{1:00}", hour, min);
        }

        /// <summary>
        /// Fills the clipboard from the selection, then removes those same objects from the list.
        /// Editing turns off if the list empties, and the remaining steps are renumbered.
        /// </summary>
        public virtual void Cut(object parameter)
        {
            if (parameter == null || !IsEnable)
            {
                return;
            }

            UpdateClipBoardItems(parameter);
            _ClipBoardItems.ForEach(item =>
            {
                _BatchItems.Remove(item);
            });
            SelectedBatchItem = _BatchItems.FirstOrDefault();
            IsEnable = _BatchItems.Count > 0;
            UpdateEstimatedTimeAndStep();
        }

        /// <summary>
        /// Only replaces the clipboard; the list is unchanged.
        /// </summary>
        public virtual void Copy(object parameter)
        {
            if (parameter == null || !IsEnable)
            {
                return;
            }

            UpdateClipBoardItems(parameter);
        }

        /// <summary>
        /// Pastes copies of the clipboard items in order, starting at the selected step's position
        /// so they land before it, or at the top when nothing is selected. Copies keep tag, task,
        /// parameter, result, task list, time and progress, and step numbers are reassigned. When
        /// the list then holds exactly one step, it is selected and editing is turned on.
        /// </summary>
        public override void Update(object parameter)
        {
            if (!IsPasteEnabled)
            {
                return;
            }

            if (_ClipBoardItems != null && _ClipBoardItems.Count > 0)
            {
                var rowIndex = _SelectedBatchItem == null ? 0 : _BatchItems.IndexOf(_SelectedBatchItem);
                _ClipBoardItems.ForEach(item =>
                {
                    var batchItem = new BatchItem(ResourceProvider, item.Tag);
                    batchItem.SelectedTask = item.SelectedTask;
                    batchItem.ProgressValue = item.ProgressValue;
                    batchItem.Parameter = item.Parameter;
                    batchItem.Result = item.Result;
                    batchItem.TaskList = item.TaskList;
                    batchItem.Time = item.Time;
                    _BatchItems.Insert(rowIndex++, batchItem);

                });
                UpdateEstimatedTimeAndStep();
                if (_BatchItems.Count == 1)
                {
                    SelectedBatchItem = _BatchItems.FirstOrDefault();
                }
            }

            if (_BatchItems.Count() == 1 && !IsEnable)
            {
                IsEnable = true;
            }
        }

        /// <summary>
        /// Opens tag selection seeded with the distinct trimmed tags of the selected rows, and
        /// applies the saved choice as "A, B, C". A single selected row gets the whole list, and
        /// its time is recomputed because a status monitor's time depends on the tag count. Several
        /// rows with one chosen tag all get that tag.
        /// </summary>
        public void HandleSelectTagView(DataGrid dataGrid)
        {
            if (dataGrid.SelectedItems.Count > 0)
            {
                var selectedItems = new List<BatchItem>();
                var existingTags = new List<string>();
                foreach (BatchItem batchItem in dataGrid.SelectedItems)
                {
                    selectedItems.Add(batchItem);
                    if (!string.IsNullOrWhiteSpace(batchItem.Tag))
                    {
                        foreach (string existingTag in batchItem.Tag.Split(','))
                        {
                            existingTags.Add(existingTag.Trim());
                        }
                    }
                }
                SelectTagView selectTagView = new SelectTagView(UnityContainer, EventAggregator, ResourceProvider, existingTags.Distinct().ToList());
                if (selectTagView.ViewModel != null && selectTagView.ViewModel.IsSaved
                    && selectTagView.ViewModel.SelectedUserTags != null && selectTagView.ViewModel.SelectedUserTags.Count > 0)
                {
                    var selectedTagDescription = string.Empty;
                    foreach (var tag in selectTagView.ViewModel.SelectedUserTags)
                    {
                        selectedTagDescription += tag.FieldName + ", ";
                    }
                    selectedTagDescription = selectedTagDescription.Trim().TrimEnd(',');
                    // For several rows and several tags, every selected row gets the first tag.
                    // Then, for each further tag, as many new steps as there are selected rows are
                    // inserted after the last row in selection order. Example: rows at indices 1
                    // and 2 with tags A and B both become A, and two steps tagged B go to indices
                    // 3 and 4; new steps carry only a tag.
                    if (selectedItems.Count() > 1)
                    {
                        if (selectTagView.ViewModel.SelectedUserTags.Count > 1)
                        {
                            var count = selectedItems.Count();
                            var selectedIndex = -1;
                            foreach (string tagDesc in selectedTagDescription.Split(','))
                            {
                                if (selectedIndex == -1)
                                {
                                    foreach (BatchItem batchItem in selectedItems)
                                    {
                                        selectedIndex = _BatchItems.IndexOf(batchItem);
                                        _BatchItems[selectedIndex].Tag = tagDesc.Trim();
                                    }
                                }
                                else
                                {
                                    for (int i = 0; i < count; i++)
                                    {
                                        _BatchItems.Insert(++selectedIndex, new BatchItem(ResourceProvider, tagDesc.Trim()));
                                    }
                                }
                            }
                            UpdateEstimatedTimeAndStep();
                        }
                        else
                        {
                            foreach (BatchItem batchItem in selectedItems)
                            {
                                _BatchItems[_BatchItems.IndexOf(batchItem)].Tag = selectedTagDescription;
                            }
                        }
                    }
                    else
                    {
                        BatchItems[BatchItems.IndexOf(dataGrid.SelectedItem as BatchItem)].Tag = selectedTagDescription;
                        ReIntializeBatchItems(false);
                    }
                }
                selectTagView.Dispose();
                selectTagView = null;
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Replaces the clipboard only when the parameter is a collection, keeping just its
        /// BatchItem entries; Paste is enabled when any remain.
        /// </summary>
        private void UpdateClipBoardItems(object parameter)
        {
            IEnumerable clipBoardItems = parameter as IEnumerable;
            if (clipBoardItems != null)
            {
                ClipBoardItems.Clear();
                ClipBoardItems.AddRange(clipBoardItems.OfType<BatchItem>().ToList());
                IsPasteEnabled = ClipBoardItems.Count > 0;
            }
        }

        /// <summary>
        /// Returns the chosen path, or an empty string if the dialog is cancelled. _FileName and
        /// Title are set as soon as a file is picked.
        /// </summary>
        private string GetFilePath()
        {
            string filePath = string.Empty;
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Filter = "Batch File(*.dlb)|*.dlb|Macro File(*.dlm)|*.dlm|All(*.*)|*.*";
            if (openFileDialog.ShowDialog().Value)
            {
                if (!string.IsNullOrEmpty(openFileDialog.FileName))
                {
                    filePath = openFileDialog.FileName;
                    _FileName = openFileDialog.SafeFileName.Split('.')[0];
                    Title = ResourceProvider.GetString("res_BatchRunner") + " - " + _FileName;
                }
            }

            return filePath;
        }

        /// <summary>
        /// Writes the format Browse and LoadTask read: "BRM" or "BRB", the description, six
        /// comma-separated report fields, then one line per step with six '~'-terminated fields. A
        /// step with Tag "A", task 3, empty Parameter, Time "0:30", progress 0 and no Result
        /// becomes "A~3~~0:30~0~~". A '~' inside any value would shift the fields CreateBatchItem
        /// reads.
        /// </summary>
        private void WriteToBatchFile(string filePath)
        {
            using (StreamWriter streamWriter = new StreamWriter(filePath))
            {
                streamWriter.WriteLine(IsMacro ? "BRM" : "BRB");
                streamWriter.WriteLine(Description);
                streamWriter.WriteLine(string.Format("{0},{1},{2},{3},{4},{5}",
                    _IsReportEnabled ? "1" : "0",
                    _ReportPrintConfigData.IsPrintTo ? "Print" : string.Empty,
                    _ReportPrintConfigData.IsSaveAs ? "Save" : string.Empty,
                    _ReportPrintConfigData.FileName,
                    _ReportPrintConfigData.FilePath, _ReportPrintConfigData.Printer));
                foreach (BatchItem item in _BatchItems)
                {
                    string line = string.Format("{0}~{1}~{2}~{3}~{4}~{5}~", item.Tag, item.SelectedTask, item.Parameter, string.IsNullOrEmpty(item.Time) ? "0:00" : item.Time, item.ProgressValue, item.Result);
                    streamWriter.WriteLine(line);
                }
            }
        }

        /// <summary>
        /// Returns every line read. A read error is logged and the lines read so far are returned,
        /// so callers test Count.
        /// </summary>
        private List<string> ReadLinesFromFile(string filePath)
        {
            List<string> fileLines = new List<string>();
            try
            {
                using (StreamReader streamReader = new StreamReader(filePath))
                {
                    while (streamReader.Peek() >= 0)
                    {
                        string line = streamReader.ReadLine();
                        fileLines.Add(line);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException("ReadLinesFromFile::Exception occurred while reading the file ", ex);
            }

            return fileLines;
        }

        /// <summary>
        /// Reads fields 0, 1, 2, 3 and 5 of a tilde-split step line; the saved progress in field 4
        /// is ignored and reset to 0. A blank task field becomes -1, which validation rejects. A
        /// line with fewer than six fields throws an index exception for the caller's catch.
        /// </summary>
        private BatchItem CreateBatchItem(string batchItemData, int stepNo = 0)
        {
            var itemData = batchItemData.Split('~');
            var item = new BatchItem(ResourceProvider, itemData[0]);
            item.StepNo = stepNo;
            item.SelectedTask = !string.IsNullOrWhiteSpace(itemData[1]) ? Convert.ToInt16(itemData[1]) : -1;
            item.Parameter = itemData[2];
            item.Time = itemData[3];
            item.ProgressValue = 0;
            item.Result = itemData[5];
            return item;
        }

        /// <summary>
        /// Renumbers steps from 1 in list order and sums their times the way ReIntializeBatchItems
        /// does. It keeps each step's current Time instead of the task defaults, and blank times
        /// count as zero.
        /// </summary>
        private void UpdateEstimatedTimeAndStep()
        {
            int hour = 0;
            int min = 0;
            var itemNo = 1;
            foreach (BatchItem item in _BatchItems)
            {
                item.StepNo = itemNo;
                hour += !string.IsNullOrWhiteSpace(item.Time) ? Convert.ToInt16(item.Time.Split(':')[0]) : 0;
                min += !string.IsNullOrWhiteSpace(item.Time) ? Convert.ToInt16(item.Time.Split(':')[1]) : 0;
                hour += min / 60;
                min %= 60;
                itemNo++;
            }
            EstimatedTime = string.Format("{0}:{1:00}", hour, min);
        }

        #endregion Private Methods

        #region public Methods

        /// <summary>
        /// Only index 0 does anything. The selected step is replaced by the steps of a chosen macro
        /// file, each given the replaced step's tag, and the first of them is selected. A cancelled
        /// dialog or a load error resets the selected step's task to -1 and clears its Time. Steps
        /// are renumbered in every case.
        /// </summary>
        public void LoadTask(int index = -1)
        {
            try
            {
                if (index == 0)
                {
                    Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
                    openFileDialog.Filter = "Macro File(*.dlm)|*.dlm";
                    if (openFileDialog.ShowDialog().Value && !string.IsNullOrEmpty(openFileDialog.FileName))
                    {
                        List<string> fileLines = ReadLinesFromFile(openFileDialog.FileName);
                        if (fileLines.Count > 0)
                        {
                            // Skips the macro file's three header lines; its description and
                            // report settings are not used.
                            fileLines.RemoveRange(0, 3);
                            var itemsToAdd = new List<BatchItem>();
                            fileLines.ForEach(batchItemData =>
                            {
                                if (string.IsNullOrWhiteSpace(batchItemData))
                                {
                                    return;
                                }
                                itemsToAdd.Add(CreateBatchItem(batchItemData, 0));
                            });
                            if (itemsToAdd.Count > 0)
                            {
                                var selectedIndex = _BatchItems.IndexOf(_SelectedBatchItem);
                                var tag = _SelectedBatchItem.Tag;
                                BatchItems.Remove(_SelectedBatchItem);
                                var rowIndex = selectedIndex;
                                itemsToAdd.ForEach(batchItem =>
                                {
                                    batchItem.Tag = tag;
                                    BatchItems.Insert(rowIndex++, batchItem);

                                });
                                SelectedBatchItem = _BatchItems[selectedIndex];
                            }
                        }
                    }
                    else
                    {
                        _SelectedBatchItem.SelectedTask = -1;
                        _SelectedBatchItem.Time = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException("LoadTask::Exception occurred while loading the macro file ", ex);
                _SelectedBatchItem.SelectedTask = -1;
                _SelectedBatchItem.Time = string.Empty;
            }
            UpdateEstimatedTimeAndStep();
        }

        internal void HandleParameter(int batchItemSelectedTask)
        {
            if (batchItemSelectedTask == (int)Tasks.ExtractDeviceInfo)
            {
                var filePath = string.Empty;
                var isSaved = SaveDiaLog(out filePath);
                if (!isSaved || string.IsNullOrEmpty(filePath))
                {
                    return;
                }
                _SelectedBatchItem.Parameter = filePath;
            }

            if (batchItemSelectedTask == (int)Tasks.PrintDiagnosticReport)
            {
                _SelectedBatchItem.PrintConfigData.InitilizeData(_SelectedBatchItem.Parameter);
                PrintConfigurationDialog printConfigurationDialog = new PrintConfigurationDialog(UnityContainer, EventAggregator, ResourceProvider, _SelectedBatchItem.PrintConfigData, true);
                if (printConfigurationDialog.ViewModel != null && !printConfigurationDialog.ViewModel.IsSaved)
                {
                    return;
                }

                if (_SelectedBatchItem.PrintConfigData != null)
                {
                    var parameter = string.Empty;
                    if (_SelectedBatchItem.PrintConfigData.IsPrintTo)
                    {
                        parameter = "Print";
                    }

                    if (_SelectedBatchItem.PrintConfigData.IsSaveAs)
                    {
                        parameter += string.Format(", Save, {0}, {1}, {2}", _SelectedBatchItem.PrintConfigData.FileName, _SelectedBatchItem.PrintConfigData.FilePath, _SelectedBatchItem.PrintConfigData.Printer);
                        parameter = parameter.Trim();
                    }

                    _SelectedBatchItem.Parameter = parameter;
                }
                printConfigurationDialog.Dispose();
                printConfigurationDialog = null;
            }
        }

        /// <summary>
        /// Proposes "&lt;tag&gt;_ExtractConfig_&lt;timestamp&gt;.dxf" on the desktop, with the
        /// timestamp in dd_MMM_yyyy__HH_mm_ss form. Returns false when cancelled; the file name is
        /// passed out either way.
        /// </summary>
        private bool SaveDiaLog(out string fileName)
        {
            var isSaved = true;
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            saveFileDialog.FileName = _SelectedBatchItem.Tag + "_ExtractConfig_" + DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ".dxf";
            saveFileDialog.DefaultExt = ".dxf";
            saveFileDialog.Filter = "Device Information(*.dxf)|*.dxf";
            if (!saveFileDialog.ShowDialog().Value)
            {
                isSaved = false;
            }
            fileName = saveFileDialog.FileName;
            return isSaved;
        }

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Detaches Close and Refresh and stops the timer before aborting the batch and progress
        /// threads. It then empties and drops both item lists, cancels and disposes any running
        /// task model and drops the device reference before the base class disposes.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                this.Close = null;
                this.Refresh = null;
                if (_Timer != null)
                {
                    _Timer.Stop();
                    _Timer.Dispose();
                    _Timer = null;
                }

                if (_BatchThread != null)
                {
                    if (_BatchThread.IsAlive)
                    {
                        _BatchThread.Interrupt();
                        _BatchThread.Abort();
                    }
                    _BatchThread = null;
                }

                if (_ProgressThread != null)
                {
                    if (_ProgressThread.IsAlive)
                    {
                        _ProgressThread.Interrupt();
                        _ProgressThread.Abort();
                    }
                    _ProgressThread = null;
                }

                if (_ClipBoardItems != null)
                {
                    _ClipBoardItems.Clear();
                    _ClipBoardItems = null;
                }

                if (_BatchItems != null)
                {
                    _BatchItems.Clear();
                    _BatchItems = null;
                }
                if (_ExecuteTaskModel != null)
                {
                    _ExecuteTaskModel.CancelTask();
                    _ExecuteTaskModel.Dispose();
                    _ExecuteTaskModel = null;
                }

                if (_Device != null)
                {
                    _Device = null;
                }
            }
            base.Dispose(isDisposable);
        }

        #endregion
    }
}
