/*
 * Holds the state of one batch step for data binding: step number, one or more comma-separated
 * tags, the chosen task, its expected run time and interval, and a parameter string. Every
 * property change goes through the base OnPropertyChanged. Setting Tag or SelectedTask
 * recalculates Time and Interval through UpdateTaskTime. UpdateParameter turns a Printconfig
 * parameter string into the shared PrintConfigData, and clears the parameter for tasks that take
 * none. IsValidPrintConfig then checks that the parsed print settings name a complete target.
 */
using DPI;
using DPI.Core;
using DPI.Data;
using DPI.FF;
using DPI.Localization;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace PRINENOR.Controls
{
    public class BatchItem : DPIBase
    {
        #region Private Members
        private int _StepNo;
        /// <summary>
        /// Holds several tags separated by commas; the Tag getter and UpdateTaskTime both split it
        /// on ','.
        /// </summary>
        private string _Tag = string.Empty;
        private string _Result = string.Empty;
        private string _Parameter = string.Empty;
        private ObservableCollection<string> _TaskList;
        private double _ProgressValue;
        /// <summary>
        /// Compared with TaskTypes values cast to int, not with TaskList positions; -1 means no
        /// task, and UpdateTaskTime then leaves Time and Interval unchanged.
        /// </summary>
        private int _SelectedTask;
        /// <summary>
        /// Text in minutes:seconds form, such as "1:30".
        /// </summary>
        private string _Time;
        private int _Interval;
        private PrintConfigData _PrintConfigData = null;
        private bool _IsConcurrentTag;
        #endregion Private Members
        #region Public Members
        public int StepNo
        {
            get { return _StepNo; }
            set
            {
                _StepNo = value;
                OnPropertyChanged("StepNo");
            }
        }
        public string Tag
        {
            get
            {
                // A comma means several tags. This getter only ever sets the flag to true, so
                // removing the comma later does not clear IsConcurrentTag here.
                if (!string.IsNullOrEmpty(_Tag) && _Tag.Contains(','))
                {
                    IsConcurrentTag = true;
                }
                return _Tag;
            }
            set
            {
                _Tag = value;
                // Runs before the notification, so for a Print task Time already reflects the new
                // number of tags.
                UpdateTaskTime();

                if (_PrintConfigData == null)
                {
                    // Uses the property setter, so no change notification is raised for
                    // PrintConfigData.
                    PrintConfigData = new PrintConfigData(_Tag);
                }
                this._PrintConfigData.UpdateFileName(_Tag, true);
                OnPropertyChanged("Tag");
            }
        }
        public ObservableCollection<string> TaskList
        {
            get { return _TaskList; }
            set
            {
                _TaskList = value;
                OnPropertyChanged("TaskList");
            }
        }
        public double ProgressValue
        {
            get { return _ProgressValue; }
            set
            {
                _ProgressValue = value;
                OnPropertyChanged("ProgressValue");
            }
        }
        public string Result
        {
            get
            {
                return _Result;
            }
            set
            {
                if (!string.IsNullOrEmpty(value) && value.Contains(" "))
                {
                    // An empty separator array makes TrimEnd remove trailing whitespace, so "OK  "
                    // becomes "OK". Values with no space at all skip the trim.
                    value = value.TrimEnd(new char[] { });
                }
                _Result = value;
                OnPropertyChanged("Result");
            }
        }
        public int SelectedTask
        {
            get { return _SelectedTask; }
            set
            {
                _SelectedTask = value;
                // Time and Interval are set first, then UpdateParameter runs, which clears
                // Parameter for any task other than Printconfig and AutotuningAdvance.
                UpdateTaskTime();
                UpdateParameter();
                OnPropertyChanged("SelectedTask");
            }
        }
        public string Time
        {
            get { return _Time; }
            set
            {
                _Time = value;
                OnPropertyChanged("Time");
            }
        }
        public string Parameter
        {
            get
            {
                // Every read of a non-empty Parameter parses it again, so PrintConfigData is
                // refreshed, or the value cleared, on each read.
                if (!string.IsNullOrEmpty(_Parameter))
                {
                    UpdateParameter();
                }
                return _Parameter;
            }
            set
            {
                _Parameter = value;
                UpdateParameter();
                OnPropertyChanged("Parameter");
            }
        }
        public int Interval
        {
            get { return _Interval; }
            set
            {
                _Interval = value;
                OnPropertyChanged("Interval");
            }
        }
        public PrintConfigData PrintConfigData
        {
            get
            {
                return _PrintConfigData;
            }
            set
            {
                _PrintConfigData = value;
            }
        }
        public bool IsConcurrentTag
        {
            get { return _IsConcurrentTag; }
            set { _IsConcurrentTag = value; OnPropertyChanged("IsConcurrentTag"); }
        }
        #endregion Public Members
        #region Constructor
        /// <summary>
        /// The fields are assigned directly, so Tag's setter logic does not run; PrintConfigData is
        /// built from the initial tag. Setting SelectedTask to -1 through the property leaves Time
        /// null, because UpdateTaskTime returns early and _Parameter is still empty.
        /// </summary>
        public BatchItem(IResourceProvider resourceProvider, string tag = "")
        {
            _Tag = tag;
            _PrintConfigData = new PrintConfigData(_Tag);
            _TaskList = new ObservableCollection<string>();
            string task = resourceProvider.GetString("res_" + TaskTypes.ExtractDeviceInfo.ToString());
            _TaskList.Add(task);
            task = ResourceProvider.GetString("res_" + TaskTypes.ReadMaxTorque.ToString());
            _TaskList.Add(task);
            SelectedTask = -1;
        }
        #endregion Constructor
        #region Private Method
        private void UpdateTaskTime()
        {
            if (_SelectedTask == -1) return; //Dont update any parameter

            switch (_SelectedTask)
            {
                case (int)TaskTypes.ExtractDeviceInfo:
                    Time = "5:00"; Interval = 10;
                    break;
                case (int)TaskTypes.Print:
                    // Several tags get 30 seconds each. For "A,B,C" the count is 3, giving 90
                    // seconds, so 90/60 = 1 and 90%60 = 30 produce "1:30" with Interval 10. A
                    // single or empty tag falls back to "0:30" with Interval 30.
                    if (!string.IsNullOrWhiteSpace(_Tag) && _Tag.Split(new Char[] { ',' }).Count() > 1)
                    {
                        Time = String.Format("{0}:{1:00}", (_Tag.Split(new Char[] { ',' }).Count() * 30) / 60, (_Tag.Split(new Char[] { ',' }).Count() * 30) % 60);
                        Interval = 10;
                    }
                    else
                    {
                        Time = "0:30"; Interval = 30;
                    }
                    break;
                case (int)TaskTypes.Printconfig:
                    Time = "1:30";
                    Interval = 10;
                    break;
                case (int)TaskTypes.Concurrent:
                    Time = "0:10"; Interval = 30;
                    break;
                case (int)TaskTypes.ReadMaxTorque:
                    Time = "0:05";
                    Interval = 30;
                    break;
                case (int)TaskTypes.AutotuningAdvance:
                    Time = "75:00";
                    Interval = 300;
                    break;
                case (int)TaskTypes.ValveSignaturing:
                    Time = "0:30"; Interval = 80; break;
                case (int)TaskTypes.PartialStrokeTest:
                    Time = "0:30"; Interval = 80; break;
                case (int)TaskTypes.StepResponseTest:
                    Time = "0:30"; Interval = 80; break;
                default:
                    Time = "0:00"; Interval = 10;
                    break;
            }
        }
        private void UpdateParameter()
        {
            // A Printconfig parameter lists fields by position: print-to flag, save-as flag, file
            // name, file path, printer. A flag counts as set when its field is non-blank. For
            // "P,,,,Printer1", IsPrintTo is true, IsSaveAs is false and Printer is "Printer1".
            if (!string.IsNullOrEmpty(_Parameter) && _SelectedTask == (int)TaskTypes.Printconfig)
            {
                string[] parms = _Parameter.Split(new Char[] { ',' });
                _PrintConfigData.IsPrintTo = !string.IsNullOrEmpty(parms[0].Trim()) ? true : false;

                // With fewer than five fields only IsPrintTo is updated, and the other print
                // settings keep their previous values.
                if (parms.Length >= 5)
                {
                    _PrintConfigData.IsSaveAs = !string.IsNullOrEmpty(parms[1].Trim()) ? true : false;
                    _PrintConfigData.FileName = parms[2].Trim();
                    _PrintConfigData.FilePath = parms[3].Trim();
                    _PrintConfigData.Printer = parms[4].Trim();
                    // An existing FileType is kept; only an empty one receives the PDF default.
                    _PrintConfigData.FileType = string.IsNullOrEmpty(_PrintConfigData.FileType) ? "PDF Document (*.pdf)" : _PrintConfigData.FileType;
                }
            }
            else if (!string.IsNullOrEmpty(_Parameter) && _SelectedTask == (int)TaskTypes.AutotuningAdvance)
            {
            }
            else
            {
                if (_SelectedTask != (int)TaskTypes.Printconfig && _SelectedTask != (int)TaskTypes.AutotuningAdvance)
                {
                    if (!string.IsNullOrEmpty(_Parameter))
                    {
                        // Goes through the setter, which calls this method again; that nested call
                        // stops because _Parameter is now empty.
                        Parameter = string.Empty;
                    }
                }
            }
        }
        #endregion Private Method

        #region Internal Methods

        /// <summary>
        /// At least one of print-to or save-as is required. Print-to also needs a non-blank
        /// printer, and save-as needs a non-blank file name, path and type.
        /// </summary>
        internal bool IsValidPrintConfig()
        {
            if (_PrintConfigData == null || (!this._PrintConfigData.IsPrintTo && !this._PrintConfigData.IsSaveAs))
            {
                return false;
            }
            else
            {
                if (this._PrintConfigData.IsPrintTo && string.IsNullOrWhiteSpace(this._PrintConfigData.Printer))
                {
                    return false;
                }

                if (this._PrintConfigData.IsSaveAs)
                {
                    if (string.IsNullOrWhiteSpace(this._PrintConfigData.FileName) || string.IsNullOrWhiteSpace(this._PrintConfigData.FilePath) || string.IsNullOrWhiteSpace(this._PrintConfigData.FileType))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion Internal Methods
    }
}
