/*
 * Turns live traffic for one peripheral node's connection into coloured text lines for a traffic
 * window. The constructor subscribes to NetworkService.OnTrafficUpdatedEvent. Each event whose
 * port key matches the node's connection is copied and queued on the application dispatcher. There
 * UpdateTrafficWindow builds CommunicationLog entries through GetRequestData and GetResponseData,
 * raises Refresh and trims the collection. The checkbox properties form two groups: no-log, window
 * and file set each other, and decimal or hexadecimal chooses how bytes are printed. Dispose
 * removes the subscription and drops the shared collection and connection properties.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using DPI.Common;
using DPI.Core;
using DPI.FF;
using DPI.Network;
using DPI.UI;
using System.Windows;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using System.Collections.ObjectModel;
using DPI.DataAccess;
using DPI.Localization;
using Microsoft.Win32;
using PRINENOR.Controls.Views;
using System.Collections.Generic;
using System.Windows.Media;
using System.Linq;
using DPI.Windows;
using System.Runtime.ExceptionServices;

namespace PRINENOR.Controls.Views
{
    public class LiveCommunicationViewModel : BaseViewModel
    {
        private long _EndTimeStamp = DateTime.Now.Ticks;

        /// <summary>
        /// Time of the last buffer written to the log; the default value lets the first buffer with
        /// any later DateTime through, and UpdateTrafficWindow drops any buffer that is not
        /// strictly later.
        /// </summary>
        private DateTime _LastItemInfo = new DateTime();

        /// <summary>
        /// Connection settings of the node this view watches, read by the keys CONNECTIONTYPE,
        /// IPADDRESS, TCPPORT and PORT; null after Dispose, which every reader checks for.
        /// </summary>
        private NamedProperties _ConnectionProperties;

        /// <summary>
        /// Log-mode flags; setting one of them to true through its property runs a method that sets
        /// the other two, while setting false only stores the value.
        /// </summary>
        private bool _IsNoLogChecked;
        private bool _IsLogWindowChecked;
        private bool _IsLogFileChecked;

        /// <summary>
        /// Output-format flags; hexadecimal starts true, and formatting reads only
        /// IsDecimalChecked, so hex output is used whenever decimal is off.
        /// </summary>
        private bool _IsDecimalChecked;
        private bool _IsHexadecimalChecked = true;

        /// <summary>
        /// When true, OnTrafficUpdatedEvent reads the backing field and drops every incoming
        /// buffer.
        /// </summary>
        public bool IsNoLogChecked
        {
            get
            {
                return _IsNoLogChecked;
            }
            set
            {
                _IsNoLogChecked = value;
                // Only a true value runs NoLogMethod, so the false values that method assigns to
                // the other modes cannot call back into this setter.
                if (_IsNoLogChecked)
                {
                    NoLogMethod();
                }
                OnPropertyChanged("IsNoLogChecked");
            }
        }

        public bool IsLogWindowChecked
        {
            get
            {
                return _IsLogWindowChecked;
            }
            set
            {
                // Setting true runs LogToWindowMethod, which switches no-log and file to false.
                _IsLogWindowChecked = value;
                if (_IsLogWindowChecked)
                {
                    LogToWindowMethod();
                }
                OnPropertyChanged("IsLogWindowChecked");
            }
        }

        public bool IsLogFileChecked
        {
            get
            {
                return _IsLogFileChecked;
            }
            set
            {
                // Acts as a one-shot button: true opens the save dialog at once, and
                // LogToFileMethod resets the field to false before this setter raises its own
                // change, so the flag ends false unless the save throws.
                _IsLogFileChecked = value;
                if (_IsLogFileChecked)
                {
                    LogToFileMethod();
                }
                OnPropertyChanged("IsLogFileChecked");
            }
        }

        public bool IsDecimalChecked
        {
            get
            {
                return _IsDecimalChecked;
            }
            set
            {
                // Setting true forces hexadecimal to false; setting false leaves hexadecimal
                // alone, so both can be false, in which case bytes still print as hex.
                _IsDecimalChecked = value;
                if (_IsDecimalChecked)
                {
                    IsHexadecimalChecked = false;
                }
                OnPropertyChanged("IsDecimalChecked");
            }
        }

        public bool IsHexadecimalChecked
        {
            get
            {
                return _IsHexadecimalChecked;
            }
            set
            {
                // Mirror of IsDecimalChecked: IsDecimalChecked = true sets this to false, and that
                // false value does not reach back into the decimal setter, so the pair never
                // recurses.
                _IsHexadecimalChecked = value;
                if (_IsHexadecimalChecked)
                {
                    IsDecimalChecked = false;
                }
                OnPropertyChanged("IsHexadecimalChecked");
            }
        }

        /// <summary>
        /// Entries shown in the window, oldest first, held to at most 20000 after each update;
        /// ClearLogMethod swaps in a new instance, so the setter's change notice is what rebinds
        /// the view.
        /// </summary>
        private ObservableCollection<CommunicationLog> _CommunicationLogs;
        public ObservableCollection<CommunicationLog> CommunicationLogs
        {
            get { return _CommunicationLogs; }
            set
            {
                _CommunicationLogs = value;
                OnPropertyChanged("CommunicationLogs");
            }
        }

        public DelegateCommand<object> ClearLogCommand { get; set; }


        /// <summary>
        /// Raised after each traffic update has added its entries.
        /// </summary>
        public event OnRefreshDelegate Refresh;

        /// <summary>
        /// Takes the node's connection properties and subscribes to traffic updates; the handler
        /// only queues work on the dispatcher, and Dispose removes the subscription.
        /// </summary>
        public LiveCommunicationViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator,
            DPI.Localization.IResourceProvider resourceProvider, DPI.Windows.IOPeriPheralNode periPheralNode)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            _ConnectionProperties = periPheralNode.ConnectionProperties;
            NetworkService.OnTrafficUpdatedEvent += OnTrafficUpdatedEvent;
            CommunicationLogs = new ObservableCollection<CommunicationLog>();
            ClearLogCommand = new DelegateCommand<object>(ClearLogMethod);
        }

        /// <summary>
        /// Runs only when no-log has just become true, so window and file logging both become
        /// false.
        /// </summary>
        private void NoLogMethod()
        {
            IsLogWindowChecked = IsLogFileChecked = !IsNoLogChecked;
        }

        /// <summary>
        /// Stores the current ticks in _EndTimeStamp and clears the no-log and file modes.
        /// </summary>
        private void LogToWindowMethod()
        {
            _EndTimeStamp = DateTime.Now.Ticks;
            IsNoLogChecked = IsLogFileChecked = !IsLogWindowChecked;
        }

        /// <summary>
        /// Builds one entry from the response part of a buffer. A valid response with data uses the
        /// given brush. An invalid response is coloured red or green by connection type and gets
        /// the localized bad-packet text. Any other case, such as a null ResponseData, returns
        /// null, and callers skip null entries.
        /// </summary>
        private CommunicationLog GetResponseData(IOBuffer ioBuffer, Brush brush)
        {
            CommunicationLog communicationLog = null;
            string communicationMessage = string.Empty;
            if (ioBuffer.ResponseData != null && ioBuffer.ResponseData.Data != null
                && ioBuffer.ResponseData.IsValid)
            {
                communicationLog = new CommunicationLog();

                communicationLog.Foreground = brush;
                communicationMessage = IsDecimalChecked ? ConverToDecimalValue(ioBuffer.ResponseData.Data as byte[])
                           : ConverToHexaValue(ioBuffer.ResponseData.Data as byte[]);
                if (_ConnectionProperties != null)
                {
                    // Connection types containing any of these three substrings print "Read" or
                    // "Write" (Write when RequestData.ParameterStatus is true), then the
                    // timestamp, the request parameter and the bytes; other connection types print
                    // "Receive", the timestamp and the bytes.
                    if (_ConnectionProperties["CONNECTIONTYPE"].Contains("dpi.emerson.ff") ||
                        _ConnectionProperties["CONNECTIONTYPE"].Contains("dpi.ni.ff") ||
                        _ConnectionProperties["CONNECTIONTYPE"].Contains("dpi.dtm.ff"))
                    {
                        communicationLog.Data = string.Format("{0} {1} {2} {3}",
                            ioBuffer.RequestData.ParameterStatus ? "Write" : "Read",
                            ioBuffer.ResponseData.TimeStamp,
                            ioBuffer.RequestData.RequestParameter,
                            communicationMessage);
                    }
                    else
                    {
                        communicationLog.Data = "Receive " + ioBuffer.ResponseData.TimeStamp + " " + communicationMessage;
                    }
                }
                else
                {
                    communicationLog.Data = "Receive " + ioBuffer.ResponseData.TimeStamp + " " + communicationMessage;
                }
            }
            else if (ioBuffer.ResponseData != null && !ioBuffer.ResponseData.IsValid)
            {
                communicationLog = new CommunicationLog();
                // Without a resource provider the bad-packet text cannot be looked up, so an entry
                // with empty Data and no brush is returned, and callers still add it.
                if (ResourceProvider == null) return communicationLog;
                if (_ConnectionProperties != null)
                {
                    // Only the first two substrings from the valid-response check apply here, so
                    // the third connection type falls through to the green "Receive" format.
                    if (_ConnectionProperties["CONNECTIONTYPE"].Contains("dpi.emerson.ff") ||
                        _ConnectionProperties["CONNECTIONTYPE"].Contains("dpi.ni.ff"))
                    {
                        communicationLog.Foreground = Brushes.Red;
                        // Bytes are appended only when the payload is non-empty; otherwise the
                        // line ends with the bad-packet text alone.
                        if (ioBuffer.ResponseData.Data != null && (ioBuffer.ResponseData.Data as byte[]).Length > 0)
                        {
                            communicationMessage = IsDecimalChecked ? ConverToDecimalValue(ioBuffer.ResponseData.Data as byte[])
                            : ConverToHexaValue(ioBuffer.ResponseData.Data as byte[]);
                            communicationLog.Data = string.Format("{0} {1} {2} {3} - {4}",
                            ioBuffer.RequestData.ParameterStatus ? "Write" : "Read",
                            ioBuffer.ResponseData.TimeStamp,
                            ioBuffer.RequestData.RequestParameter,
                            communicationMessage,
                            ResourceProvider.GetString("res_BADPACKET"));
                        }
                        else
                        {
                            communicationLog.Data = string.Format("{0} {1} {2} - {3}",
                            ioBuffer.RequestData.ParameterStatus ? "Write" : "Read",
                            ioBuffer.ResponseData.TimeStamp,
                            ioBuffer.RequestData.RequestParameter,
                            ResourceProvider.GetString("res_BADPACKET"));
                        }
                    }
                    else
                    {
                        communicationLog.Foreground = Brushes.Green;
                        if (ioBuffer.ResponseData.Data != null && (ioBuffer.ResponseData.Data as byte[]).Length > 0)
                        {
                            communicationMessage = IsDecimalChecked ? ConverToDecimalValue(ioBuffer.ResponseData.Data as byte[])
                            : ConverToHexaValue(ioBuffer.ResponseData.Data as byte[]);
                            // Non-ff layout puts the bad-packet text before the bytes, for example
                            // "Receive <timestamp> <bad packet> 01 AB".
                            communicationLog.Data = "Receive " + ioBuffer.ResponseData.TimeStamp + " "
                                + ResourceProvider.GetString("res_BADPACKET") + " " + communicationMessage;
                        }
                        else
                        {
                            communicationLog.Data = "Receive " + ioBuffer.ResponseData.TimeStamp + " "
                                + ResourceProvider.GetString("res_BADPACKET");
                        }
                    }
                }
                else
                {
                    communicationLog.Foreground = Brushes.Green;
                    if (ioBuffer.ResponseData.Data != null && (ioBuffer.ResponseData.Data as byte[]).Length > 0)
                    {
                        communicationMessage = IsDecimalChecked ? ConverToDecimalValue(ioBuffer.ResponseData.Data as byte[])
                        : ConverToHexaValue(ioBuffer.ResponseData.Data as byte[]);
                        communicationLog.Data = "Receive " + ioBuffer.ResponseData.TimeStamp + " "
                                + ResourceProvider.GetString("res_BADPACKET") + " " + communicationMessage;
                    }
                    else
                    {
                        communicationLog.Data = "Receive " + ioBuffer.ResponseData.TimeStamp + " "
                                + ResourceProvider.GetString("res_BADPACKET");
                    }
                }
            }
            return communicationLog;
        }

        /// <summary>
        /// Builds one "Send &lt;timestamp&gt; &lt;bytes&gt;" entry from the request part, or
        /// returns null when there is no request data; for the two ff substrings the text is
        /// replaced by the Read/Write layout with the request parameter.
        /// </summary>
        private CommunicationLog GetRequestData(IOBuffer ioBuffer, Brush brush)
        {
            CommunicationLog communicationLog = null;
            if (ioBuffer.RequestData != null && ioBuffer.RequestData.Data != null)
            {
                communicationLog = new CommunicationLog();
                communicationLog.Foreground = brush;
                string communicationMessage = IsDecimalChecked ? ConverToDecimalValue(ioBuffer.RequestData.Data as byte[])
                           : ConverToHexaValue(ioBuffer.RequestData.Data as byte[]);
                communicationLog.Data = "Send " + ioBuffer.RequestData.TimeStamp + " " + communicationMessage;
                if (_ConnectionProperties != null)
                {
                    if (_ConnectionProperties["CONNECTIONTYPE"].Contains("dpi.emerson.ff") ||
                       _ConnectionProperties["CONNECTIONTYPE"].Contains("dpi.ni.ff"))
                    {
                        communicationLog.Data = string.Format("{0} {1} {2} {3}",
                            ioBuffer.RequestData.ParameterStatus ? "Write" : "Read",
                            ioBuffer.RequestData.TimeStamp,
                            ioBuffer.RequestData.RequestParameter,
                            communicationMessage);
                    }
                }
            }
            return communicationLog;
        }

        /// <summary>
        /// Connection types containing "tcp" give IPADDRESS and TCPPORT joined with no separator;
        /// other types give PORT, and missing or empty properties give an empty string.
        /// </summary>
        private string GetConnectionMode()
        {
            if (_ConnectionProperties == null || _ConnectionProperties.Count <= 0) return string.Empty;
            if (_ConnectionProperties["CONNECTIONTYPE"].Contains("tcp"))
            {
                return _ConnectionProperties["IPADDRESS"] + _ConnectionProperties["TCPPORT"];
            }
            return _ConnectionProperties["PORT"];
        }
        /// <summary>
        /// BitConverter.ToString writes bytes as dash-separated hex pairs, and the dashes become
        /// spaces: {0x01, 0xAB, 0xFF} gives "01 AB FF", and an empty array gives "".
        /// </summary>
        private string ConverToHexaValue(byte[] bytes)
        {
            string communicationMessage = BitConverter.ToString(bytes);
            if (!string.IsNullOrEmpty(communicationMessage) && communicationMessage.Contains("-"))
            {
                communicationMessage = communicationMessage.Replace("-", " ");
            }
            return communicationMessage;
        }

        /// <summary>
        /// Converts through the hex text: each pair is parsed in base 16 and written as three
        /// digits after a space, so {0x01, 0xAB, 0xFF} gives " 001 171 255" with a leading space;
        /// null and empty input give "".
        /// </summary>
        private string ConverToDecimalValue(byte[] bytes)
        {
            string decimalValuewithFormat = string.Empty;
            if (bytes == null) return string.Empty;
            string communicationMessage = BitConverter.ToString(bytes);
            if (!string.IsNullOrEmpty(communicationMessage) && communicationMessage.Contains("-"))
            {
                communicationMessage = communicationMessage.Replace("-", " ");
            }
            string[] arrayString = communicationMessage.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (arrayString != null)
            {
                foreach (var a in arrayString)
                {
                    int literal = Convert.ToInt32(a, 16);
                    decimalValuewithFormat = decimalValuewithFormat + " " + literal.ToString("000");
                }
            }
            if (!string.IsNullOrEmpty(decimalValuewithFormat))
            {
                communicationMessage = decimalValuewithFormat;
            }
            return communicationMessage;
        }

        private void LogToFileMethod()
        {
            try
            {
                var saveDialog = new SaveFileDialog();
                saveDialog.FileName = "*.txt";
                saveDialog.DefaultExt = ".txt";
                saveDialog.Filter = "Text documents(*.txt)|*.txt";
                bool result = saveDialog.ShowDialog().GetValueOrDefault();
                // The directory is found by removing the bare file name from the full path, e.g.
                // "dir\a.txt" becomes "dir\". If the dialog is cancelled or that directory does
                // not exist, nothing is written.
                if (result == true && CheckFilePath(saveDialog.FileName.Replace(saveDialog.SafeFileName, string.Empty)))
                {
                    // The second argument false means an existing file is overwritten, not
                    // appended to; each entry's Data is written as one line.
                    using (StreamWriter s = new StreamWriter(saveDialog.FileName, false))
                    {
                        if (CommunicationLogs != null)
                        {
                            foreach (var r in CommunicationLogs)
                            {
                                s.Write(r.Data + Environment.NewLine);
                            }
                        }
                    }
                }
                // Resets the file-mode flag whether or not a file was written; an exception skips
                // this line, and the catch only logs it.
                IsLogFileChecked = false;
            }
            catch (Exception logException)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception raised:" + logException.Message, logException);
            }
        }
        /// <summary>
        /// Returns false for an empty path or a directory that does not exist, so the caller skips
        /// writing.
        /// </summary>
        private bool CheckFilePath(string path)
        {
            if (string.IsNullOrEmpty(path)) return false;
            if (!Directory.Exists(path)) return false;
            return true;
        }

        /// <summary>
        /// Replaces the collection instead of clearing it, so the CommunicationLogs setter notifies
        /// the binding; the command parameter is ignored.
        /// </summary>
        public void ClearLogMethod(object parameter)
        {
            CommunicationLogs = new ObservableCollection<CommunicationLog>();
        }

        private void RefreshView()
        {
            if (Refresh != null)
            {
                Refresh();
            }
        }
        /// <summary>
        /// Runs on the dispatcher for each matching traffic event. It ignores null buffers and
        /// buffers not newer than the last one logged. It adds entries in an order set by the exact
        /// connection type, raises Refresh, trims the oldest entries down to 20000 and then records
        /// the buffer's time.
        /// </summary>
        private void UpdateTrafficWindow(IOBuffer ioBuffer)
        {
            if (ioBuffer == null) return;
            // CompareTo returns 0 or more when the last time is equal or later, so only strictly
            // newer buffers pass; a buffer with the same DateTime as the last one is dropped.
            if ((_LastItemInfo.CompareTo(ioBuffer.DateTime) > -1) ||
                            (_LastItemInfo.CompareTo(ioBuffer.DateTime) == 0)) return;
            // These checks use exact equality on the connection type, unlike the substring checks
            // in GetResponseData and GetRequestData. For these two types only the response entry
            // is added: green when RequestData.ParameterStatus marks a write, blue otherwise.
            if (_ConnectionProperties != null && _ConnectionProperties.ContainsKey("CONNECTIONTYPE") &&
                (_ConnectionProperties["CONNECTIONTYPE"].Equals("dpi.ni.ff") ||
                _ConnectionProperties["CONNECTIONTYPE"].Equals("dpi.emerson.ff")))
            {
                var communication = ioBuffer.RequestData.ParameterStatus
                    ? GetResponseData(ioBuffer, Brushes.Green)
                    : GetResponseData(ioBuffer, Brushes.Blue);
                if (CommunicationLogs != null && communication != null)
                {
                    CommunicationLogs.Add(communication);
                }
            }
            else if (_ConnectionProperties != null && _ConnectionProperties.ContainsKey("CONNECTIONTYPE") &&
                _ConnectionProperties["CONNECTIONTYPE"].Equals("dpi.modbus.serial.rtuSlave"))
            {
                // For the serial RTU slave type the response is listed first in blue, then the
                // request in red.
                CommunicationLog dataLog = GetResponseData(ioBuffer, Brushes.Blue);
                if (CommunicationLogs != null && dataLog != null)
                {
                    CommunicationLogs.Add(dataLog);
                }
                dataLog = GetRequestData(ioBuffer, Brushes.Red);
                if (CommunicationLogs != null && dataLog != null)
                {
                    CommunicationLogs.Add(dataLog);
                }
            }
            else
            {
                // All other types list the request first in blue, then its response in red.
                CommunicationLog dataLog = GetRequestData(ioBuffer, Brushes.Blue);
                if (CommunicationLogs != null && dataLog != null)
                {
                    CommunicationLogs.Add(dataLog);
                }

                dataLog = GetResponseData(ioBuffer, Brushes.Red);
                if (CommunicationLogs != null && dataLog != null)
                {
                    CommunicationLogs.Add(dataLog);
                }
            }
            RefreshView();
            // Removes the oldest entries first, one at a time with a one-millisecond pause each,
            // until at most 20000 remain.
            while (CommunicationLogs != null && CommunicationLogs.Count > 20000)
            {
                Thread.Sleep(1);
                CommunicationLogs.RemoveAt(0);
            }
            // Recorded even when no entry was added, so a later buffer with the same time is still
            // rejected.
            _LastItemInfo = ioBuffer.DateTime;
        }
        private void OnTrafficUpdatedEvent(NamedProperties connectionProperties, IOBuffer ioBuffer)
        {
            Thread.Sleep(1);
            // Port keys from GetPort must match; both sides give an empty string when
            // CONNECTIONTYPE is missing, so two connections without it also match.
            if (!_IsNoLogChecked && ioBuffer != null && GetPort(_ConnectionProperties).Equals(GetPort(connectionProperties)))
            {
                // The deferred update reads this separate buffer, whose field values are taken
                // now, so reassigning a field on the event's buffer afterwards does not change
                // what it logs.
                IOBuffer newIOBuffer = new IOBuffer();
                newIOBuffer.Address = ioBuffer.Address;
                newIOBuffer.DateTime = ioBuffer.DateTime;
                newIOBuffer.ID = ioBuffer.ID;
                newIOBuffer.RequestData = ioBuffer.RequestData;
                newIOBuffer.ResponseData = ioBuffer.ResponseData;
                // BeginInvoke queues UpdateTrafficWindow on the application dispatcher and returns
                // at once, so entries are added and trimmed on that dispatcher's thread, in queue
                // order.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    UpdateTrafficWindow(newIOBuffer);
                }));
            }
        }

        /// <summary>
        /// Builds the key used to match a traffic event to this view. Types containing "tcp" use
        /// IPADDRESS followed by TCPPORT, and only when both keys exist. Other types use PORT.
        /// Anything missing gives an empty string.
        /// </summary>
        private string GetPort(NamedProperties connectionProperties)
        {
            string port = string.Empty;
            if (connectionProperties == null || !connectionProperties.ContainsKey("CONNECTIONTYPE")) return port;
            if (connectionProperties["CONNECTIONTYPE"].Contains("tcp"))
            {
                if (connectionProperties.ContainsKey("IPADDRESS") && connectionProperties.ContainsKey("TCPPORT"))
                {
                    port = connectionProperties["IPADDRESS"] + connectionProperties["TCPPORT"];
                }
            }
            else
            {
                if (connectionProperties.ContainsKey("PORT"))
                {
                    port = connectionProperties["PORT"];
                }
            }
            return port;
        }
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Clears and drops the collection so the view releases its entries.
                if (CommunicationLogs != null)
                {
                    _CommunicationLogs.Clear();
                    _CommunicationLogs = null;
                }
                if (NetworkService != null)
                {
                    // Unsubscribes before the service reference is dropped; in the other order,
                    // the -= could no longer reach the service.
                    NetworkService.OnTrafficUpdatedEvent -= OnTrafficUpdatedEvent;
                    NetworkService = null;
                }
                Refresh = null;
                ClearLogCommand = null;
                _ConnectionProperties = null;
            }
            base.Dispose(isDisposable);
        }

    }
    /// <summary>
    /// One display line of the traffic window: its text and the brush that colours it, each raising
    /// a change notice so a binding redraws when either is set.
    /// </summary>
    public class CommunicationLog : DPIBase
    {
        private string _Data = String.Empty;
        private Brush _Foreground;
        public string Data
        {
            get { return _Data; }
            set
            {
                _Data = value;
                OnPropertyChanged("Data");
            }
        }
        public Brush Foreground
        {
            get { return _Foreground; }
            set
            {
                _Foreground = value;
                OnPropertyChanged("Foreground");
            }
        }

        /// <summary>
        /// Releases the brush when disposing; the text is left as it is.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                _Foreground = null;
            }
            base.Dispose(isDisposable);
        }
    }
}
