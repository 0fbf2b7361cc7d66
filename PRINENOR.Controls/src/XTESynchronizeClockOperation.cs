/*
 * Sets a device clock to the PC's local time on a BackgroundWorker, choosing the items and value
 * format from the device's protocol or connection type. Execute wires the worker to SyncClockRun
 * and SyncClockWorkerCompleted, attaches it to a progress window, starts it and returns true at
 * once without waiting. SyncClockRun asks for confirmation, builds the date and time values and
 * sends them in one batch write, leaving its outcome in _Result. The completion handler disposes
 * the worker, closes the window and reports success or failure while communication status is Good.
 */
using System;
using System.Text;
using System.Reflection;
using System.Windows;
using System.Threading;
using System.ComponentModel;
using System.Globalization;

using DPI.DeviceUI;
using DPI.Core;
using DPI.Client;
using DPI.UI;
using DPI.Common;
using DPI.Data;
using DPI.Instruments;
using DPI.Network;

namespace PRINENOR.Controls
{
    public class XTESynchronizeClockOperation : OperationBase
    {
        #region Fields

        /// <summary>
        /// Never assigned in this class, so the progress window is always constructed with null.
        /// </summary>
        private IDPIContainer _UnityContainer = null;

        #endregion Fields        

        #region Private Fields

        #region BackGroundWorker Fields
        private VAProgressWindow _ProgressWindow;
        private BackgroundWorker _SyncClockThread;
        /// <summary>
        /// Set by SyncClockRun on the worker thread and read by SyncClockWorkerCompleted. It is
        /// reset to false at the start of each run, so a declined prompt is reported as
        /// unsuccessful.
        /// </summary>
        bool _Result;
        #endregion

        #endregion Private Fields

        #region Constructor

        public XTESynchronizeClockOperation(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration) { }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Returns true right after starting the worker; the sync outcome reaches the user only
        /// through the completion handler's message box. Device is cast to DeviceUI without a
        /// check, so it must be of that type.
        /// </summary>
        public bool Execute()
        {
            (Device as DeviceUI).SetCommunicationStatus(WellKnownStatusCodes.Good);

            _SyncClockThread = new BackgroundWorker();
            _SyncClockThread.WorkerSupportsCancellation = true;
            _SyncClockThread.DoWork += new System.ComponentModel.DoWorkEventHandler(SyncClockRun);
            _SyncClockThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(SyncClockWorkerCompleted);
            _ProgressWindow = new VAProgressWindow(_UnityContainer);
            _ProgressWindow.Information = Device.ResourceProvider.GetString("res_SynchronizingClock");
            _ProgressWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            _ProgressWindow.AttachWorker(_SyncClockThread);
            _SyncClockThread.RunWorkerAsync();
         

            return true;
        }
        #endregion Public Methods

        #region EventHandler
        /// <summary>
        /// Runs on the worker thread. After a Yes answer it fills itemValues in the first matching
        /// branch below and writes them all together, without any setup mode change. When no branch
        /// matches, the collection is still written while empty.
        /// </summary>
        public void SyncClockRun(object sender, DoWorkEventArgs e)
        {
            StatusCode statusCode = StatusCode.Bad;
            ItemValueCollection itemValues = new ItemValueCollection();
            ItemResultCollection itemResults = null;
            DiagnosticInfoCollection diagnosticInfo = null;
            _Result = false;

            try
            {
                MessageBoxResult messageBoxResult = VAMessageBox.Show_YesNo(Device.ResourceProvider, Device.ResourceProvider.GetString("res_ClockSynchronizationMessage"), "res_ApplicationTitle", MessageIcon.QuestionIcon, true);
                if (messageBoxResult != MessageBoxResult.Yes)
                {
                    return;
                }
                // Modbus registers hold BCD: each decimal field is printed, padded to two digits
                // and parsed as hex, so each digit becomes one nibble. Day 25 and month 12 give
                // "2512" = 0x2512 = 9490.
                if (Device.Identity.ProtocolType.Equals("Modbus"))
                {
                    int Day_Month = Int32.Parse(DateTime.Now.Day.ToString().PadLeft(2, '0') + DateTime.Now.Month.ToString().PadLeft(2, '0'), NumberStyles.HexNumber);
                    // The full four-digit year is parsed as hex in the same way, so each decimal
                    // digit takes one nibble.
                    int year = Int32.Parse(DateTime.Now.Year.ToString(), NumberStyles.HexNumber);
                    // A lone field needs no padding: hour 9 gives 9, while hour 14 gives 0x14 =
                    // 20.
                    int Hours = Int32.Parse(DateTime.Now.Hour.ToString(), NumberStyles.HexNumber);
                    // Minute 45 and second 30 give "4530" = 0x4530 = 17712. Padding keeps each
                    // field at two digits, so minute 5 becomes "05".
                    int Minute_Second = Int32.Parse(DateTime.Now.Minute.ToString().PadLeft(2, '0') + DateTime.Now.Second.ToString().PadLeft(2, '0'), NumberStyles.HexNumber);
                    itemValues.Add(new ItemValue { Name = "Reg_3023DayMonth", Value = Day_Month.ToString() });
                    itemValues.Add(new ItemValue { Name = "Reg_3024Year", Value = year.ToString() });
                    itemValues.Add(new ItemValue { Name = "Reg_3025Hour", Value = Hours.ToString() });
                    itemValues.Add(new ItemValue { Name = "Reg_3026MinuteSecond", Value = Minute_Second.ToString() });
                }
                else if (Device.Identity.ProtocolType.Equals("RS232", StringComparison.InvariantCultureIgnoreCase)
                    || Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth", StringComparison.InvariantCultureIgnoreCase))
                {
                    #region RS232 || dpi.xters232.serial.bluetooth
                    // RS232 and the serial Bluetooth link take plain binary bytes, not BCD; the
                    // zero padding does not change the parsed value. The date order is day, month,
                    // then years since 2000.
                    byte[] date = new byte[3];
                    date[0] = Byte.Parse(DateTime.Now.Day.ToString().PadLeft(2, '0'));
                    date[1] = Byte.Parse(DateTime.Now.Month.ToString().PadLeft(2, '0'));
                    date[2] = Byte.Parse((DateTime.Now.Year - 2000).ToString().PadLeft(2, '0'));
                    itemValues.Add(new ItemValue { Name = "VA_InternalDate", Value = date });

                    // The time bytes run in the reverse order: second, minute, hour.
                    byte[] time = new byte[3];
                    time[0] = Byte.Parse(DateTime.Now.Second.ToString().PadLeft(2, '0'));
                    time[1] = Byte.Parse(DateTime.Now.Minute.ToString().PadLeft(2, '0'));
                    time[2] = Byte.Parse(DateTime.Now.Hour.ToString().PadLeft(2, '0'));
                    itemValues.Add(new ItemValue { Name = "VA_InternalTime", Value = time });
                    #endregion
                }
                else if (Device.Identity.ConnectionType.Equals("dpi.emerson.ff", StringComparison.InvariantCultureIgnoreCase)
                    || Device.Identity.ConnectionType.Equals("dpi.ni.ff", StringComparison.InvariantCultureIgnoreCase))
                {
                    #region dpi.emerson.ff || dpi.ni.ff
                    // In a .NET custom format an unescaped "/" is the current culture's date
                    // separator, so this string can contain another separator. The time is passed
                    // as a DateTime, which leaves its encoding to the write.
                    itemValues.Add(new ItemValue { Name = "VA_InternalDate", Value = DateTime.Now.ToString("dd/MM/yyyy") }); // Write date in InternalDate
                    itemValues.Add(new ItemValue { Name = "VA_InternalTime", Value = DateTime.Now }); // Write time in InternalTime
                    #endregion
                }
                else if (Device.Identity.ConnectionType.Equals("dpi.SnapOn.Fieldbus", StringComparison.InvariantCultureIgnoreCase))
                {
                    #region dpi.SnapOn.Fieldbus
                    // The escaped slashes always produce a literal "/" whatever the culture. The
                    // time is sent as a 24-hour HH:mm:ss format string.
                    itemValues.Add(new ItemValue { Name = "VA_InternalDate", Value = DateTime.Now.ToString("dd\\/MM\\/yyyy") }); // Write date in InternalDate
                    itemValues.Add(new ItemValue { Name = "VA_InternalTime", Value = DateTime.Now.ToString("HH:mm:ss") }); // Write time in InternalTime
                    #endregion
                }
                else if (Device.Identity.ProtocolType.Equals("HART") && Device.Identity.SoftwareRevision.Equals(36866) || Device.Identity.SoftwareRevision.Equals(36867))
                {
                    #region HART Pre XT revisions
                    // Writes to the XTE HART items, using the same escaped date and 24-hour time
                    // strings as the SnapOn branch.
                    itemValues.Add(new ItemValue { Name = "VA_XTEHartInternalDate", Value = DateTime.Now.ToString("dd\\/MM\\/yyyy") }); // Write date in InternalDate
                    itemValues.Add(new ItemValue { Name = "VA_XTEHartInternalTime", Value = DateTime.Now.ToString("HH:mm:ss") }); // Write time in InternalTime
                    #endregion
                }
                statusCode = StatusCode.Bad;
                // One batch write sends all values from the chosen branch. Only the overall status
                // decides the result, not the per-item results.
                if (StatusCode.IsError(Device.Write(new OperationContext(), itemValues, out itemResults, out diagnosticInfo)))
                {
                    DPI.Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                                                 "Error while writting Minute, Second, Hours, Date, month, Year registers");
                    _Result = false;
                    return;
                }
                _Result = true;
                return;
            }
            catch (Exception ex)
            {
                // Exceptions are logged instead of being rethrown, so _Result stays false and the
                // completion handler's e.Error stays null for them.
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                                           "Error occurred while clock synchronization: " + ex.Message, ex);
            }
            finally
            {
                itemValues = null;
                itemResults = null;
                diagnosticInfo = null;
            }
        }


        /// <summary>
        /// This event handler will get executed when the backgroud worker has completed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SyncClockWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the thread that started the worker, which is where it closes the progress
            // window and shows message boxes.
            try
            {
                if (e.Error != null)
                {
                    DPI.Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                                               (e.Error.Message));
                }

                if (_SyncClockThread != null)
                {
                    // Removing new delegates for the same method and instance detaches the
                    // handlers added in Execute. Disposing and clearing the worker lets the next
                    // Execute start from a fresh one.
                    _SyncClockThread.DoWork -= new DoWorkEventHandler(SyncClockRun);
                    _SyncClockThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(SyncClockWorkerCompleted);
                    _SyncClockThread.Dispose();
                    _SyncClockThread = null;
                }
                if (_ProgressWindow != null)
                {
                    _ProgressWindow.CloseWindow();
                    _ProgressWindow = null;
                }
                // Every device model gets a result message, but only while the data source reports
                // Good communication status.
                if (Device.DataSource.GetCommunicationStatus() == WellKnownStatusCodes.Good)
                {
                    if (_Result)
                    {
                        VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_ClockSyncSuccessful"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                    }
                    else
                    {
                        VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_ClockSyncNotSuccessful"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    }
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                                           "Exception raised:" + ex.Message, ex);
            }
        }
        #endregion

    }
}
