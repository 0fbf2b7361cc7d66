/*
 * Loads a saved device configuration from an XML file the user picks and writes its parameter
 * values into the device's UI controls. Execute checks the device, asks for a file and collects
 * the widget controllers. It then runs OnLoadConfigrationWork on a BackgroundWorker while a modal
 * progress window is shown. The worker validates the file against an XSD, deserializes it into
 * CONFIG, builds a name-to-value map with a "VA_" prefix on each name, and applies that map to the
 * controls on the UI thread. OnLoadConfigrationWorkCompleted turns the worker's bool into _Result,
 * reports it to the user and disposes the worker, the window and the controller list.
 */
using DPI;
using DPI.Common;
using DPI.Core;
using DPI.Data;
using DPI.DeviceUI;
using DPI.UI;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace PRINENOR.Controls
{
    /// <summary>
    /// State built by Execute lives in the fields below. Dispose releases it at the end of each
    /// run, and Execute builds it again on the next call.
    /// </summary>
    public class XTE3KHARTLoadConfigrationOperation : OperationBase, IOperation, IDisposable
    {
        private BackgroundWorker _WorkerThread = null;
        private VAProgressWindow _ProgressWindow;
        private DPI.Controls.WidgetControl _WidgetControl;
        /// <summary>
        /// Static, so every instance shares it. ValidateSchema resets it to true before each
        /// validation, and ValidationCallBack sets it to false on any reported schema error.
        /// </summary>
        private static bool _IsXMLValid = true;
        /// <summary>
        /// Keys are parameter names with a "VA_" prefix, and values are as read from the file.
        /// ReadAndParseXMLFile fills it through a ref argument, and setImportedValueToControl and
        /// CheckParameterMissingInImportFile read it.
        /// </summary>
        private Dictionary<object, object> _ParameterValueMapAsInFile;
        private List<IWidgetController> _Controllers;

        /// <summary>
        /// Returned by Execute and set from the worker's bool result in
        /// OnLoadConfigrationWorkCompleted.
        /// </summary>
        private bool _Result = true;

        public XTE3KHARTLoadConfigrationOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }

        public bool Execute()
        {
            try
            {
                // Marks a load as in progress. Only a successful completion sets it back to false,
                // so early returns and failures leave it true.
                GlobalSetting.SetSetting("IsLoadConfiguration", true);
                _Result = true;
                // A device without identity data or a model name is rejected before any dialog is
                // shown.
                if (this.Device == null || this.Device.Identity == null || this.Device.Identity.Count <= 0 || string.IsNullOrEmpty(Device.Identity.DeviceModel))
                {
                    return false;
                }

                string file = GetFilePath();
                if (string.IsNullOrEmpty(file))
                {
                    return false;
                }

                // Only the first widget is checked for content and container. An empty
                // WidgetCollection throws here, and the catch below logs it.
                _WidgetControl = (this.Device.WidgetCollection[0] as IWidgetController).Widget as DPI.Controls.WidgetControl;
                if (_WidgetControl == null || _WidgetControl.Content == null || _WidgetControl.Container == null)
                {
                    return false;
                }

                // These controllers receive the imported values and also supply the names checked
                // for missing parameters.
                _Controllers = (this.Device as DeviceUI).GetControllers("", false);
                if (_Controllers == null || _Controllers.Count <= 0)
                {
                    return false;
                }

                // create worker thread
                _WorkerThread = new BackgroundWorker();
                // Cancellation is enabled so that Dispose can call CancelAsync if the worker is
                // still busy.
                _WorkerThread.WorkerSupportsCancellation = true;

                // create the events associated with background worker
                _WorkerThread.DoWork += new DoWorkEventHandler(OnLoadConfigrationWork);
                _WorkerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnLoadConfigrationWorkCompleted);

                //Initialize the progress window
                _ProgressWindow = new VAProgressWindow((this.Device as DeviceUI).UnityContainer);
                _ProgressWindow.Information = Device.ResourceProvider.GetString("res_LoadingConfiguration");
                _ProgressWindow.AttachWorker(_WorkerThread);

                // start the worker thread
                _WorkerThread.RunWorkerAsync(file);
                // ShowDialog blocks here while the dispatcher keeps running. That lets
                // OnLoadConfigrationWorkCompleted set _Result and, through Dispose, call
                // CloseWindow on this window before control returns.
                _ProgressWindow.ShowDialog();
                return _Result;
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return _Result;
        }
        string GetFilePath()
        {
            string filepath = string.Empty;
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            // The filter follows the protocol: "HART" selects *.hart, and any other protocol type
            // selects *.xff.
            openFileDialog.Filter = this.Device.Identity.ProtocolType.Equals("HART") ? $"HART configuration file (*.hart)|*.hart" : $"FF configuration file (*.xff)|*.xff"; 
            openFileDialog.Multiselect = false;

            // Cancelling the dialog leaves the path empty, which makes Execute stop before any
            // worker is created.
            if ((bool)(openFileDialog.ShowDialog()) && openFileDialog.FileName != null && openFileDialog.FileName.Length > 0)
            {
                filepath = openFileDialog.FileName;
            }
            return filepath;
        }

        private void OnLoadConfigrationWork(object sender, DoWorkEventArgs e)
        {
            bool result = false;          
            bool isMissingParametersInFile = false;
            try
            {
                // The schema file is expected in the directory of the executing assembly.
                string schemaFilePath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase) + "//VAHARTObjectSchema.xsd";
                // The map field is passed by ref so that ReadAndParseXMLFile can either clear it
                // or replace it with a new dictionary.
                ReadAndParseXMLFile(e.Argument as string, schemaFilePath, out result, out isMissingParametersInFile, ref _ParameterValueMapAsInFile);
                   
                if (!result)
                {
                    // An invalid or empty file ends the work with a false result, and no control
                    // is touched.
                    VAMessageBox.Show(this.Device.ResourceProvider, @"res_Selectedconfigurationfileisinvalid", "res_ApplicationTitle", MessageIcon.StopIcon, true);
                    e.Result = result;
                    return;
                }
                else if (isMissingParametersInFile)
                {
                    // Missing parameters only produce a warning. Loading continues, and the final
                    // e.Result below still becomes true.
                    VAMessageBox.Show(this.Device.ResourceProvider, @"res_SelectedConfigurationFileDoesntContainAllParameters", "res_ApplicationTitle", MessageIcon.WarningIcon, true);
                    e.Result = isMissingParametersInFile;
                }

                // Controls are updated through the application dispatcher because this handler
                // runs on a worker thread. An exception thrown inside the delegate, such as a
                // badly formed date, reaches the catch below.
                System.Windows.Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    _Controllers.ForEach(C =>
                    {
                        if(C!=null)
                        setImportedValueToControl(C, _ParameterValueMapAsInFile);
                    });
                    (this.Device as DeviceUI).SetAllTabItemHeaderColor(false);
                });

            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, ex.Message, ex);
                result = false;
            }
            // Success gives true whether or not parameters were missing, and an exception gives
            // false. The completion handler casts this value to bool.
            e.Result = result;
        }


        /// <summary>
        /// Only items that have both a control and a key in the map change. Items absent from the
        /// file keep their current value.
        /// </summary>
        private void setImportedValueToControl(DPI.UI.IWidgetController _WidgetController, Dictionary<object, object> ParameterValueMapImported)
        {          
            foreach (DataItem dataItem in _WidgetController.BindableItemCollection)
            {
                IControl control = _WidgetController.GetControl(dataItem.Name);
                if (control != null && ParameterValueMapImported.ContainsKey(dataItem.Name))
                {
                    object value = null;
                    ParameterValueMapImported.TryGetValue(dataItem.Name, out value);
                    if (value != null)
                    {
                        // Fix to handle date time value in required format in 3KHART
                        if (dataItem.Name.Equals("VA_Date"))
                        {
                            // The file stores this date as day-month-year and the control receives
                            // month-day-year, so the day and month swap places. Text in any other
                            // form makes ParseExact throw a FormatException.
                            DateTime dateTime = System.DateTime.ParseExact(value.ToString(), "dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
                            string dateToFormat = string.Format("{0:MM-dd-yyyy}", dateTime);
                            control.UpdateDataSetValue(dateToFormat);

                        }
                        else
                        {
                            control.UpdateDataSetValue(value);
                           
                        }

                    }
                    else
                    {
                        // A key that is present but holds a null value resets the control to its
                        // definition's default.
                        control.UpdateDataSetValue(dataItem.Definition.DefaultValue);                       
                    }
                }
            }
        }

        private void ReadAndParseXMLFile(string importedFilePath, string schemaFilePath, out bool result, out bool isMissingParametersInFile, ref Dictionary<object, object> ParameterValueMapAsInFile)
        {

            isMissingParametersInFile = false;
            result = true;

            // The dictionary is reused when it has entries and replaced otherwise, so entries from
            // an earlier load never carry over.
            if (ParameterValueMapAsInFile != null && ParameterValueMapAsInFile.Count > 0)
            {
                ParameterValueMapAsInFile.Clear();
            }
            else
            {
                ParameterValueMapAsInFile = new Dictionary<object, object>();
            }

            // Null when the file is missing or fails schema validation.
            CONFIG parentCONFIG = LoadDataFromXml(importedFilePath, schemaFilePath) as CONFIG;

            if (parentCONFIG != null && (parentCONFIG.PARAMETERS.Count() > 0))
            {               
                foreach (CONFIGPARAMETER param in parentCONFIG.PARAMETERS)
                {
                    // Each name gets a "VA_" prefix to match control names, so a parameter named
                    // Speed becomes VA_Speed. A repeated name keeps its first value.
                    if (!ParameterValueMapAsInFile.ContainsKey("VA_" + param.Name))
                    {
                        ParameterValueMapAsInFile.Add("VA_" + param.Name, param.Value);
                    }
                }
            }
            else
            {
                // A missing, invalid or parameter-less file gives a false result and skips the
                // missing-parameter check.
                result = false;
                return;
            }

            isMissingParametersInFile = CheckParameterMissingInImportFile(ParameterValueMapAsInFile);
        }
        /// <summary>
        /// Returns true as soon as any bound item that has a control has no key in the map.
        /// List.ForEach cannot break, so the flag makes the remaining controllers skip their scan.
        /// It reads the _ParameterValueMapAsInFile field, which is the same dictionary passed in
        /// because ReadAndParseXMLFile received the field by ref.
        /// </summary>
        private bool CheckParameterMissingInImportFile(Dictionary<object, object> ParameterValueMapAsInFile)
        {
            bool IsParameterMising = false;
            _Controllers.ForEach(C =>
            {
                if (C != null && !IsParameterMising)
                {                    
                    foreach (DataItem dataItem in C.BindableItemCollection)
                    {
                        if (C.GetControl(dataItem.Name) != null && !_ParameterValueMapAsInFile.ContainsKey(dataItem.Name))
                        {
                            IsParameterMising = true;
                            break;
                        }
                    }

                }
            });
            return IsParameterMising;
        }

        private object LoadDataFromXml(string XML_FilePath, string schemaPath)
        {
            CONFIG config = null;
            try
            {
                // The file is read twice: once by the validating reader, then again here by
                // XmlSerializer, which runs only when validation passed.
                if (ValidateSchema(XML_FilePath, schemaPath))
                {
                    using (FileStream fileToRead = new FileStream(XML_FilePath, FileMode.Open, FileAccess.Read))
                    {
                        XmlSerializer xmlFormatter = new XmlSerializer(typeof(CONFIG));
                        config = (CONFIG)xmlFormatter.Deserialize(fileToRead);
                        fileToRead.Close();
                    }
                }
            }
            catch
            {
                // The rethrow keeps the original stack trace, and the exception reaches the catch
                // in OnLoadConfigrationWork.
                throw;
            }
            return config;
        }
        private bool ValidateSchema(string XML_FilePath, string schemaFilePath)
        {
            bool result = false;
            // Reset first because the flag is static and may still hold false from an earlier
            // validation.
            _IsXMLValid = true;

            try
            {
                // A missing file returns false without the schema being loaded.
                if (File.Exists(XML_FilePath))
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.Schemas.Add(null, schemaFilePath);
                    settings.ValidationType = ValidationType.Schema;
                    // With a handler attached, schema errors are reported to the callback instead
                    // of being thrown. Malformed XML still throws an XmlException.
                    settings.ValidationEventHandler += new ValidationEventHandler(ValidationCallBack);

                    //create the xml reader
                    XmlReader reader = XmlReader.Create(XML_FilePath, settings);

                    //read the xml
                    while (reader.Read()) { }

                    // The whole document has been read by this point, so every reported error has
                    // already cleared the flag.
                    if (_IsXMLValid)
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
            catch
            {
                throw;
            }
            return result;
        }
        private void ValidationCallBack(object sender, ValidationEventArgs args)
        {
            _IsXMLValid = false;
        }


        /// <summary>
        /// Runs on the thread that called RunWorkerAsync. e.Result holds the worker's bool, and
        /// only true clears IsLoadConfiguration.
        /// </summary>
        private void OnLoadConfigrationWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (this.Device != null)
                {
                    (this.Device as DeviceUI).IsOperationCompleted = true;
                }

                if (e.Error != null)
                {
                    Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);
                }

                if (e.Result != null)
                {
                    _Result = (bool)e.Result;
                    if (_Result)
                    {
                        VAMessageBox.Show(this.Device.ResourceProvider, this.Device.ResourceProvider.GetString("res_ImportConfigIsCompleted"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        GlobalSetting.SetSetting("IsLoadConfiguration", false);
                    }
                    else
                    {
                        VAMessageBox.Show(this.Device.ResourceProvider, this.Device.ResourceProvider.GetString("res_LoadConfigIsNotCompleted"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    }
                }
                this.Dispose(true);

            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Undoes what Execute built. It cancels a busy worker and detaches both handlers; delegate
        /// equality lets the new delegate instances remove the originals. It then closes and
        /// disposes the progress window and empties the controller list.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_WorkerThread != null)
                {
                    if (_WorkerThread.IsBusy)
                    {
                        _WorkerThread.CancelAsync();
                    }
                    _WorkerThread.DoWork -= new DoWorkEventHandler(OnLoadConfigrationWork);
                    _WorkerThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnLoadConfigrationWorkCompleted);
                    _WorkerThread.Dispose();
                    _WorkerThread = null;
                }

                if (_ProgressWindow != null)
                {
                    _ProgressWindow.CloseWindow();
                    _ProgressWindow.Dispose();
                    _ProgressWindow = null;
                }

                if (_Controllers != null)
                {
                    _Controllers.Clear();
                    _Controllers = null;
                }
            }
        }

    }
}
