/*
 * Keeps a live list of send and receive lines for one peripheral's connection, exposed through
 * CommunicationLogs. The constructor subscribes to the network service's traffic event. Each event
 * is filtered by comparing port keys from GetPort, the buffer's members are copied, and the work
 * is posted to the WPF dispatcher. There, UpdateTrafficLog drops buffers that are not newer than
 * the last logged one, formats request and response as hex text lines, appends them and trims the
 * list to 20000 entries. Dispose detaches the handler and releases the list.
 */
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Threading;
using System.Windows;
using DPI;
using DPI.Application;
using DPI.Common;
using DPI.DataAccess;
using DPI.Localization;
using DPI.Network;
using DPI.UI;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;

namespace PRINENOR.Controls.TrafficLogging
{
    /// <summary>
    /// View Model for communication traffic log.
    /// </summary>
    public class CLiveCommunicationTrafficLogLogic : BaseViewModel
    {
        /// <summary>
        /// Stores the time stamp of the last logged item
        /// </summary>
        DateTime _LastItemInfo;
        /// <summary>
        /// Stores Network services reference.
        /// </summary>
        private INetworkService _NetworkService = null;
        /// <summary>
        /// store connection property 
        /// </summary>
        private NamedProperties _ConnectionProperties;
        /// <summary>
        /// Stores CommunicationLogs  
        /// </summary>
        private ObservableCollection<LogCommunicationTraffic> _CommunicationLogs;
        /// <summary>
        /// Public Collection property(observenablecollection)to store  communicationlogs
        /// </summary>
        public ObservableCollection<LogCommunicationTraffic> CommunicationLogs {

            get
            {
                return _CommunicationLogs;
            }
            set
            {
                _CommunicationLogs = value;
                // Raising the notification lets bound views pick up a replaced collection,
                // including the one created in the constructor.
                OnPropertyChanged("CommunicationLogs");
            }
        }
        /// <summary>
        /// command to clearing the communication logs.
        /// </summary>
        public DelegateCommand<object> ClearLogCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Stores end time stamp for log.
        /// </summary>
        long _EndTimeStamp = DateTime.Now.Ticks;

        /// <summary>
        /// Initializes the CLiveCommunicationTrafficLogLogic with required parameters.
        /// </summary>
        /// <param name="unityContainer">IDPIContainer reference</param>
        /// <param name="eventAggregator">IEventAggregator reference</param>
        /// <param name="resourceProvider">IResourceProvider references</param>
        /// <param name="periPheralNode">IOPeriPheralNode reference</param>
        public CLiveCommunicationTrafficLogLogic(IDPIContainer unityContainer, IEventAggregator eventAggregator,
                                                    IResourceProvider resourceProvider, IOPeriPheralNode periPheralNode)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            // Captured once, this supplies the port key that filters incoming traffic and the
            // connection type that decides the logging order.
            _ConnectionProperties = periPheralNode.ConnectionProperties;
            _NetworkService = UnityContainer.Resolve<INetworkService>();
            // Dispose removes this handler. While it stays attached, the service holds a reference
            // to this instance and keeps calling it.
            _NetworkService.OnTrafficUpdatedEvent += OnTrafficUpdatedEvent;
            CommunicationLogs = new ObservableCollection<LogCommunicationTraffic>();
        }

        /// <summary>
        /// Log to window method
        /// </summary>
        void LogToWindowMethod()
        {
            _EndTimeStamp = DateTime.Now.Ticks;
        }

        /// <summary>
        /// Builds the log entry for the response data of the buffer.
        /// </summary>
        /// <param name="ioBuffer">IO buffer holding the response</param>
        private LogCommunicationTraffic GetResponseData(IOBuffer ioBuffer)
        {
            // Returns null when there is no response, or when a valid response has null Data. A
            // valid response gives "Receive <timestamp> <hex>". An invalid one puts the localized
            // bad-packet text before the hex, or gives the no-response text when Data is null or
            // empty. If Data is not a byte array, the conversion throws, the exception is logged,
            // and the entry is returned with empty Data.
            LogCommunicationTraffic logViewModel = null;
            try 
            {
                string hexaValue = string.Empty;
                if (ioBuffer.ResponseData != null && ioBuffer.ResponseData.Data != null && ioBuffer.ResponseData.IsValid)
                {
                    logViewModel = new LogCommunicationTraffic();
                    hexaValue = ConverToHexaValue(ioBuffer.ResponseData.Data as byte[]);
                    logViewModel.Data = "Receive " + ioBuffer.ResponseData.TimeStamp.ToString() + " " + hexaValue;
                }
                else if (ioBuffer.ResponseData != null && !ioBuffer.ResponseData.IsValid)
                {
                    logViewModel = new LogCommunicationTraffic();
                    if (ioBuffer.ResponseData.Data != null && (ioBuffer.ResponseData.Data as byte[]).Length != 0)
                    {
                        hexaValue = ConverToHexaValue(ioBuffer.ResponseData.Data as byte[]);
                        logViewModel.Data = "Receive " + ioBuffer.ResponseData.TimeStamp.ToString() + " " + ResourceProvider.GetString("res_BADPACKET") + " " + hexaValue;
                    }
                    else
                    {
                        logViewModel.Data = "Receive " + ioBuffer.ResponseData.TimeStamp.ToString() + " " + ResourceProvider.GetString("res_NORESPONSE");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." +
                    MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return logViewModel;
        }

        /// <summary>
        /// Returns null when the request or its Data is null. There is no try here, so a Data that
        /// is not a byte array throws into UpdateTrafficLog, which logs it and skips the rest of
        /// that buffer.
        /// </summary>
        private LogCommunicationTraffic GetRequestData(IOBuffer ioBuffer)
        {
            LogCommunicationTraffic logViewModel = null;
            if (ioBuffer.RequestData != null && ioBuffer.RequestData.Data != null)
            {
                logViewModel = new LogCommunicationTraffic();
                string hexaValue = ConverToHexaValue(ioBuffer.RequestData.Data as byte[]);
                logViewModel.Data = "Send " + ioBuffer.RequestData.TimeStamp.ToString() + " " + hexaValue;
            }
            return logViewModel;
        }

        /// <summary>
        /// Builds the port text used in info log lines. For a CONNECTIONTYPE containing "tcp", it
        /// joins IPADDRESS and TCPPORT with no separator, so "host1" and "502" give "host1502";
        /// otherwise it returns PORT. Keys are read without ContainsKey, so a missing key throws
        /// KeyNotFoundException out of OnTrafficUpdatedEvent.
        /// </summary>
        private string GetConnectionMode()
        {
            if (_ConnectionProperties != null && ((System.Collections.Generic.Dictionary<string, string>)_ConnectionProperties).Count > 0)
            {
                if (((System.Collections.Generic.Dictionary<string, string>)_ConnectionProperties)["CONNECTIONTYPE"].Contains("tcp"))
                {
                    return ((System.Collections.Generic.Dictionary<string, string>)_ConnectionProperties)["IPADDRESS"] + ((System.Collections.Generic.Dictionary<string, string>)_ConnectionProperties)["TCPPORT"];
                }
                else
                {
                    return ((System.Collections.Generic.Dictionary<string, string>)_ConnectionProperties)["PORT"];
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// BitConverter gives text like "0A-FF-10", and replacing the dashes gives "0A FF 10". An
        /// empty array yields an empty string; null throws ArgumentNullException.
        /// </summary>
        private string ConverToHexaValue(byte[] bytes)
        {
            string hexaValue = BitConverter.ToString(bytes);
            if (!string.IsNullOrEmpty(hexaValue) && hexaValue.Contains("-"))
            {
                hexaValue = hexaValue.Replace("-", " ");
            }
            return hexaValue;
        }

        /// <summary>
        /// This method will update the traffic log in observable collection object
        /// </summary>
        /// <param name="ioBuffer">IO buffer to log</param>
        /// <param name="modeInfo">Port description of the connection</param>
        private void UpdateTrafficLog(IOBuffer ioBuffer, string modeInfo)
        {
            try
            {
                if (ioBuffer == null)
                {
                    return;
                }
                // Skips any buffer whose DateTime is not strictly later than the last logged one,
                // so repeats and out-of-order buffers are dropped. _LastItemInfo starts at
                // DateTime.MinValue, so the first buffer passes unless its time is also MinValue.
                int newItemTimeStamp = DateTime.Compare(ioBuffer.DateTime, _LastItemInfo);
                if (newItemTimeStamp < 0 || newItemTimeStamp == 0)
                {
                    return;
                }

                LogCommunicationTraffic logViewModel;

                // On an exact, case-sensitive match with the RTU slave type, the response is
                // logged before the request and neither line goes to Log.Info. A null property set
                // or any other type logs the request first and mirrors each line to Log.Info. A
                // missing CONNECTIONTYPE key throws and is caught below.
                if (((System.Collections.Generic.Dictionary<string, string>)_ConnectionProperties) != null && (((System.Collections.Generic.Dictionary<string, string>)_ConnectionProperties))["CONNECTIONTYPE"].Equals("dpi.modbus.serial.rtuSlave"))
                {
                    logViewModel = GetResponseData(ioBuffer);
                    if (CommunicationLogs != null && logViewModel != null)
                    {
                        CommunicationLogs.Add(logViewModel);
                    }
                    logViewModel = GetRequestData(ioBuffer);
                    if (CommunicationLogs != null && logViewModel != null)
                    {
                        CommunicationLogs.Add(logViewModel);
                    }
                }
                else
                {
                    logViewModel = GetRequestData(ioBuffer);
                    if (CommunicationLogs != null && logViewModel != null)
                    {
                        CommunicationLogs.Add(logViewModel);
                        Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." +
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Traffic on Port " + modeInfo + ": " + logViewModel.Data);
                    }

                    logViewModel = GetResponseData(ioBuffer);
                    if (CommunicationLogs != null && logViewModel != null)
                    {
                        CommunicationLogs.Add(logViewModel);
                        Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." +
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Traffic on Port " + modeInfo + ": " + logViewModel.Data);
                    }
                }
                // Caps the list at 20000 entries by removing the oldest entries from the front.
                // Each RemoveAt(0) shifts the remaining items, raises its own change notification
                // and waits 1 ms on the UI thread.
                while (CommunicationLogs != null && CommunicationLogs.Count > 20000)
                {
                    Thread.Sleep(1);
                    CommunicationLogs.RemoveAt(0);
                }
                // Advanced only after the buffer is fully processed. If an exception is caught,
                // the time stays unchanged, so a later buffer with the same DateTime can still be
                // logged.
                _LastItemInfo = ioBuffer.DateTime;
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." +
                    MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }
        /// <summary>
        /// Handles network traffic of the connection and queues it for logging on the UI thread.
        /// </summary>
        /// <param name="connectionProperties">Connection properties of the traffic</param>
        /// <param name="ioBuffer">IO buffer holding request and response</param>
        private void OnTrafficUpdatedEvent(NamedProperties connectionProperties, IOBuffer ioBuffer)
        {
            // Runs on the thread that raised the event. The 1 ms sleep happens before filtering,
            // for every buffer on every connection.
            Thread.Sleep(1);
            // Traffic is kept only when its port key equals this instance's key. Two empty keys
            // also match, for example when neither property set has CONNECTIONTYPE.
            if (ioBuffer == null || !GetPort(_ConnectionProperties).Equals(GetPort(connectionProperties)))
            {
                return;
            }
            // Computed on the event thread before dispatching, so the queued action receives a
            // fixed string.
            string modeInfo = GetConnectionMode();

            // The queued action works on a new IOBuffer whose five members are assigned from the
            // event's buffer. Reassigning those members on the original buffer afterwards does not
            // change what gets logged.
            IOBuffer newIOBuffer = new IOBuffer();
            newIOBuffer.Address = ioBuffer.Address;
            newIOBuffer.DateTime = ioBuffer.DateTime;
            newIOBuffer.ID = ioBuffer.ID;
            newIOBuffer.RequestData = ioBuffer.RequestData;
            newIOBuffer.ResponseData = ioBuffer.ResponseData;
            // BeginInvoke queues the work and returns at once. UpdateTrafficLog then runs on the
            // UI dispatcher thread, where the bound ObservableCollection is changed, in the order
            // the buffers were queued.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                UpdateTrafficLog(newIOBuffer, modeInfo);
            }));
        }

        /// <summary>
        /// Builds the key that decides whether traffic belongs to this connection. For a
        /// CONNECTIONTYPE containing "tcp", the key is IPADDRESS followed by TCPPORT; otherwise it
        /// is PORT, for example "COM3". A null set, no CONNECTIONTYPE, or a missing needed key
        /// yields an empty string instead of throwing.
        /// </summary>
        private string GetPort(NamedProperties connectionProperties)
        {
            string port = string.Empty;
            if (connectionProperties == null || !((System.Collections.Generic.Dictionary<string, string>)connectionProperties).ContainsKey("CONNECTIONTYPE"))
            {
                return port;
            }
            if (!((System.Collections.Generic.Dictionary<string, string>)connectionProperties)["CONNECTIONTYPE"].Contains("tcp"))
            {
                if (((System.Collections.Generic.Dictionary<string, string>)connectionProperties).ContainsKey("PORT"))
                {
                    port = ((System.Collections.Generic.Dictionary<string, string>)connectionProperties)["PORT"];
                }
            }
            else if (((System.Collections.Generic.Dictionary<string, string>)connectionProperties).ContainsKey("IPADDRESS") && ((System.Collections.Generic.Dictionary<string, string>)connectionProperties).ContainsKey("TCPPORT"))
            {
                port = ((System.Collections.Generic.Dictionary<string, string>)connectionProperties)["IPADDRESS"] + ((System.Collections.Generic.Dictionary<string, string>)connectionProperties)["TCPPORT"];
            }
            return port;
        }

        /// <summary>
        /// Clears the log before dropping the reference and detaches the traffic handler. An
        /// UpdateTrafficLog call already queued adds nothing afterwards, because the collection is
        /// null. A second call finds both references null and skips those steps; base.Dispose runs
        /// on every call.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (CommunicationLogs != null)
                {
                    _CommunicationLogs.Clear();
                    _CommunicationLogs = null;
                }
                if (_NetworkService != null)
                {
                    _NetworkService.OnTrafficUpdatedEvent -= OnTrafficUpdatedEvent;
                    _NetworkService = null;
                }
                ClearLogCommand = null;
                _ConnectionProperties = null;
            }
            base.Dispose(isDisposable);
        }
    }
}
