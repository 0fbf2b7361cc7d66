/*
 * Loads an archived torque or pressure profile from the device into the profile widget's tab
 * layout while a modal progress window is shown. Execute finds the tab layout, shows archived tabs
 * and hides live ones by device model and control value, and sets tab selection and subscription
 * indices. A background worker runs HandleSubscribeAndRead on the UI thread to switch the
 * controller's subscriptions and profile flags, then waits and samples communication status. The
 * completion handler shows the outcome, reads the archive header date for PST/FST-capable models,
 * refreshes the archived graph and disposes the operation.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using DPI;
using DPI.Common;
using DPI.Controls;
using DPI.Core;
using DPI.Data;
using DPI.Interface;
using DPI.UI;
using DPI.SnapOn;
using System.ComponentModel;
using System.Windows;
using DPI.DeviceUI;
using PRINENOR.Controls.Common;
using System.Reflection;
using System.Windows.Controls;

using Microsoft.Practices.Composite.Presentation.Events;
using DPI.Network;
using DPI.Configuration;
using DPI.Device;
using System.Windows.Controls.Primitives;
using PRINENOR.Hart.Controls;
using System.Resources;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Each Execute builds a new worker and progress window; the completion handler disposes both
    /// and clears the tab layout, so one run tears the instance down.
    /// </summary>
    public class UploadArchivedOperation : OperationBase
    {


        private VAProgressWindow _ProgressWindow;
        private BackgroundWorker _TorqueProfileThread;
        /// <summary>
        /// Found in Execute and used by both visibility helpers and HandleSubscribeAndRead; Dispose
        /// sets it to null.
        /// </summary>
        private TabControlLayout _TabControlLayout;
        /// <summary>
        /// Index passed to the controller's Subscribe. Each Execute resets it to -1 and then sets
        /// it by device model; the FST loop in HandleSubscribeAndRead leaves it at 18.
        /// </summary>
        private int _SubscribeIndex = -1;
        /// <summary>
        /// Index passed to UnSubscribe, also reset to -1 each run. In the PST and FST branches it
        /// copies _SubscribeIndex before that changes, so there it is -1.
        /// </summary>
        private int _UnSubscribeIndex = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="UploadArchivedOperation" /> class.
        /// </summary>
        /// <param name="deviceDataConfiguration">The device data configuration.</param>
        public UploadArchivedOperation(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration) { }

        /// <summary>
        /// Executes this instance.
        /// </summary>
        /// <returns></returns>
        public bool Execute()
        {
            try
            {
                // The reset keeps one run's indices from carrying into the next; branches below
                // that assign nothing leave both at -1.
                _SubscribeIndex = _UnSubscribeIndex = -1;

                Device.SetCommunicationStatus(StatusCode.Good);

                // Only the first widget is inspected. If it is not a WidgetControl the as-cast
                // yields null and Execute returns false without starting the worker.
                WidgetControl widget = Device.WidgetCollection[0].Widget as WidgetControl;

                if (widget == null || widget.ControlList == null)
                {
                    return false;
                }

                // Takes the first TabControlLayout in the widget's control list; all tab
                // visibility and subscription work below acts on it.
                _TabControlLayout = widget.ControlList.Where(T => T is TabControlLayout).FirstOrDefault() as TabControlLayout;

                if (_TabControlLayout == null || _TabControlLayout.Items == null)
                {
                    return false;
                }

                // The PST/FST-capable models are TEC2, Model500, and M2CP only when its widget set
                // is PSTFSTTorqueProfileWidget. The same test is repeated in
                // HandleSubscribeAndRead and the completion handler, so a model added here must be
                // added in all three.
                if (Device.Identity.DeviceModel.Equals("TEC2") ||
                    Device.Identity.DeviceModel.Equals("Model500") ||
                   (Device.Identity.DeviceModel.Equals("M2CP") && (Device as DeviceUI).WidgetSetName.Equals("PSTFSTTorqueProfileWidget")))
                {
                    try
                    {
                        if (ControlDefinition != null)
                        {
                            switch (ControlDefinition.Value)
                            {
                                case "LoadArchievedPSTProfile":
                                    // Each call shows the first named tab and collapses the rest.
                                    // Together the three show the PST archived data points and
                                    // graph, and hide the live PST and FST tabs, the FST archive
                                    // tabs and both profile information tabs.
                                    HandleTabItemVisibility("PSTTorqueProfileArchivedDataPoints", "FSTTorqueProfileDataPoints", "PSTTorqueProfileDataPoints", "FSTTorqueProfileArchivedDataPoints");
                                    HandleTabItemVisibility("PSTTorqueProfileArchivedGraph", "FSTTorqueProfileGraph", "PSTTorqueProfileGraph", "FSTTorqueProfileArchivedGraph");
                                    HandleTabItemVisibility("PSTTorqueProfileArchivedGraph", "PSTProfileInformation", "FSTProfileInformation", string.Empty);
                                    // Trace: after the reset both indices are -1, so the
                                    // unsubscribe index stays -1, the PST archive subscribes index
                                    // 9, and tab 3 is selected.
                                    _UnSubscribeIndex = _SubscribeIndex;
                                    _SubscribeIndex = 9;
                                    _TabControlLayout.SelectedIndex = 3;
                                    break;

                                case "LoadArchievedFSTProfile":
                                    HandleTabItemVisibility("FSTTorqueProfileArchivedDataPoints", "PSTTorqueProfileArchivedDataPoints", "FSTTorqueProfileDataPoints", "PSTTorqueProfileDataPoints");
                                    HandleTabItemVisibility("FSTTorqueProfileArchivedGraph", "PSTTorqueProfileArchivedGraph", "FSTTorqueProfileGraph", "PSTTorqueProfileGraph");
                                    HandleTabItemVisibility("FSTTorqueProfileArchivedGraph", "FSTProfileInformation", "PSTProfileInformation", string.Empty);
                                    // _SubscribeIndex stays -1 here; HandleSubscribeAndRead
                                    // replaces it with the range 10 to 17 for the FST archive, and
                                    // tab 4 is selected.
                                    _UnSubscribeIndex = _SubscribeIndex;

                                    _TabControlLayout.SelectedIndex = 4;
                                    break;
                                // Any other control value changes no tabs and leaves both indices
                                // at -1.
                                default:
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure while changing tabs is logged and does not stop the upload;
                        // the worker still starts.
                        Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised while Handling Visibilty of LoadArchievedPSTProfile, LoadArchievedFSTProfile profiles", ex);
                    }
                }
                else if (Device.Identity.DeviceModel.Equals("EHO"))
                {
                    // EHO shows archived pressure tabs instead of torque tabs.
                    HandleTabItemVisibility("PSTPressureProfileArchivedDataPoints", "PSTPressureProfileDataPoints");
                    HandleTabItemVisibility("PSTPressureProfileArchivedGraph", "PSTPressureProfileGraph");
                    _TabControlLayout.SelectedIndex = 2;
                    // Trace: the chained assignment sets both indices to 2, then the subscribe
                    // index is overwritten with 1, leaving unsubscribe 2 and subscribe 1.
                    _UnSubscribeIndex = _SubscribeIndex = 2;
                    _SubscribeIndex = 1;
                }
                else
                {
                    // Every other model uses the general torque archive tabs, unsubscribing index
                    // 0 and subscribing index 1; the tab selection is left as it was.
                    HandleTabItemVisibility("TorqueProfileArchivedDataPoints", "TorqueProfileDataPoints");
                    HandleTabItemVisibility("TorqueProfileArchivedGraph", "TorqueProfileGraph");
                    _SubscribeIndex = 1;
                    _UnSubscribeIndex = 0;
                }

                // Every model listed here took the general branch above, so the selection is still
                // whatever tab was open. Tab 0 moves to 1 and tab 2 moves to 3, while tab 4 and
                // any other tab stay selected.
                if (Device.Identity.DeviceModel.Equals("TEC2000") ||
                    Device.Identity.DeviceModel.Equals("MPA") ||
                    (Device.Identity.DeviceModel.Equals("M2CP") && !(Device as DeviceUI).WidgetSetName.Equals("PSTFSTTorqueProfileWidget")) ||
                    Device.Identity.DeviceModel.Equals("HQDCM32") ||
                    Device.Identity.DeviceModel.Equals("HQDCM33") ||
                    Device.Identity.DeviceModel.Equals("RTS"))
                {
                    if (_TabControlLayout.SelectedIndex == 0)
                    {
                        _TabControlLayout.SelectedIndex = 1;
                    }
                    else if (_TabControlLayout.SelectedIndex == 2)
                    {
                        _TabControlLayout.SelectedIndex = 3;
                    }
                    else if (_TabControlLayout.SelectedIndex == 4)
                    {
                        _TabControlLayout.SelectedIndex = 4;
                    }
                }

                _TorqueProfileThread = new BackgroundWorker();
                _TorqueProfileThread.WorkerSupportsCancellation = true;
                _TorqueProfileThread.DoWork += new DoWorkEventHandler(OnTorqueProfileDoWork);
                _TorqueProfileThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnTorqueProfileWorkerCompleted);

                _ProgressWindow = new VAProgressWindow((this.Device as DeviceUI).UnityContainer);
                // The text comes from the resource provider; a null ResourceProvider throws here
                // and the outer catch returns false.
                _ProgressWindow.Information = base.Device.ResourceProvider.GetString("res_UploadingArchiveProfileConfig");
                _ProgressWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                _ProgressWindow.AttachWorker(_TorqueProfileThread);

                // Started before ShowDialog because ShowDialog blocks this thread until the window
                // closes; the completion handler then runs through the dialog's message loop.
                _TorqueProfileThread.RunWorkerAsync(widget);

                _ProgressWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                // Any exception before the dialog returns is logged and reported as false.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
                return false;
            }
            // The return value is the device's communication status after the dialog closes, not
            // the worker's result; the worker's result only chooses which message is shown.
            return (Device as DeviceUI).DeviceCommunicationStatus == StatusCode.Good;
        }

        /// <summary>
        /// Called when [upload archive torque profile do work].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DoWorkEventArgs"/> instance containing the event data.</param>
        private void OnTorqueProfileDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // HandleSubscribeAndRead changes WPF tabs and the widget controller, so it runs
                // synchronously on the UI thread. That thread is free to serve the call while
                // ShowDialog pumps messages, and Invoke rethrows its exceptions into the catch
                // below.
                Application.Current.Dispatcher.Invoke(delegate
                {
                    HandleSubscribeAndRead();
                });
                // This is a fixed wait before sampling the status: 15 seconds when the protocol
                // type contains HART, 5 seconds otherwise.
                if (Device.Identity.ProtocolType.Contains("HART"))
                {
                    Thread.Sleep(15000);
                }
                else
                {
                    Thread.Sleep(5000);
                }
                // True only when the data source reports Good after the wait.
                e.Result = (Device as DeviceUI).DataSource.GetCommunicationStatus() == StatusCode.Good;
            }
            catch (Exception ex)
            {
                // On an exception e.Result stays null, which the completion handler treats as
                // failure.
                Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }


        /// <summary>
        /// Called when [torque profile worker completed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void OnTorqueProfileWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Turns off the monitoring that HandleSubscribeAndRead switched on; it runs before any
            // branch, so every path through this handler resets it.
            if (Device != null)
            {
                (Device as DeviceUI).IsDataMonitoring = false;
            }

            // A worker error is only logged; no message box is shown, but UpdateDataSet and
            // Dispose still run.
            if (e.Error != null)
            {
                //Error handling.
                Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);
            }
            else
            {
                if (Device != null && Device.ResourceProvider != null)
                {
                    MessageIcon messageIcon = MessageIcon.ErrorIcon;
                    bool isFailed = true;
                    string resultMesssge = Device.ResourceProvider.GetString("res_ArchivedTorqueLoadingNotSuccessfully");
                    // When the service is not running, only the failure message is shown and the
                    // method returns early. That early return skips UpdateDataSet, but the
                    // operation is still disposed, which closes the progress window.
                    if (!Convert.ToBoolean(GlobalSetting.GetSetting("IsServiceRunning")))
                    {
                        VAMessageBox.Show(Device.ResourceProvider, resultMesssge, "res_ApplicationTitle", messageIcon, true);
                        Dispose(true);
                        return;
                    }
                    else
                    {
                        // Success needs a boxed true. A null result from a caught exception keeps
                        // the failure message and the error icon.
                        if (e.Result != null && e.Result is bool && (bool)e.Result)
                        {
                            isFailed = false;
                            resultMesssge = Device.ResourceProvider.GetString("res_ArchivedTorqueLoadingSuccessfully");
                            messageIcon = MessageIcon.InformationIcon;
                        }

                        VAMessageBox.Show(Device.ResourceProvider, resultMesssge, "res_ApplicationTitle", messageIcon, true);
                        // On failure the operation is disposed and UpdateDataSet is skipped.
                        if (isFailed)
                        {
                            Dispose(true);
                            return;
                        }
                        // After a successful load, only the PST/FST-capable models read the
                        // archive header time and date from the device.
                        if (Device.Identity.DeviceModel.Equals("TEC2") ||
                           Device.Identity.DeviceModel.Equals("Model500") ||
                           (Device.Identity.DeviceModel.Equals("M2CP") && (Device as DeviceUI).WidgetSetName.Equals("PSTFSTTorqueProfileWidget")))
                        {
                            (Device as DeviceUI).ProfileFormattedDateTime = GetFormattedDateTimeFromDevice();
                        }
                    }
                }
            }
            // Reached on success, after a logged worker error, or when Device or its
            // ResourceProvider is null.
            UpdateDataSet();
            // Disposal closes the progress window, letting ShowDialog in Execute return.
            Dispose(true);
        }

        /// <summary>
        /// Reads the archived profile header time and date from the device.
        /// </summary>
        /// <returns></returns>
        private DateTime GetFormattedDateTimeFromDevice()
        {
            DPI.Data.ItemCollection collection = new DPI.Data.ItemCollection();
            ItemValueResultCollection itemValueResultCollection = new ItemValueResultCollection();
            DiagnosticInfoCollection diagnostics = null;

            // The archive flags that HandleSubscribeAndRead set on the controller decide which
            // header items are read. With neither flag set the collection is empty.
            if ((_WidgetController as VATorqueProfileWidgetController).IsPSTArchiveTorqueProfile)
            {
                collection.Add(new Item { Name = "VA_PSTArchivedHeaderTime" });
                collection.Add(new Item { Name = "VA_PSTArchivedHeaderDate" });
            }
            else if ((_WidgetController as VATorqueProfileWidgetController).IsFSTArchiveTorqueProfile)
            {
                collection.Add(new Item { Name = "VA_FSTArchivedHeaderTime" });
                collection.Add(new Item { Name = "VA_FSTArchivedHeaderDate" });
            }
            Device.Read(new OperationContext(), collection, out itemValueResultCollection, out diagnostics);
            // Exactly two values are needed, time first and then date. Any other count returns the
            // current time without passing through GetDateTime.
            if (itemValueResultCollection.Count == 2)
            {
                // Convert.ToInt16 throws OverflowException for values outside -32768 to 32767, and
                // nothing in this method catches it.
                byte[] tByte = DateTimeConverterUtility.ConvertIntToByteArray(Convert.ToInt16(itemValueResultCollection[0].Value));
                byte[] dByte = DateTimeConverterUtility.ConvertIntToByteArray(Convert.ToInt16(itemValueResultCollection[1].Value));

                // The time bytes are placed before the date bytes, and the joined array is
                // reversed before parsing.
                var result = tByte.Concat(dByte).ToArray();
                DateTime getFormattedDateTime = DateTime.Now;

                result = DateParserHelper.ReverseByteArray(result);

                // With fewer than four bytes the value stays DateTime.Now, which is still passed
                // to GetDateTime.
                if (result != null && result.Length >= 4)
                {
                    getFormattedDateTime = DateParserHelper.GetTimeFormat(DateParserHelper.GetBitString(DateParserHelper.GetByteForTime(result)));
                }

                return (Device as DeviceUI).GetDateTime(getFormattedDateTime);
            }
            return DateTime.Now;
        }

        /// <summary>
        /// Scans every tab: the one named collapseItemName is collapsed and the one named
        /// visibleItemName is shown. If both names match the same tab it ends visible, because the
        /// show check runs second. The foreach casts each item to TabItem, so any other item type
        /// throws InvalidCastException.
        /// </summary>
        private void HandleTabItemVisibility(string visibleItemName, string collapseItemName)
        {
            if (_TabControlLayout.Items != null)
            {
                foreach (TabItem titem in _TabControlLayout.Items)
                {
                    if (titem.Name == collapseItemName)
                    {
                        titem.Visibility = Visibility.Collapsed;
                    }

                    if (titem.Name == visibleItemName)
                    {
                        titem.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Same rule with three collapse names: a tab matching any of them is hidden, and the
        /// visible name wins on a clash.
        /// </summary>
        private void HandleTabItemVisibility(string visibleItemName, string collapseItemName1, string collapseItemName2, string collapseItemName3)
        {
            if (_TabControlLayout.Items != null)
            {
                foreach (TabItem titem in _TabControlLayout.Items)
                {
                    if (titem.Name == collapseItemName1 || titem.Name == collapseItemName2 || titem.Name == collapseItemName3)
                    {
                        titem.Visibility = Visibility.Collapsed;
                    }

                    if (titem.Name == visibleItemName)
                    {
                        titem.Visibility = Visibility.Visible;
                    }
                }
            }
        }


        /// <summary>
        /// Handle Subscribe and Read
        /// </summary>
        private void HandleSubscribeAndRead()
        {
            // This runs on the UI thread through Dispatcher.Invoke from DoWork. Its steps run in
            // order: monitoring and subscription flags are set, the old index is unsubscribed and
            // the new ones subscribed, profile flags are chosen, bound values are re-set, and a
            // refresh is started.
            if (_TabControlLayout != null)
            {
                (Device as DeviceUI).IsDataMonitoring = true;
                _TabControlLayout.Controller.IsSubscribable = true;
                (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsAutoStopAfterOneCompleRead = true;

                (_TabControlLayout.Controller as VATorqueProfileWidgetController).UnSubscribe(_UnSubscribeIndex);

                // ControlDefinition is dereferenced without a null check in this branch and the
                // EHO branch below. A null definition there throws back into DoWork's catch.
                if (Device.Identity.DeviceModel.Equals("TEC2") ||
                    Device.Identity.DeviceModel.Equals("Model500") ||
                   (Device.Identity.DeviceModel.Equals("M2CP") && (Device as DeviceUI).WidgetSetName.Equals("PSTFSTTorqueProfileWidget")))
                {
                    if (ControlDefinition.Value.Equals("LoadArchievedFSTProfile"))
                    {
                        // The FST archive subscribes eight indices, 10 through 17, and leaves
                        // _SubscribeIndex at 18; PST subscribes the single index 9 set in Execute.
                        _SubscribeIndex = 10;

                        while (_SubscribeIndex <= 17)
                        {
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).Subscribe(_SubscribeIndex);
                            _SubscribeIndex++;
                        }
                    }
                    else
                    {
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).Subscribe(_SubscribeIndex);
                    }
                }
                else
                {
                    (_TabControlLayout.Controller as VATorqueProfileWidgetController).Subscribe(_SubscribeIndex);
                }

                // Chooses the profile the controller treats as loaded. The PST/FST-capable models
                // get PST or FST archive, EHO gets PST archive pressure, and every other model
                // gets the general archive type. The torque branches clear the competing flags.
                if (Device.Identity.DeviceModel.Equals("TEC2") ||
                    Device.Identity.DeviceModel.Equals("Model500") ||
                   (Device.Identity.DeviceModel.Equals("M2CP") && (Device as DeviceUI).WidgetSetName.Equals("PSTFSTTorqueProfileWidget")))
                {
                    if (ControlDefinition.Value.Equals("LoadArchievedPSTProfile"))
                    {
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTArchiveTorqueProfile = true;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsFSTArchiveTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsFSTTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).ProfileType = Convert.ToInt32(ProfileType.PSTArchiveTorqueProfileType);
                    }
                    else if (ControlDefinition.Value.Equals("LoadArchievedFSTProfile"))
                    {
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsFSTArchiveTorqueProfile = true;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTArchiveTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsFSTTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).ProfileType = Convert.ToInt32(ProfileType.FSTArchiveTorqueProfileType);
                    }
                }
                else if (Device.Identity.DeviceModel.Equals("EHO"))
                {
                    // For EHO only the PST control value sets anything; other values leave the
                    // controller's flags and ProfileType unchanged.
                    if (ControlDefinition.Value.Equals("LoadArchievedPSTProfile"))
                    {
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTArchivePressureProfile = true;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).ProfileType = Convert.ToInt32(ProfileType.PSTArchivePressureProfileType);
                    }
                }
                else
                {
                    (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsArchiveProfileType = true;
                    (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsProfileType = false;
                    (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTTorqueProfile = false;
                    (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsFSTTorqueProfile = false;
                    (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTArchiveTorqueProfile = false;
                    (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsFSTArchiveTorqueProfile = false;
                }

                foreach (DataItem binditem in _WidgetController.BindableItemCollection)
                {
                    //Forced initialization- To initialize to blank string (or) adding tag Fixed and StringFormat will set "--" for all practical purpose if data bytes not received during 1st read
                    binditem.SetDeviceValueInternal(binditem.Value);
                }

                // Called last, after subscriptions and profile flags are in place.
                _TabControlLayout?.Controller.RefreshAsync();
            }
        }

        private void UpdateDataSet()
        {
            // Does nothing without a widget controller, or when ArchivedProfileGraphLayout is not
            // a VAStaticGraphControl. The graph updates only when the device is a DeviceUI with an
            // UpdateControlEvent handler attached.
            if (_WidgetController == null)
                return;
            IControl control = _WidgetController.GetControl("ArchivedProfileGraphLayout");
            if (control != null)
            {
                VAStaticGraphControl staticGraph = control as VAStaticGraphControl;
                if (staticGraph != null && this.Device is DeviceUI && (this.Device as DeviceUI).UpdateControlEvent != null)
                    staticGraph.UpdateDataSetValues();
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="isDisposable"></param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_TorqueProfileThread != null)
                {
                    // When Dispose is called from the completion handler the worker is no longer
                    // busy. CancelAsync only requests cancellation and does not stop a running
                    // DoWork.
                    if (_TorqueProfileThread.IsBusy)
                    {
                        _TorqueProfileThread.CancelAsync();
                    }
                    // New delegate instances remove the handlers because delegates compare by
                    // target and method.
                    _TorqueProfileThread.DoWork -= new DoWorkEventHandler(OnTorqueProfileDoWork);
                    _TorqueProfileThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnTorqueProfileWorkerCompleted);
                    _TorqueProfileThread.Dispose();
                    _TorqueProfileThread = null;
                }

                if (_ProgressWindow != null)
                {
                    _ProgressWindow.CloseWindow();
                    _ProgressWindow.Dispose();
                    _ProgressWindow = null;
                }
                // Clearing the layout makes a later HandleSubscribeAndRead call do nothing, since
                // it checks for null first.
                _TabControlLayout = null;
            }
        }
    }


}
