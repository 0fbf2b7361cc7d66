/*
 * Uploads a torque curve for the XTERS232 curve widget set while a modal progress window is shown.
 * Execute finds the first TabControlLayout in the device's first widget, swaps the XTERS232 live
 * tabs in for the reference tabs, starts a BackgroundWorker and blocks in ShowDialog. The worker
 * subscribes indices 0 and 1 on the UI thread, waits five seconds and records whether
 * communication is still good. The completion handler shows the outcome, refreshes the graph and
 * disposes the worker and window. Execute then returns the data source's communication status.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.Core;
using DPI.Data;
using DPI.DeviceUI;
using DPI.Network;
using DPI.UI;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Operation built from a widget controller and run once through Execute; Device and
    /// _WidgetController come from OperationBase.
    /// </summary>
    public class UploadXTERS232TorqueCurveOperation : OperationBase, IOperation
    {
        #region Private Members
        /// <summary>
        /// Modal window shown by Execute and attached to the worker; Dispose closes and releases
        /// it.
        /// </summary>
        private VAProgressWindow _ProgressWindow;
        /// <summary>
        /// Worker driving the upload; Dispose unhooks its handlers and releases it.
        /// </summary>
        private BackgroundWorker _TorqueCurveThread;
        private TabControlLayout _TabControlLayout;
        /// <summary>
        /// Execute sets it to 1. HandleSubscribeAndRead then reuses it as the loop counter and
        /// leaves it at 2.
        /// </summary>
        private int _SubscribeIndex = -1;
        /// <summary>
        /// Execute sets it to 0, the index HandleSubscribeAndRead unsubscribes before subscribing.
        /// </summary>
        private int _UnSubscribeIndex = -1;
        private string _TorqueText = string.Empty;
        #endregion

        #region Constructor
        /// <summary>
        /// Once constructed, DataConfiguration configuration can be read
        /// </summary>
        /// <param name="deviceDataConfiguration"></param>
        public UploadXTERS232TorqueCurveOperation(DPI.UI.IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration)
        {
        }
        #endregion

        #region IOperation
        /// <summary>
        /// Read from device
        /// </summary>
        public bool Execute()
        {
            // Exceptions, including an index error when the device has no widgets, are logged and
            // turn into false.
            try
            {
                _SubscribeIndex = _UnSubscribeIndex = -1;
                // Status is forced to good first; DoWork and the final return read it again after
                // the upload.
                Device.SetCommunicationStatus((int)DeviceCommunicationStatus.IsGood);
                var widgetControl = Device.WidgetCollection[0].Widget as WidgetControl;
                if ((widgetControl == null) || (widgetControl.ControlList == null)) return false;
                // Takes the first control that is a TabControlLayout. A missing layout or item
                // list ends Execute with false before any worker starts.
                _TabControlLayout = widgetControl.ControlList.Where(item => item as TabControlLayout != null).FirstOrDefault() as TabControlLayout ;
                if ((_TabControlLayout == null) || (_TabControlLayout.Items ==null)) return false;
                
                // Always "torque curve" in this class; it fills the progress and result messages.
                _TorqueText = "torque curve";
                // Tabs are swapped only for the exact XTERS232TorqueCurveWidget name; other sets
                // keep their current visibility.
                if ((Device as DeviceUI).WidgetSetName.Equals("XTERS232TorqueCurveWidget"))
                {
                    HandleTabItemVisibility("XTERS232TorqueCurveDataPoints", "TorqueCurveReferenceDataPoints");
                    HandleTabItemVisibility("XTERS232TorqueCurveGraph", "TorqueCurveReferenceGraph");
                    HandleTabItemVisibility("XTERS232TorqueCurveInformation", "TorqueCurveReferenceInformation");
                }
                _SubscribeIndex = 1;
                _UnSubscribeIndex = 0;
                _TabControlLayout.SelectedIndex = 1;

                // SelectedIndex was just set to 1, so the first branch normally runs and the first
                // tab ends up selected. No model check applies here.
                if (_TabControlLayout.SelectedIndex == 1)
                {
                    _TabControlLayout.SelectedIndex = 0;
                }
                else if (_TabControlLayout.SelectedIndex == 3)
                {
                    _TabControlLayout.SelectedIndex = 2;
                }
                else if (_TabControlLayout.SelectedIndex == 4)
                {
                    _TabControlLayout.SelectedIndex = 4;
                }

                // Handlers are attached before RunWorkerAsync, so the completion event cannot be
                // missed.
                _TorqueCurveThread = new BackgroundWorker();
                _TorqueCurveThread.WorkerSupportsCancellation = true;
                _TorqueCurveThread.DoWork += new DoWorkEventHandler(OnTorqueCurveDoWork);
                _TorqueCurveThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnTorqueCurveWorkerCompleted);
                _ProgressWindow = new VAProgressWindow(((DPIBase)(Device as DeviceUI)).UnityContainer);
                _ProgressWindow.Information = string.Format(Device.ResourceProvider.GetString("res_UploadingTorqueConfig"), _TorqueText);
                _ProgressWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                _ProgressWindow.AttachWorker(_TorqueCurveThread);
                // The worker starts before ShowDialog, which blocks this call. Dispose in the
                // completion handler calls CloseWindow on this window.
                _TorqueCurveThread.RunWorkerAsync();
                _ProgressWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown; the caller sees them as a false return.
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, String.Concat(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, ".", MethodBase.GetCurrentMethod().DeclaringType.Name, ".", MethodBase.GetCurrentMethod().Name), "Exception raised:" + ex.Message, ex);
                return false;
            }
            // Reads the data source's status after the dialog returns, so the result reflects the
            // whole upload.
            return ((Device as DeviceUI).DataSource.GetCommunicationStatus() == (int)DeviceCommunicationStatus.IsGood)? true:false;
        }

        /// <summary>
        /// Every item must be a TabItem or the foreach cast throws. If both names are equal the tab
        /// ends Visible, because that check runs second.
        /// </summary>
        private void HandleTabItemVisibility(string visibleItemName, string collapseItemName)
        {
            if (_TabControlLayout.Items != null)
            {
                foreach (TabItem item in _TabControlLayout.Items)
                {
                    if (item.Name == collapseItemName)
                    {
                        item.Visibility = Visibility.Collapsed;
                    }
                    if (item.Name == visibleItemName)
                    {
                        item.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread. Dispatcher.Invoke blocks until the subscription setup
        /// finishes on the UI thread, then a five-second wait precedes the status check that
        /// becomes e.Result.
        /// </summary>
        private void OnTorqueCurveDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    HandleSubscribeAndRead();
                });
                Thread.Sleep(5000); // Subscribe sleep
                e.Result = ((Device as DeviceUI).DataSource.GetCommunicationStatus() == (int)DeviceCommunicationStatus.IsGood);
            }
            catch (Exception ex)
            {
                // The swallowed exception leaves e.Error and e.Result null, so the completion
                // handler reports a failed load.
                DPI.Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Runs on the UI thread after DoWork. It ends monitoring, shows the result and always
        /// finishes by disposing this operation.
        /// </summary>
        private void OnTorqueCurveWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Monitoring, switched on in HandleSubscribeAndRead, is switched off before any
            // branch.
            if (Device != null) (Device as DeviceUI).IsDataMonitoring = false;
            if (e.Error != null)
            {
                DPI.Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);
            }
            else if (Device != null && Device.ResourceProvider != null)
            {
                var iconStatus = MessageIcon.ErrorIcon;
                string msg = string.Empty;
                msg = string.Format(Device.ResourceProvider.GetString("res_TorqueLoadingNotSuccessfully"), _TorqueText);
                // When the service is not running the failure message is always shown and the
                // method disposes and returns, so UpdateDataSet is skipped on that path.
                if (!Convert.ToBoolean(GlobalSetting.GetSetting("IsServiceRunning")))
                {
                    VAMessageBox.Show(Device.ResourceProvider, msg, "res_ApplicationTitle", iconStatus, true);
                    Dispose(true);
                    return;
                }
                else
                {
                    // Only a boxed true switches to the success message and information icon.
                    if ((e.Result != null && e.Result is bool && (bool)e.Result))
                    {
                        msg = string.Format(Device.ResourceProvider.GetString("res_TorqueLoadingSuccessfully"), _TorqueText);
                        iconStatus = MessageIcon.InformationIcon;
                    }
                    VAMessageBox.Show(Device.ResourceProvider, msg, "res_ApplicationTitle", iconStatus, true);
                }
            }
            // The graph is looked up by the name TorqueProfileGraphLayout here as well.
            UpdateDataSet();
            // Unhooks the worker handlers and closes the progress window, releasing Execute from
            // ShowDialog.
            Dispose(true);
        }
        /// <summary>
        /// Refreshes the graph only when the named control is a VAStaticGraphControl and the device
        /// has an UpdateControlEvent handler; otherwise it does nothing.
        /// </summary>
        private void UpdateDataSet()
        {
            if (_WidgetController == null) return;
            var control = _WidgetController.GetControl("TorqueProfileGraphLayout");
            if (control != null)
            {
                var widget = control as VAStaticGraphControl;
                if (widget != null && Device is DeviceUI && (Device as DeviceUI).UpdateControlEvent != null)
                {
                    widget.UpdateDataSetValues();
                }
            }
        }
        /// <summary>
        /// used to handle the subscribe and call read function
        /// </summary>
        private void HandleSubscribeAndRead()
        {
            // Runs on the UI thread through Dispatcher.Invoke. After Dispose nulls the layout,
            // nothing happens.
            if (_TabControlLayout != null)
            {
                (Device as DeviceUI).IsDataMonitoring = true;
                // Makes the controller subscribable and stop after one full read, then drops index
                // 0 before resubscribing.
                _TabControlLayout.Controller.IsSubscribable = true;
                (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsAutoStopAfterOneCompleRead = true;
                (_TabControlLayout.Controller as VATorqueProfileWidgetController).UnSubscribe(_UnSubscribeIndex);

                _SubscribeIndex = 0;

                _SubscribeIndex = 0;
                // Subscribes indices 0 and 1, two calls in all, leaving _SubscribeIndex at 2.
                while (_SubscribeIndex <= 1)
                {
                    (_TabControlLayout.Controller as VATorqueProfileWidgetController).Subscribe(_SubscribeIndex);
                    _SubscribeIndex++;
                }
                (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsTorqueCurve = true;
                (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsReferenceTorqueCurve = false;
                (_TabControlLayout.Controller as VATorqueProfileWidgetController).ProfileType = Convert.ToInt32(ProfileType.TorqueCurveType);

                // Writes each bindable item's current Value back as its device value before the
                // refresh.
                foreach (DataItem item in _WidgetController.BindableItemCollection)
                {
                    item.SetDeviceValueInternal(item.Value);
                }
                // RefreshAsync is started and not awaited.
                _TabControlLayout?.Controller.RefreshAsync();
            }
        }
        #endregion

        #region Protected Member
        /// <summary>
        /// Called with true from the completion handler. CancelAsync only flags cancellation, and
        /// nulled fields make a second call skip each block.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_TorqueCurveThread != null)
                {
                    if (_TorqueCurveThread.IsBusy)
                    {
                        _TorqueCurveThread.CancelAsync();
                    }
                    _TorqueCurveThread.DoWork -= new DoWorkEventHandler(OnTorqueCurveDoWork);
                    _TorqueCurveThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnTorqueCurveWorkerCompleted);
                    _TorqueCurveThread.Dispose();
                    _TorqueCurveThread = null;
                }
                if (_ProgressWindow != null)
                {
                    _ProgressWindow.CloseWindow();
                    _ProgressWindow.Dispose();
                    _ProgressWindow = null;
                }
                _TabControlLayout = null;
            }
        } 
        #endregion
    }
}
