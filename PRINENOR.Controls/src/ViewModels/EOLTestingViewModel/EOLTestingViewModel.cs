/*
 * Loads a device's parameter definition from an XML .ini file that is checked against an XSD
 * schema. It then imports key=value .cfg files into those parameters, with range checks and status
 * colors, and exports the current values back to .cfg. Each long operation uses the same pattern:
 * a public method builds a BackgroundWorker, shows a VAProgressWindow through the UI dispatcher
 * and starts the worker; the DoWork handler does the file work and sets a boolean Result; the
 * completed handler logs or reports that result, closes the window, and unhooks and disposes the
 * worker. All operations share the single _bgThread and _progressWindow fields, so one must finish
 * before the next starts. The INI load has to come first, because import, export and the save
 * dialog all read the UPLOADER that it deserializes into Uploaderobj.
 */
using DPI;
using DPI.Data;
using DPI.Localization;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace PRINENOR.Controls.ViewModels.EOLTestingViewModel
{
    public partial class EOLTestingViewModel : INotifyPropertyChanged
    {
        #region Private Variable(s)
        /// <summary>
        /// The one worker for whichever operation is running; each completed handler unhooks its
        /// own handlers, disposes it and sets it to null.
        /// </summary>
        BackgroundWorker _bgThread;
        /// <summary>
        /// Created on the UI thread inside Dispatcher.Invoke and attached to _bgThread; each
        /// completed handler closes and disposes it.
        /// </summary>
        VAProgressWindow _progressWindow;
        ProgressInformation _progressInfo;
        double _progressInterval;

        private DPI.UI.IDPIContainer _container;
        private IEventAggregator _eventAggregator;
        private IResourceProvider _resourceProvider;
        PRINENOR.Controls.Views.WriteOpeartionWindow showWriteFailObjects;

        List<UPLOADERGROUPOBJECT> _errorReportParameterList;
        List<UPLOADERGROUPOBJECT> _configurationReportParameterList;
        int _readAfterWriteParameterCount;
        List<ObjectInfo> _writeFailureObjectList;

        #endregion

        #region Public Properties

        private DeviceUI _device;
        /// <summary>
        /// Stored directly by the constructor, which raises no change notification; later
        /// assignments through this setter do raise one.
        /// </summary>
        public DeviceUI Device
        {
            get { return this._device; }
            set
            {
                this._device = value;
                this.OnPropertyRaised("Device");
            }
        }

        /// <summary>
        /// Holds the deserialized .ini content: GROUP_LIST of groups with OBJECT_LIST entries, plus
        /// DEVICE_TYPE, REVISION and USE_CURRENTDATE. LoadDataFromXML sets it from the worker
        /// thread, so PropertyChanged is raised there.
        /// </summary>
        private UPLOADER _uploaderobj;
        public UPLOADER Uploaderobj
        {
            get { return this._uploaderobj; }
            set
            {
                this._uploaderobj = value;
                this.OnPropertyRaised("Uploaderobj");
            }
        }

        private string _operaterID;
        /// <summary>
        /// Set from the first XTERS232 preference entry or from the Bluetooth device identity
        /// during the INI load, and again by UpdateOperatorID.
        /// </summary>
        public string OperaterID
        {
            get { return this._operaterID; }
            set
            {
                this._operaterID = value;
                this.OnPropertyRaised("OperaterID");
            }
        }

        private string _preferenceSettingBaudRate;
        /// <summary>
        /// Holds the baud rate text from the XTERS232 setting whose ComPort matches the device's
        /// PORT identity, or "115200" for the Bluetooth fallback.
        /// </summary>
        public string PreferenceSettingBaudRate
        {
            get { return this._preferenceSettingBaudRate; }
            set
            {
                this._preferenceSettingBaudRate = value;
                this.OnPropertyRaised("PreferenceSettingBaudRate");
            }
        }



        /// <summary>
        /// PrepareSearchList rebuilds these as new, sorted instances on each INI load; being
        /// auto-properties, they raise no PropertyChanged when replaced.
        /// </summary>
        public ObservableCollection<short> ObjectIDList { get; set; }
        public ObservableCollection<string> ObjectNameList { get; set; }
        public ObservableCollection<string> ObjectDatasetBgList { get; set; }

        public bool IsWriteOperationCompleted { get; set; }
        #endregion

        #region Private Variable(s)

        /// <summary>
        /// Shared between ValidateSchema, which resets it to true, and ValidationCallBack, which
        /// clears it on any validation event raised while the reader runs.
        /// </summary>
        private bool _isXMLValid = true;
        /// <summary>
        /// Receives the file name without its directory whenever Uploaderobj is non-null after an
        /// INI load attempt.
        /// </summary>
        private string _iniFileName = string.Empty;


        #endregion


        /// <summary>
        /// Only stores the dependencies. The completion handlers use _device.ResourceProvider for
        /// their message boxes, so device must not be null for any operation here.
        /// </summary>
        public EOLTestingViewModel(DPI.UI.IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, DeviceUI device)
        {
            _container = unityContainer;
            _eventAggregator = eventAggregator;
            _resourceProvider = resourceProvider;
            _device = device;
        }

        #region Property Changed Event Handlers
        /// <summary>
        /// Mapped to the implemented PropertyChanged event from the INotfiyPropertyChanged interface.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event for the given property.
        /// </summary>
        /// <param name="propertyname">The name of the changed property.</param>
        private void OnPropertyRaised(string propertyname)
        {
            // The event fires only when at least one handler is attached; with none, setting a
            // property just stores the value.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
            }
        }
        #endregion


        #region Import Configuartion
        /// <summary>
        /// Starts the .cfg import, passing fileName as the worker argument; the worker reads it
        /// back from e.Argument.
        /// </summary>
        public void CreateBGThreadForCFG(string fileName)
        {
            // Cancellation support is enabled so that the completed handler's CancelAsync call is
            // allowed; BackgroundWorker throws on CancelAsync when this is false.
            _bgThread = new BackgroundWorker();
            _bgThread.WorkerSupportsCancellation = true;
            _bgThread.DoWork += OnDoWork_ReadCFGFile;
            _bgThread.RunWorkerCompleted += OnWorkCompleted_ReadCFGCompleted;

            // Invoke blocks the caller until the lambda has run on the UI thread. The window is
            // therefore created there, and the worker is started from the UI context.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                _progressWindow = new VAProgressWindow(_container);
                _progressWindow.AutoClose = true;
                _progressWindow.AttachWorker(_bgThread);
                _progressWindow.Information = _device.ResourceProvider.GetString("res_LoadingFile");
                // Because RunWorkerAsync is called on the UI thread, RunWorkerCompleted is raised
                // back on that thread, so the completed handler can show message boxes and close
                // the window directly. The worker is attached to the window before it starts.
                _bgThread.RunWorkerAsync(fileName);
                _progressWindow.ShowProgress(ProgressType.Small);
            });
        }

        /// <summary>
        /// Runs on the worker thread. If IsFileValid passes, each "ID=value" line is matched by ID
        /// against the objects in GROUP_LIST, and the value is transformed, range-checked and
        /// stored in VALUE, CONFIGFILEVALUE and BGCOLOR. An import stamp is then appended to the
        /// same file, and every object that got no line is cleared. Result is true when the file
        /// passed IsFileValid, even if no line matched an object.
        /// </summary>
        private void OnDoWork_ReadCFGFile(object sender, DoWorkEventArgs e)
        {
            string fileName = Convert.ToString(e.Argument);
            // Reset to false for each matched object at the start of its processing, so the flag
            // only ever describes the current line.
            bool _isConfigFileObjValueOutOfRange = false;

            bool isFileValid = IsFileValid(fileName);

            if (isFileValid)
            {
                string objectID;
                string val;
                string[] strValues;
                // IDs of objects that received a value. After the loop, any object whose ID is
                // absent here has its values cleared.
                List<int> configuredObjIDList = new List<int>();

                using (StreamReader sr = new StreamReader(fileName))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        // Only the first two pieces are used, so "12=a=b" gives ID "12" and value
                        // "a". Lines without '=' yield one piece and are skipped. This includes
                        // the stamp lines appended by an earlier import, as long as they contain
                        // no '=' themselves.
                        strValues = line.Split('=');
                        if (strValues != null && strValues.Length > 1)
                        {
                            objectID = strValues[0].Trim();
                            val = strValues[1].Trim();

                            foreach (var group in _uploaderobj.GROUP_LIST)
                            {
                                bool isObjectValueEnum = false;
                                // Convert.ToInt16 throws for a non-numeric or out-of-range ID,
                                // such as "abc=1" or "40000=1". IsFileValid does not check this,
                                // so the exception ends the worker and reaches the completed
                                // handler as e.Error.
                                var selectedObject = group.OBJECT_LIST.Where(item => item.ID == Convert.ToInt16(objectID)).FirstOrDefault();

                                if (selectedObject != null)
                                {
                                    _isConfigFileObjValueOutOfRange = false;

                                    configuredObjIDList.Add(Convert.ToInt16(objectID));

                                    if (!string.IsNullOrEmpty(selectedObject.READ_CFG))
                                    {
                                        DataTable dt = new DataTable();
                                        // READ_CFG is an expression in which every "N" is replaced
                                        // by the raw value and evaluated by DataTable.Compute. For
                                        // example, "N*10" with value "5" becomes "5*10", so val is
                                        // "50" for all later checks.
                                        val = Convert.ToString(dt.Compute(Convert.ToString(selectedObject.READ_CFG).Replace("N", val), ""));
                                    }

                                    // The enum branch is chosen only when both ENUM_LIST and a
                                    // non-empty EnumDictionary exist. The non-empty check is what
                                    // keeps First() below from throwing.
                                    if (!string.IsNullOrEmpty(selectedObject.ENUM_LIST) && selectedObject.EnumDictionary != null && selectedObject.EnumDictionary.Count > 0)
                                    {
                                        bool enumValueAsBool;
                                        // Enum value could be false/true or 0/1.
                                        if (Boolean.TryParse(val, out enumValueAsBool) == true)
                                        {
                                            // A boolean is turned into "1" or "0" before lookup.
                                            // For example, "true" becomes "1"; if "1" is a key,
                                            // VALUE takes the mapped text, otherwise VALUE stays
                                            // "1".
                                            string enumValue = Convert.ToInt16(enumValueAsBool).ToString();
                                            if (selectedObject.EnumDictionary.ContainsKey(enumValue))
                                            {
                                                selectedObject.VALUE = selectedObject.EnumDictionary[enumValue];
                                                val = selectedObject.VALUE;

                                                selectedObject.CONFIGFILEVALUE = val;
                                                isObjectValueEnum = true;

                                            }
                                            else
                                            {
                                                selectedObject.VALUE = enumValue;
                                                val = selectedObject.VALUE;
                                            }

                                        }
                                        else
                                        {
                                            // The text is used directly as a key: on a hit,
                                            // CONFIGFILEVALUE keeps the key and VALUE gets the
                                            // mapped text. On a miss, VALUE falls back to the
                                            // DEFAULT_VALUE mapping or to the first entry, while
                                            // val keeps the raw text for the range check and
                                            // CONFIGFILEVALUE.
                                            if (selectedObject.EnumDictionary.ContainsKey(val))
                                            {
                                                selectedObject.VALUE = selectedObject.EnumDictionary[val];

                                                selectedObject.CONFIGFILEVALUE = val;
                                                val = selectedObject.VALUE;
                                                isObjectValueEnum = true;
                                            }
                                            else if (selectedObject.EnumDictionary.ContainsKey(selectedObject.DEFAULT_VALUE))
                                            {
                                                selectedObject.VALUE = selectedObject.EnumDictionary[selectedObject.DEFAULT_VALUE];
                                            }
                                            else
                                            {
                                                selectedObject.VALUE = selectedObject.EnumDictionary.First().Value;
                                            }
                                        }

                                        //Validate enum and boolean values with Min and Max value
                                        int min, max, valInt;
                                        // Applies only to values that matched no key, and only
                                        // when MIN, MAX and the value all parse as integers.
                                        // Example: "7" with MIN "0" and MAX "3" falls back to the
                                        // default mapping and is flagged because 7 > 3.
                                        // Non-numeric text such as "abc" is never flagged.
                                        if (!isObjectValueEnum && int.TryParse(selectedObject.MIN, out min) && int.TryParse(selectedObject.MAX, out max)
                                            && int.TryParse(val, out valInt))
                                        {
                                            if (valInt < min || valInt > max)
                                            {
                                                _isConfigFileObjValueOutOfRange = true;
                                            }
                                        }
                                    }
                                    else if (selectedObject.TYPE.Equals(EOL_SupportedDataTypes.STRING.ToString(), StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        // Strings longer than SIZE are cut to SIZE characters:
                                        // with SIZE 4, "ABCDEF" becomes "ABCD". CONFIGFILEVALUE
                                        // then also holds the cut text.
                                        if (val.Length > selectedObject.SIZE)
                                        {
                                            selectedObject.VALUE = val.Substring(0, (int)selectedObject.SIZE);
                                        }
                                        else
                                        {
                                            selectedObject.VALUE = val;
                                        }
                                        val = selectedObject.VALUE;
                                    }
                                    else
                                    {
                                        int scalingFactor;

                                        //Validate object value with MIN and MAX value for int and double datatype
                                        if (int.TryParse(selectedObject.SCALING_FACTOR, out scalingFactor) && scalingFactor > 0)
                                        {
                                            double numberval;
                                            double.TryParse(val, NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"), out numberval);

                                            double minValue;
                                            double.TryParse(selectedObject.MIN, NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"), out minValue);

                                            double maxValue;
                                            double.TryParse(selectedObject.MAX, NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"), out maxValue);

                                            // Example: MIN "0", MAX "100", value "150" is out of
                                            // range, so VALUE gets the default while
                                            // CONFIGFILEVALUE keeps "150". A value of "50" is in
                                            // range and is stored by Convert.ToString, which
                                            // formats in the current culture.
                                            if (numberval < minValue || numberval > maxValue)
                                            {
                                                _isConfigFileObjValueOutOfRange = true;
                                                double defaultValue, formattedvalue;
                                                var doubleDefaultValue = double.TryParse(selectedObject.DEFAULT_VALUE, NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"), out defaultValue);
                                                // The default is parsed as en-US, formatted with "R"
                                                // in the current culture, then parsed back. For
                                                // example, under a comma-decimal culture "12.5"
                                                // becomes 12.5, and VALUE then holds "12,5". The raw
                                                // DEFAULT_VALUE text is kept only when the
                                                // separators match or a parse fails.
                                                var doubleFormattedDefaultValue = double.TryParse(defaultValue.ToString("R", CultureInfo.CurrentCulture), NumberStyles.Any, CultureInfo.CurrentCulture, out formattedvalue);

                                                // Under a culture that uses "." as its decimal
                                                // separator, the raw DEFAULT_VALUE text is stored
                                                // without conversion.
                                                if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator != CultureInfo.GetCultureInfo("en-US").NumberFormat.NumberDecimalSeparator
                                                    && doubleDefaultValue && doubleFormattedDefaultValue)
                                                {
                                                    selectedObject.VALUE = Convert.ToString(formattedvalue);
                                                }
                                                else
                                                {
                                                    selectedObject.VALUE = selectedObject.DEFAULT_VALUE;
                                                }
                                            }
                                            else
                                            {
                                                selectedObject.VALUE = Convert.ToString(numberval);
                                            }
                                        }
                                        //Validate object value with MIN and MAX value for DATE and TIME datatype
                                        else if (selectedObject.TYPE.Equals(EOL_SupportedDataTypes.DATE.ToString(), StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            DateTime minValue;
                                            // Dates must use the exact dd-MMM-yyyy pattern with
                                            // English month abbreviations. A failed parse yields
                                            // DateTime.MinValue, so a malformed value lies below
                                            // any parsed MIN and is replaced by the default and
                                            // flagged.
                                            DateTime.TryParseExact(selectedObject.MIN, "dd-MMM-yyyy", CultureInfo.GetCultureInfo("en-US"), DateTimeStyles.None, out minValue);

                                            DateTime maxValue;
                                            DateTime.TryParseExact(selectedObject.MAX, "dd-MMM-yyyy", CultureInfo.GetCultureInfo("en-US"), DateTimeStyles.None, out maxValue);

                                            DateTime selectedValue;
                                            DateTime.TryParseExact(val, "dd-MMM-yyyy", CultureInfo.GetCultureInfo("en-US"), DateTimeStyles.None, out selectedValue);

                                            if (selectedValue < minValue || selectedValue > maxValue)
                                            {
                                                selectedObject.VALUE = selectedObject.DEFAULT_VALUE;
                                                _isConfigFileObjValueOutOfRange = true;
                                            }
                                            else
                                            {
                                                selectedObject.VALUE = val;
                                            }
                                        }
                                        else if (selectedObject.TYPE.Equals(EOL_SupportedDataTypes.TIME.ToString(), StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            TimeSpan minValue;
                                            // TimeSpan.TryParse uses the current culture, and a
                                            // failed parse yields TimeSpan.Zero, which is then
                                            // compared like any other value.
                                            TimeSpan.TryParse(selectedObject.MIN, out minValue);

                                            TimeSpan maxValue;
                                            TimeSpan.TryParse(selectedObject.MAX, out maxValue);

                                            TimeSpan selectedValue;
                                            TimeSpan.TryParse(val, out selectedValue);

                                            if (selectedValue < minValue || selectedValue > maxValue)
                                            {
                                                selectedObject.VALUE = selectedObject.DEFAULT_VALUE;
                                                _isConfigFileObjValueOutOfRange = true;
                                            }
                                            else
                                            {
                                                selectedObject.VALUE = val;
                                            }
                                        }
                                        else
                                        {
                                            // Types other than enum, string, scaled number, DATE
                                            // and TIME are stored unchanged and are never flagged
                                            // out of range.
                                            selectedObject.VALUE = val;
                                        }
                                    }               //End -Else

                                    //Update the config value 
                                    if (!isObjectValueEnum)
                                    {
                                        selectedObject.CONFIGFILEVALUE = val;
                                    }

                                    //Update the BGColor
                                    if (_isConfigFileObjValueOutOfRange)
                                    {
                                        // "#FFFF00" marks a value that failed its range check. The
                                        // same color is given below to objects the file did not
                                        // mention, while "#E8F0FF" marks an accepted value.
                                        selectedObject.BGCOLOR = "#FFFF00";
                                    }
                                    else
                                    {
                                        selectedObject.BGCOLOR = "#E8F0FF";
                                    }
                                    // Stops at the first group that holds the ID, so an ID that
                                    // appears in several groups only updates the object in the
                                    // earliest group.
                                    break;
                                }
                            }//End- foreach (var group in _uploaderobj.GROUP_LIST)
                        }//End -if (strValues != null && strValues.Length > 1)           
                    }//End-While
                }//End-Using

                // Adding the Configured File Comment
                using (StreamWriter logAppndr = new StreamWriter(fileName, true))
                {
                    logAppndr.WriteLine();
                    logAppndr.WriteLine();
                    logAppndr.WriteLine("******************************************");
                    logAppndr.WriteLine("File acquired on " + DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt", CultureInfo.InvariantCulture));
                    logAppndr.WriteLine("******************************************");
                    logAppndr.WriteLine();
                    logAppndr.WriteLine("§ " + _device.ResourceProvider.GetString("res_DCMlinkEOL") + " §");
                    logAppndr.Close();
                }

                // -206 is always counted as configured, so that object keeps its VALUE and color
                // even when the file has no line for it.
                if (configuredObjIDList != null && !configuredObjIDList.Contains(-206))
                {
                    configuredObjIDList.Add(-206);
                }

                // Objects listed under USE_CURRENTDATE are also kept. SetCurrentSystemDate set
                // their DEFAULT_VALUE to today when the INI was loaded.
                if (configuredObjIDList != null && _uploaderobj.USE_CURRENTDATE != null && _uploaderobj.USE_CURRENTDATE.PARAMETERLIST != null)
                {
                    foreach (var item in _uploaderobj.USE_CURRENTDATE.PARAMETERLIST)
                    {
                        configuredObjIDList.Add((int)item.ID);
                    }
                }

                // Every object not listed loses VALUE and CONFIGFILEVALUE and is colored
                // "#FFFF00". All objects have their pass and failure indicators hidden, which
                // resets the results shown by any earlier read. Matching is by ID only, so a
                // listed ID protects every object that shares it in any group.
                foreach (var group in _uploaderobj.GROUP_LIST)
                {
                    foreach (var obj in group.OBJECT_LIST)
                    {
                        if (!configuredObjIDList.Contains(obj.ID))
                        {
                            obj.CONFIGFILEVALUE = null;
                            obj.VALUE = null;
                            obj.BGCOLOR = "#FFFF00";
                        }

                        obj.ShowPassStatus = false;
                        obj.ShowFailureStatus = false;
                    }
                }

                e.Result = true;
            }//End isFileValid

            else
            {
                e.Result = false;
            }
        }

        /// <summary>
        /// A file counts as valid when at least one non-empty line contains '='. For example, a
        /// file of only blank lines, or a missing file (the exception is logged), returns false.
        /// Lines made only of spaces count as non-empty.
        /// </summary>
        private bool IsFileValid(string fileName)
        {
            bool isFileValid = false;
            try
            {
                int objectCount = 0;
                int validRecordCount = 0;

                using (StreamReader sr = new StreamReader(fileName))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        if (!string.IsNullOrEmpty(line))
                        {
                            if (line.Contains("="))
                            {
                                validRecordCount++;
                            }
                            objectCount++;
                        }
                    }
                }

                if (objectCount > 0 && validRecordCount > 0 && objectCount >= validRecordCount)
                {
                    isFileValid = true;
                }
            }
            catch (Exception ex)
            {

                Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while reading the configuration file. Error Message: " + ex.Message);

            }
            return isFileValid;
        }


        /// <summary>
        /// Runs on the UI thread. An exception from the worker is only logged, with no message box.
        /// e.Result is read only when Error is null, because reading Result after a failed worker
        /// throws.
        /// </summary>
        private void OnWorkCompleted_ReadCFGCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);

            }
            else if (!Convert.ToBoolean(e.Result))
            {
                VAMessageBox.Show(_device.ResourceProvider, "res_ConfigFileLoadFail", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            }


            // The window is closed and disposed, and the worker unhooked and disposed. Both fields
            // are set to null so the next operation starts from fresh instances.
            if (_progressWindow != null)
            {
                _progressWindow.CloseWindow();
                _progressWindow.Dispose();
                _progressWindow = null;
            }

            if (_bgThread != null)
            {
                if (_bgThread.IsBusy)
                {
                    _bgThread.CancelAsync();
                }
                _bgThread.DoWork -= OnDoWork_ReadCFGFile;
                _bgThread.RunWorkerCompleted -= OnWorkCompleted_ReadCFGCompleted;
                _bgThread.Dispose();
                _bgThread = null;
            }
        }
        #endregion

        #region Import Stimulus File

        /// <summary>
        /// Same pattern as the .cfg import, but without an information text on the progress window.
        /// </summary>
        public void CreateBGThreadReadINIFile(string fileName)
        {
            _bgThread = new BackgroundWorker();
            _bgThread.WorkerSupportsCancellation = true;
            _bgThread.DoWork += OnDoWork_ReadINIFile;
            _bgThread.RunWorkerCompleted += OnWorkCompleted_ReadINICompleted;

            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                _progressWindow = new VAProgressWindow(_container);
                _progressWindow.AutoClose = true;
                _progressWindow.AttachWorker(_bgThread);
                _bgThread.RunWorkerAsync(fileName);
                _progressWindow.ShowProgress(ProgressType.Small);
            });
        }


        /// <summary>
        /// The schema is looked up in the process's current working directory, not beside the
        /// executable. Result is whatever LoadDataFromXML returns. The follow-up steps depend only
        /// on Uploaderobj being non-null, so after a failed load they run on any object kept from
        /// an earlier load.
        /// </summary>
        private void OnDoWork_ReadINIFile(object sender, DoWorkEventArgs e)
        {
            string fileName = Convert.ToString(e.Argument);
            string schemaFileFullPath = Path.Combine(Directory.GetCurrentDirectory(), "INIFileSchema.xsd");
            e.Result = LoadDataFromXML(fileName, schemaFileFullPath);


            if (Uploaderobj != null)
            {
                _iniFileName = Path.GetFileName(fileName);
                // PrepareSearchList and SetCurrentSystemDate both run here on the worker thread,
                // so the search collections are created on that thread.
                PrepareSearchList();
                SetCurrentSystemDate();

                bool operatorIDSettingFound = false;
                // A new PreferenceSettingViewModel is built just to read the stored preferences;
                // nothing else here keeps a reference to it.
                PreferenceSettingViewModel preferenceSettingViewModel = new PreferenceSettingViewModel(_container, _eventAggregator, _resourceProvider);

                if (preferenceSettingViewModel != null && preferenceSettingViewModel.Preference != null && preferenceSettingViewModel.Preference.CommunicationSetting != null
                    && preferenceSettingViewModel.Preference.CommunicationSetting.XTERS232Settings != null && preferenceSettingViewModel.Preference.CommunicationSetting.XTERS232Settings.Count > 0)
                {
                    // The operator ID always comes from the first XTERS232 entry, whatever its
                    // port. operatorIDSettingFound becomes true even when that ID is empty, in
                    // which case UpdateOperatorID changes nothing and the Bluetooth fallback below
                    // is skipped.
                    var xters232Setting = preferenceSettingViewModel.Preference.CommunicationSetting.XTERS232Settings[0];
                    if (xters232Setting != null)
                    {
                        OperaterID = xters232Setting.OperatorID;
                        UpdateOperatorID(OperaterID);
                        operatorIDSettingFound = true;
                    }

                    if (_device != null && _device.Identity != null && _device.Identity.ContainsKey("PORT"))
                    {
                        // The baud rate, by contrast, comes from the entry whose ComPort equals
                        // the device's PORT identity; without a match, PreferenceSettingBaudRate
                        // keeps its earlier value.
                        xters232Setting = preferenceSettingViewModel.Preference.CommunicationSetting.XTERS232Settings.Where(xteSetting => xteSetting.ComPort.Equals(_device.Identity["PORT"])).FirstOrDefault();
                        if (xters232Setting != null)
                        {
                            PreferenceSettingBaudRate = preferenceSettingViewModel.GetXTERS232BaudRate(xters232Setting.BaudRate);
                        }
                    }
                }


                // Fallback used only for the Bluetooth connection type when no preference entry
                // supplied an operator ID: the ID is taken from the device identity, and the baud
                // text is fixed at "115200".
                if (_device != null && _device.Identity != null && _device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth"
                    && _device.Identity.ContainsKey("OPERATOR_ID") && !operatorIDSettingFound)
                {
                    OperaterID = _device.Identity["OPERATOR_ID"];
                    UpdateOperatorID(OperaterID);
                    PreferenceSettingBaudRate = "115200";
                }
            }
        }

        /// <summary>
        /// For each USE_CURRENTDATE parameter, the object is found by group NAME and then by both
        /// ID and NAME. Its DEFAULT_VALUE becomes today's date in the same dd-MMM-yyyy form that
        /// the .cfg import parses for DATE objects. VALUE is left untouched.
        /// </summary>
        private void SetCurrentSystemDate()
        {

            if (Uploaderobj.USE_CURRENTDATE != null)
            {
                foreach (var parameter in Uploaderobj.USE_CURRENTDATE.PARAMETERLIST)
                {
                    var selectedGroup = Uploaderobj.GROUP_LIST.Where(group => group.NAME.Equals(parameter.GROUPNAME)).FirstOrDefault();
                    if (selectedGroup != null)
                    {
                        var currentObj = selectedGroup.OBJECT_LIST.Where(obj => obj.ID == parameter.ID && obj.NAME.Equals(parameter.NAME)).FirstOrDefault();
                        if (currentObj != null)
                        {
                            currentObj.DEFAULT_VALUE = DateTime.Now.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the first object with ID -260 and NAME "Operator ID" is changed, and the method
        /// then returns. Nothing happens when no INI is loaded or operatorID is null or empty.
        /// </summary>
        public void UpdateOperatorID(string operatorID)
        {
            if (Uploaderobj != null && !string.IsNullOrEmpty(operatorID))
            {
                foreach (var group in Uploaderobj.GROUP_LIST)
                {
                    foreach (var obj in group.OBJECT_LIST)
                    {
                        if (obj.ID == -260 && obj.NAME.Equals("Operator ID"))
                        {
                            obj.AUTO_SELECT = "True";
                            // The chained assignment runs the OperaterID setter first, raising
                            // PropertyChanged, and then stores the same string in VALUE.
                            obj.VALUE = this.OperaterID = operatorID;

                            // Color order: a match with the imported config value gives "#E8F0FF",
                            // otherwise a match with the default gives "#FFFF00", and any other
                            // value gives "#FBB219".
                            if (obj.CONFIGFILEVALUE != null && obj.VALUE.Equals(obj.CONFIGFILEVALUE))
                            {
                                obj.BGCOLOR = "#E8F0FF";
                            }
                            else if (obj.DEFAULT_VALUE != null && obj.VALUE.Equals(obj.DEFAULT_VALUE))
                            {
                                obj.BGCOLOR = "#FFFF00";
                            }
                            else
                            {
                                obj.BGCOLOR = "#FBB219";
                            }

                            return;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Called by the validating reader during ValidateSchema's read loop for each validation
        /// event. Clearing the shared flag is how ValidateSchema learns the result.
        /// </summary>
        private void ValidationCallBack(object sender, ValidationEventArgs args)
        {
            _isXMLValid = false;
            Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while verifying schema. Error Message: " + args.Message);
        }


        /// <summary>
        /// Method to validate the current schema file of XMl [.ini file]
        /// </summary>
        /// <param name="XML_FileName"></param>
        /// <param name="schemaFileName"></param>
        /// <returns></returns>
        public bool ValidateSchema(string XML_FileName, string schemaFileName)
        {
            bool isValid = false;
            // Reset before each run so that a failure from an earlier validation does not leak
            // into this one.
            _isXMLValid = true;

            try
            {
                // A missing .ini file returns false without any log entry; the only log entries
                // come from exceptions and validation events.
                if (File.Exists(XML_FileName))
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // Loads the XSD. A missing or invalid schema file throws here, and the catch
                    // below turns that into a false result.
                    settings.Schemas.Add(null, schemaFileName);
                    settings.ValidationType = ValidationType.Schema;
                    settings.ValidationEventHandler += new ValidationEventHandler(ValidationCallBack);

                    XmlReader reader = XmlReader.Create(XML_FileName, settings);

                    while (reader.Read()) ;

                    if (_isXMLValid)
                    {
                        isValid = true;
                    }
                    else
                    {
                        isValid = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while Loadding the .ini file. Error Message: " + ex.Message);
            }

            return isValid;
        }


        /// <summary>
        /// This Method is used to load the Data in XML
        /// </summary>
        public bool LoadDataFromXML(string XML_FileName, string schemaFileName)
        {
            bool isLoaded = false;

            try
            {
                if (ValidateSchema(XML_FileName, schemaFileName))
                {
                    using (FileStream objFile = new FileStream(XML_FileName, FileMode.Open, FileAccess.Read))
                    {
                        XmlSerializer xs = new XmlSerializer(typeof(UPLOADER));
                        // Assigned through the property, so PropertyChanged for Uploaderobj is
                        // raised on the calling worker thread.
                        Uploaderobj = (UPLOADER)(xs.Deserialize(objFile));
                        objFile.Close();
                    }

                    isLoaded = true;
                }
            }
            catch (Exception ex)
            {
                Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while Loadding the .ini file. Error Message: " + ex.Message);

            }
            return isLoaded;
        }

        /// <summary>
        /// Collects the distinct IDs and names across all groups and sorts them. For example, IDs
        /// 5, -2, 5 become [-2, 5]. Names are sorted with the default string comparer, which
        /// follows the current culture.
        /// </summary>
        private void PrepareSearchList()
        {
            if (Uploaderobj != null)
            {
                ObjectIDList = new ObservableCollection<short>();
                ObjectNameList = new ObservableCollection<string>();

                // A fixed list of the three BGCOLOR values this code assigns, rebuilt on every
                // call.
                ObjectDatasetBgList = new ObservableCollection<string>() { "#FFFF00", "#E8F0FF", "#FBB219" };

                foreach (var group in Uploaderobj.GROUP_LIST)
                {
                    foreach (var obj in group.OBJECT_LIST)
                    {
                        if (!ObjectIDList.Contains(obj.ID))
                        {
                            ObjectIDList.Add(obj.ID);
                        }
                        if (!ObjectNameList.Contains(obj.NAME))
                        {
                            ObjectNameList.Add(obj.NAME);
                        }
                    }
                }

                if (ObjectIDList.Count > 0)
                {
                    ObjectIDList = new ObservableCollection<short>(ObjectIDList.OrderBy(x => x));
                }

                if (ObjectNameList.Count > 0)
                {
                    ObjectNameList = new ObservableCollection<string>(ObjectNameList.OrderBy(x => x));
                }
            }
        }

        /// <summary>
        /// Same reporting as the .cfg completion handler, but here the worker is disposed before
        /// the progress window is closed.
        /// </summary>
        private void OnWorkCompleted_ReadINICompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);

            }
            else if (!Convert.ToBoolean(e.Result))
            {
                VAMessageBox.Show(_device.ResourceProvider, "res_IniFileLoadFail", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            }

            if (_bgThread != null)
            {
                if (_bgThread.IsBusy)
                {
                    _bgThread.CancelAsync();
                }
                _bgThread.DoWork -= OnDoWork_ReadINIFile;
                _bgThread.RunWorkerCompleted -= OnWorkCompleted_ReadINICompleted;
                _bgThread.Dispose();
                _bgThread = null;
            }

            if (_progressWindow != null)
            {
                _progressWindow.CloseWindow();
                _progressWindow.Dispose();
                _progressWindow = null;
            }
        }
        #endregion

        #region Export Configuration file

        /// <summary>
        /// Nothing starts if the save dialog is cancelled. The arguments travel as a list whose
        /// order, flag first and path second, OnDoWork_ExportCFGFile relies on when reading them
        /// back. This worker does not enable cancellation.
        /// </summary>
        public void ExportConfigurationFile(bool isExportFromGrid)
        {
            string fileName;
            if (SaveDiaLog(out fileName))
            {
                List<object> ArgumentList = new List<object>
                {
                    isExportFromGrid,
                    fileName
                };

                _bgThread = new BackgroundWorker();
                _bgThread.DoWork += OnDoWork_ExportCFGFile;
                _bgThread.RunWorkerCompleted += OnWorkCompleted_ExportCFGFile;

                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    _progressWindow = new VAProgressWindow(_container);
                    _progressWindow.AutoClose = true;
                    _progressWindow.AttachWorker(_bgThread);
                    _bgThread.RunWorkerAsync(ArgumentList);
                    _progressWindow.ShowProgress(ProgressType.Small);
                });
            }
        }


        /// <summary>
        /// Result starts as false, so a call with isExportFromGrid false writes nothing and ends in
        /// the failure message. Exceptions while writing reach the completed handler as e.Error and
        /// are only logged.
        /// </summary>
        private void OnDoWork_ExportCFGFile(object sender, DoWorkEventArgs e)
        {
            e.Result = false;
            List<object> ArgumentList = e.Argument as List<object>;
            bool isExportFromGrid = Convert.ToBoolean(ArgumentList[0]);
            string fileName = Convert.ToString(ArgumentList[1]);

            if (isExportFromGrid)
            {
                StringBuilder sb = new StringBuilder();
                foreach (var group in _uploaderobj.GROUP_LIST)
                {
                    foreach (var obj in group.OBJECT_LIST)
                    {

                        // Writes one "ID=value" line per object in group order, which is the form
                        // the .cfg import reads back. An object with an empty VALUE falls back to
                        // its default: ID 12 with VALUE "" and DEFAULT_VALUE "3" gives "12=3".
                        if (string.IsNullOrEmpty(obj.VALUE))
                        {
                            sb.Append(string.Format("{0}={1}", obj.ID, obj.DEFAULT_VALUE));
                        }
                        else
                        {
                            sb.Append(string.Format("{0}={1}", obj.ID, obj.VALUE));
                        }

                        sb.Append(Environment.NewLine);
                    }
                }

                StreamWriter sw = new StreamWriter(fileName);
                sw.Write(sb.ToString());
                sw.Close();
                e.Result = true;
            }
        }

        /// <summary>
        /// Runs on the UI thread. A successful Result shows the success message and anything else
        /// shows the failure message, except after a worker exception, which is only logged.
        /// </summary>
        private void OnWorkCompleted_ExportCFGFile(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);

            }
            else if (Convert.ToBoolean(e.Result))
            {
                VAMessageBox.Show(_device.ResourceProvider, "Configuration file exported successfully.", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            }
            else
            {
                VAMessageBox.Show(_device.ResourceProvider, "Failed to export configuration file.", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }

            if (_progressWindow != null)
            {
                _progressWindow.CloseWindow();
                _progressWindow.Dispose();
                _progressWindow = null;
            }

            if (_bgThread != null)
            {
                if (_bgThread.IsBusy)
                {
                    _bgThread.CancelAsync();
                }
                _bgThread.DoWork -= OnDoWork_ExportCFGFile;
                _bgThread.RunWorkerCompleted -= OnWorkCompleted_ExportCFGFile;
                _bgThread.Dispose();
                _bgThread = null;
            }
        }

        /// <summary>
        /// The suggested name joins DEVICE_TYPE, REVISION and a 24-hour timestamp, so it needs a
        /// loaded INI. ShowDialog returns true or false once the dialog closes, and fileName is set
        /// even on cancel, holding the suggested name; callers must check the return value.
        /// </summary>
        private bool SaveDiaLog(out string fileName)
        {
            bool isSelected = true;
            SaveFileDialog saveFileDlg = new SaveFileDialog();
            saveFileDlg.FileName = _uploaderobj.DEVICE_TYPE + "_" + _uploaderobj.REVISION + "__Configuration_" + DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss", CultureInfo.InvariantCulture) + ".cfg";
            saveFileDlg.DefaultExt = ".cfg";
            saveFileDlg.Filter = "Configuration(*.cfg) |*.cfg";

            if (saveFileDlg.ShowDialog().Value == false)
            {
                isSelected = false;
            }

            fileName = saveFileDlg.FileName;
            return isSelected;
        }
        #endregion

        #region Read Actuator Values


        /// <summary>
        /// Validate and read the data
        /// </summary>
        /// <param name="readDateAndTime">date and time </param>
        /// <param name="isReadAfterWriteOperation"> is read after write</param>
        /// <param name="isFastReadOperation"> is fast read operation</param>
        public void ReadDataFromActuator(bool readDateAndTime, bool isReadAfterWriteOperation, bool isFastReadOperation)
        {
            if (_device != null)
            {

                CreateBGThreadForReadingActuatorValue(readDateAndTime, isReadAfterWriteOperation, isFastReadOperation);

            }
        }
        #endregion
    }
}
