/*
 * Exports a HART device's extracted configuration to a .hart file. Execute takes the target path
 * either from the control definition's value (a scheduled run, with no dialogs) or from a save
 * dialog, then passes that path to a BackgroundWorker. The worker starts the device's
 * "ExtractDeviceInfoMap" task and polls it until it ends, is cancelled or has run for more than
 * 120 minutes. It then reads the result in chunks of up to 5000 bytes and writes them to the file.
 * Scheduled runs publish progress events, spreading 90 points across the distinct configured
 * commands, while interactive runs show a modal progress window. The completion handler closes
 * that window, shows the outcome in interactive runs and stores the result that Execute returns.
 */
namespace PRINENOR.Controls
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Threading;
    using DPI;
    using DPI.Common;
    using DPI.Configuration;
    using DPI.HART;
    using DPI.Util;
    using System.Windows.Controls;
    using System.Text;
    using PRINENOR.Controls.Events;

    /// <summary>
    /// One instance runs one export; the worker, progress window, task and progress values are
    /// fields shared between Execute, DoWork on the worker thread and the completion handler.
    /// </summary>
    public class HartExtractDeviceInfoOperation : DPI.DeviceUI.OperationBase, DPI.Common.IOperation, IDisposable
    {

        #region "Variables"

        /// <summary>
        /// Cancellation is enabled; the work loop checks CancellationPending, so a cancel request
        /// stops the polling.
        /// </summary>
        private BackgroundWorker _WorkerThread;
        /// <summary>
        /// Created only for interactive runs and left null in scheduled runs, which is why the
        /// completion handler checks it before closing it.
        /// </summary>
        private VAProgressWindow _ProgressWindow;
        /// <summary>
        /// Refreshed on every poll of the extract task; after the loop its ID is used to read the
        /// data length and the data chunks.
        /// </summary>
        private DPI.UI.DPITask _Task;
        private StreamWriter _Exportfile;
        /// <summary>
        /// Starts true and is overwritten only by the completion handler, and only when the worker
        /// produced a result; Execute returns it once the worker has finished.
        /// </summary>
        bool _Result = true;
        /// <summary>
        /// Holds the target path, set from the control definition value or from the save dialog,
        /// and passed to the worker as its argument.
        /// </summary>
        string _FileName = string.Empty;
        /// <summary>
        /// True when the control definition carries a non-empty value; such runs use that value as
        /// the path, show no dialogs and report progress through events.
        /// </summary>
        bool _IsScheduledTask;
        /// <summary>
        /// Progress points per distinct command, 90 divided by the command count; it stays 0 when
        /// no commands are found, so per-poll progress is then 0.
        /// </summary>
        private double _SingleTransactionProgressInterval;
        /// <summary>
        /// Last progress value computed in the polling loop; it is read again after the file write
        /// and in the completion handler to decide which of them publishes the final 100.
        /// </summary>
        private int _DataProgressInterval;

        #endregion

        #region "Constructor"

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="deviceDataConfiguration">IWidgetController</param>
        public HartExtractDeviceInfoOperation(DPI.UI.IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
            //initialize worker thread
            this._WorkerThread = new BackgroundWorker();
            this._WorkerThread.WorkerSupportsCancellation = true;
            // DoWork runs on a pool thread, while RunWorkerCompleted is raised through the
            // synchronization context captured by RunWorkerAsync, so on the UI thread it runs
            // there.
            _WorkerThread.DoWork += new DoWorkEventHandler(DoWorkExtractDeviceInfoOperation);
            _WorkerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerCompletedExtractDeviceInfoOperation);
        }

        #endregion

        #region IOperation
        /// <summary>
        /// Returns false when the user cancels the dialog, the file name is empty or the first
        /// widget has no content or container. Returns false when an exception is caught.
        /// </summary>
        public bool Execute()
        {
            try
            {
                // A non-empty definition value marks a scheduled run and is taken directly as the
                // output path.
                this._IsScheduledTask = null != base.ControlDefinition && null != base.ControlDefinition.Value && !string.IsNullOrEmpty(base.ControlDefinition.Value);
                if(this._IsScheduledTask)
                {
                    _FileName = base.ControlDefinition.Value;
                }
                else if(!SaveDiaLog() || string.IsNullOrEmpty(_FileName))
                {
                    return false;
                }
                
                // The first widget must have content and a container; the container becomes the
                // owner of the progress window.
                DPI.Controls.WidgetControl Screen = base.Device.WidgetCollection[0].Widget as DPI.Controls.WidgetControl;

                if(null == Screen || null == Screen.Content || null == Screen.Container)
                {
                    return false;
                }

                // The progress window is attached to the worker before the worker starts, so it
                // can follow the run from its first step.
                if(!this._IsScheduledTask)
                {
                    //create parent window
                    this._ProgressWindow = new VAProgressWindow(Screen.Container);
                    //set parent window properties
                    this._ProgressWindow.Information = base.Device.ResourceProvider.GetString("res_ExportingModbusContent");
                    //attach background worker with parent window
                    this._ProgressWindow.AttachWorker(this._WorkerThread);
                }

                // The path travels as the worker argument; DoWork reads it back from e.Argument.
                this._WorkerThread.RunWorkerAsync(_FileName);
                if(this._IsScheduledTask)
                {
                    // Scheduled runs block here while pumping messages, so the completion handler,
                    // posted back to this thread, can run and set _Result before it is returned.
                    while(this._WorkerThread.IsBusy)
                    {
                        System.Windows.Forms.Application.DoEvents();
                    }
                }
                else
                {
                    //show parent window
                    this._ProgressWindow.ShowDialog();
                }
                // In interactive runs ShowDialog returns only after the completion handler closes
                // the window, so _Result has already been set by then.
                return this._Result;
            }
            catch(System.Exception exception)
            {
                //logging
                Log.ErrorException(
                    Thread.CurrentThread.ManagedThreadId,
                    string.Concat(
                    Assembly.GetExecutingAssembly().GetName().Name,
                    ".",
                    MethodInfo.GetCurrentMethod().DeclaringType.Name,
                    ".",
                    MethodInfo.GetCurrentMethod().Name), "Exception occurred while ExtractDeviceInfoOperation", exception);
                // Any exception during setup reports the whole operation as failed.
                return false;
            }
        }

        /// <summary>
        /// Shows a save dialog opened on the desktop with a suggested name; returns false when the
        /// user does not confirm it.
        /// </summary>
        private bool SaveDiaLog()
        {
            bool isSuccess = true;
            Microsoft.Win32.SaveFileDialog saveFileDialog1 = new Microsoft.Win32.SaveFileDialog();

            //set saveFileDialog1 properties
            saveFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            // The suggested name joins the device name, "_ExtractConfig_", the device tag and the
            // current time in the dd_MMM_yyyy__HH_mm_ss pattern, ending in .hart.
            String FileName = base.Device.Identity["DEVICENAME"] + "_ExtractConfig_" + base.Device.Identity["DEVICETAG"] + "_" + System.DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ".hart";
            saveFileDialog1.DefaultExt = ".hart";
            // Splitting on invalid file name characters and joining with "_" turns each of them
            // into "_", so a tag such as A/B becomes A_B; control characters U+0001 to U+001F are
            // then replaced by "_" too.
            saveFileDialog1.FileName = System.Text.RegularExpressions.Regex.Replace(string.Join("_", FileName.Split(Path.GetInvalidFileNameChars())), "[\u0001-\u001F]", "_");

            //hart configuration file (*.hart)|*.hart
            saveFileDialog1.Filter = "HART configuration file (*.hart)|*.hart";

            // ShowDialog returns a nullable bool; anything other than true counts as a cancel.
            if(!(bool)saveFileDialog1.ShowDialog())
            {
                isSuccess = false;
            }
            // The chosen name is stored even on cancel, but Execute still stops because this
            // method returns false.
            _FileName = saveFileDialog1.FileName;
            return isSuccess;
        }

        /// <summary>
        /// Called only from DoWork in scheduled runs. It loads the HART configuration for the
        /// device's connection type and, when the task section lists commands, spreads 90 progress
        /// points evenly across them; the last 10 are published after the file is written.
        /// </summary>
        private void CalculateSingleProgressInterval()
        {
            int _Transaction = 0;
            // Form Device Identity and Get the deviceDefination from DeviceRegistry
            DeviceIdentity deviceIdentity = new DeviceIdentity(base.Device.Identity);
            DeviceDataDefinition deviceDefintion = DeviceRegistry.Configuration.GetDeviceDefinition(deviceIdentity);
            //Create HartDataSource instance;
            DataSourceDefinition datasourceDefinition = deviceDefintion.GetDataSource(deviceIdentity.ConnectionType);

            // The data source type is loaded by its configured name and created only to carry the
            // configuration path that the HART configuration is loaded from.
            Type type = TypeLoader.LoadType(datasourceDefinition.Type);
            HartDeviceConfiguration hartConfig = new HartDeviceConfiguration(datasourceDefinition.ConfigurationPath);
            HartDataSource hartDataSource = Activator.CreateInstance(type) as HartDataSource;
            hartDataSource.ConfigurationPath = datasourceDefinition.ConfigurationPath;
            hartConfig.Load(hartDataSource.ConfigurationPath);
            Section TaskSection = hartConfig.GetSection("taskSection");
            // Commands are read from the second child of the task section, so the section needs at
            // least two children and that child needs entries.
            if(null != TaskSection && TaskSection.Children.Count() > 1 && TaskSection.Children.ToList()[1].Children.Count > 0)
            {
                _Transaction = this.GetNumberOfTransactions(TaskSection);
                // Example: 6 distinct commands give 90 / 6 = 15 points each; with 0 commands the
                // division is skipped.
                if(_Transaction > 0)
                {
                    //progressbar count for 90% (10 will be added when data is written into the specified destination)
                    _SingleTransactionProgressInterval = Convert.ToDouble(90 / Convert.ToDouble(_Transaction));
                }
            }
        }

        /// <summary>
        /// Counts the distinct command names under the second child of the task section; entries
        /// that share a command name count once, so commands A, B, A, C give 3.
        /// </summary>
        private int GetNumberOfTransactions(Section TaskSection)
        {
            System.Collections.Generic.List<string> commands = new System.Collections.Generic.List<string>();

            // The foreach casts each child to ParameterInfoDefinition.
            foreach(ParameterInfoDefinition transaction in TaskSection.Children.ToList()[1].Children)
            {
                ParameterInfoDefinition command = transaction;
                if(!commands.Contains(command.CommandName))
                {
                    commands.Add(command.CommandName);
                }
            }
            // Return Number of transactions
            return commands.Distinct().Count();
        }
        /// <summary>
        /// Writes the whole buffer to the path, replacing any existing file because of
        /// FileMode.Create. Returns true only when the write finished; any exception is logged and
        /// gives false.
        /// </summary>
        private bool WriteConfigFile(byte[] data, string filepath)
        {
            bool retVal = false;
            try
            {
                using(FileStream _fs = new FileStream(filepath, FileMode.Create))
                {
                    _fs.Write(data, 0, data.Length);
                }
                retVal = true;
                Log.WriteMessage(
                   Thread.CurrentThread.ManagedThreadId,
                   string.Concat(
                   Assembly.GetExecutingAssembly().GetName().Name,
                   ".",
                   MethodInfo.GetCurrentMethod().DeclaringType.Name,
                   ".",
                    MethodInfo.GetCurrentMethod().Name), "Successfully exported Data to file.");
            }
            catch(Exception exception)
            {
                Log.ErrorException(
                    Thread.CurrentThread.ManagedThreadId,
                    string.Concat(
                    Assembly.GetExecutingAssembly().GetName().Name,
                    ".",
                    MethodInfo.GetCurrentMethod().DeclaringType.Name,
                    ".",
                     MethodInfo.GetCurrentMethod().Name), "Exception occurred while Exporting Data to file.",
                     exception);
            }
            return retVal;
        }
        /// <summary>
        /// Runs on the worker thread with the output path as its argument and sets e.Result to
        /// whether the extracted data reached the file.
        /// </summary>
        private void DoWorkExtractDeviceInfoOperation(object sender, DoWorkEventArgs e)
        {
            bool retVal = true;
            string filePath = e.Argument.ToString();
            try
            {
                if(this._IsScheduledTask)
                {
                    // Progress intervals are needed only in scheduled runs, since only they report
                    // progress through events.
                    this.CalculateSingleProgressInterval();
                }

                //invoke extract task
                DiagnosticInfo info = base.Device.DataSource.ExecuteTask("ExtractDeviceInfoMap", true);
                // A missing result, an error status or empty data means there is no task to wait
                // for, so the worker reports false at once.
                if(null == info || StatusCode.IsError(info.StatusCode) || null == info.Data || string.IsNullOrEmpty(info.Data.ToString()))
                {
                    e.Result = false;
                    return;
                }

                // Polling starts from Starting and stops only on Ended or Cancelled; the recorded
                // start time bounds the wait.
                DPITaskStatus status = DPITaskStatus.Starting;
                DateTime curentdate = DateTime.Now;
                //wait for ending of extract task
                while(status != DPITaskStatus.Ended && status != DPITaskStatus.Cancelled)
                {
                    //get task Status
                    this._Task = base.Device.DataSource.GetTask(info.Data.ToString());
                    // The task object is fetched again on every pass so that its
                    // ExportedRegisterCount is current.
                    status = base.Device.DataSource.GetTaskStatus(this._Task.ID);

                    if(this._IsScheduledTask)
                    {
                        //update task progress value in db
                        if(this._SingleTransactionProgressInterval > 0)
                        {
                            // Example: 15 points per command and an exported register count of 4
                            // give 60.
                            this._DataProgressInterval = Convert.ToInt32(this._SingleTransactionProgressInterval * this._Task.ExportedRegisterCount);

                        }
                        else
                        {
                            this._DataProgressInterval = 0;
                        }
                        // Values of 100 or more are not published here; the completion handler
                        // publishes 100 for them.
                        if(this._DataProgressInterval < 100)
                        {
                            ((DeviceUI)base.Device).UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnUpdateTaskProgressValueEvent", ObjectInfo = this._DataProgressInterval.ToString() });
                        }
                    }

                    TimeSpan _Timespan = DateTime.Now.Subtract(curentdate);
                    // Gives up after 120 minutes or on a cancel request and treats the task as
                    // cancelled, which makes the run report false.
                    if(_Timespan.TotalMinutes > 120 || this._WorkerThread.CancellationPending)
                    {
                        status = DPITaskStatus.Cancelled;
                    }
                } // end of while loop

                // Data is read only from a task that actually ended; a cancel or a timeout leaves
                // the result false.
                if(status == DPITaskStatus.Ended)
                {
                    //get length of data
                    int returnLen = base.Device.DataSource.GetDataLength(this._Task.ID);

                    if(returnLen > 0)
                    {
                        Log.WriteMessage(
                                Thread.CurrentThread.ManagedThreadId,
                                string.Concat(
                                Assembly.GetExecutingAssembly().GetName().Name,
                                ".",
                                MethodInfo.GetCurrentMethod().DeclaringType.Name,
                                ".",
                                 MethodInfo.GetCurrentMethod().Name), "Fetching Data - Started");

                        byte[] returnData = new byte[returnLen];
                        int readOffset = 0;
                        // Example: 12000 bytes are read as chunks of 5000, 5000 and then 2000.
                        int fragLen = (returnLen > 5000) ? 5000 : returnLen; //read the fragment of bytes at a time

                        while(readOffset < returnLen) // read data one chunk at a time
                        {
                            // to  avoid exceeding the return length
                            if(readOffset + fragLen > returnLen) //if last chunk, read chunk where it is larger
                                fragLen = returnLen - readOffset;

                            // GetData returns an object, which is cast to a byte array for the
                            // copy.
                            byte[] chunk = base.Device.DataSource.GetData(this._Task.ID, readOffset, fragLen) as byte[];
                            // Copies chunk.Length bytes, so a chunk shorter than requested leaves
                            // zeros in the buffer while the offset still moves on by fragLen.
                            Array.Copy(chunk, 0, returnData, readOffset, chunk.Length);
                            readOffset += fragLen; //move on to the next chunk
                        }

                        Log.WriteMessage(
                              Thread.CurrentThread.ManagedThreadId,
                              string.Concat(
                              Assembly.GetExecutingAssembly().GetName().Name,
                              ".",
                              MethodInfo.GetCurrentMethod().DeclaringType.Name,
                              ".",
                               MethodInfo.GetCurrentMethod().Name), "Fetching Data - Completed.");
                        if(returnData.Length != 0)
                        {
                            // The result becomes the outcome of the file write. 100 is then
                            // published unless the loop had already reached 100; this also covers
                            // interactive runs, where the value stays 0.
                            retVal = this.WriteConfigFile(returnData, filePath);
                            if(this._DataProgressInterval < 100)
                            {
                                ((DeviceUI)base.Device).UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnUpdateTaskProgressValueEvent", ObjectInfo = 100.ToString() });
                            }
                        }
                    }
                    else
                    {
                        // A task that ended with no data counts as a failure.
                        retVal = false;
                    }
                }
                else
                {
                    retVal = false;
                }
            }
            catch(Exception exception)
            {
                //logging
                Log.ErrorException(
                    Thread.CurrentThread.ManagedThreadId,
                    string.Concat(
                    Assembly.GetExecutingAssembly().GetName().Name,
                    ".",
                    MethodInfo.GetCurrentMethod().DeclaringType.Name,
                    ".",
                    MethodInfo.GetCurrentMethod().Name), "Exception occurred while reading values from offline datasource", exception);
                retVal = false;
            }
            // Set to false when an exception is caught, so a failure is reported as false.
            e.Result = retVal;
        }

        /// <summary>
        /// Raised after DoWork returns. It closes the progress window, which lets ShowDialog in
        /// Execute return, and copies the worker's result into _Result.
        /// </summary>
        private void WorkerCompletedExtractDeviceInfoOperation(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // An exception that escapes DoWork is logged as fatal; DoWork catches its own
                // exceptions inside its try, so this only sees ones thrown outside it, such as
                // while reading the argument.
                if(null != e.Error)
                {
                    Log.Fatal(
                        Thread.CurrentThread.ManagedThreadId,
                        string.Concat(
                        Assembly.GetExecutingAssembly().GetName().Name,
                        ".",
                        MethodInfo.GetCurrentMethod().DeclaringType.Name,
                        ".",
                        MethodInfo.GetCurrentMethod().Name), e.Error.Message);
                }

                // update  task progress value in db
                if(null != base.Device && this._DataProgressInterval >= 100)
                {
                    ((DeviceUI)base.Device).UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnUpdateTaskProgressValueEvent", ObjectInfo = 100.ToString() });
                }


                //close parent window
                if(null != this._ProgressWindow)
                {
                    this._ProgressWindow.CloseWindow();
                }
                // If an export writer is open, a closing line is written, and the writer is
                // flushed, closed and cleared.
                if(null != this._Exportfile)
                {
                    this._Exportfile.WriteLine("99999,99999");
                    this._Exportfile.Flush();
                    this._Exportfile.Close();
                    this._Exportfile.Dispose();
                    this._Exportfile = null;
                }

                if(null != e.Result)
                {
                    // Message boxes appear only in interactive runs; the success message also
                    // needs the data source to report a successful communication status.
                    if(!this._IsScheduledTask)
                    {
                        if((bool)e.Result)
                        {
                            if(base.Device.DataSource.GetCommunicationStatus() == CommunicationStatus.Succeeded)
                            {
                                VAMessageBox.Show(base.Device.ResourceProvider, base.Device.ResourceProvider.GetString("res_ExportModbusContentIsCompleted"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                            }
                        }
                        else
                        {
                            VAMessageBox.Show(base.Device.ResourceProvider, base.Device.ResourceProvider.GetString("res_ExportModbusContentIsUnsuccessful"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                        }
                    }
                    // Execute returns this value once the worker is done.
                    this._Result = (bool)e.Result;
                }
            }
            catch(System.Exception exception)
            {
                //logging
                Log.ErrorException(
                    Thread.CurrentThread.ManagedThreadId,
                    string.Concat(
                    Assembly.GetExecutingAssembly().GetName().Name,
                    ".",
                    MethodInfo.GetCurrentMethod().DeclaringType.Name,
                    ".",
                    MethodInfo.GetCurrentMethod().Name), "Exception raised:" + exception.Message, exception);
            }
        }
        #endregion
    }
}
