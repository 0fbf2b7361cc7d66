/*
 * Drives an image icon whose picture reflects a device's state, and feeds alarm and warning
 * results into sibling status controls of the same controller. Initialize shows the default
 * state's image and, when AutoUpdate is set, subscribes UpdateEvent to the aggregator's
 * UpdateControlEvent. Each "Value" change on a bound data item rebuilds a filtered list of alarm
 * and warning items and scans it twice, first for alarms and then for warnings. The _IsStoped flag
 * is shared between these paths: a disconnect event clears it on the UI thread, and data changes
 * are then ignored until a later event carries boolean true. Dispose undoes the subscription and
 * the click handler.
 */
using DPI;
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.Data;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using PRINENOR.Controls.Events;

namespace PRINENOR.Controls
{
    public partial class VAImageStateControl : ImageStateControl
    {
        #region Fields

        /// <summary>
        /// Set only when Initialize subscribed; it gates both click publishing and the unsubscribe
        /// in Dispose.
        /// </summary>
        private UpdateControlEvent _UpdateControlEvent;
        private IEventAggregator _EventAggregator;
        /// <summary>
        /// Rebuilt by UpdateBindableCollection on every "Value" change; the two scans in
        /// DataItem_PropertyChanged read it.
        /// </summary>
        private DataItemCollection _BindableCollection;
        /// <summary>
        /// Starts true, so data changes are processed from the first one. UpdateEvent sets it false
        /// after showing the "BadState" image, and sets it back to true when an event carries
        /// boolean true.
        /// </summary>
        private bool _IsStoped = true;
        #endregion Fields

        #region Constructors

        public VAImageStateControl()
        {
            this.InitializeComponent();

            // Clicks are published only when a point falls inside a fixed area of the icon, as
            // checked in OnImageStatusClick.
            this.Icon.MouseLeftButtonDown += new MouseButtonEventHandler(OnImageStatusClick);
            this.Icon.Height = 25;
        }

        #endregion Constructors
        /// <summary>
        /// The path is resolved as a relative Uri. UriSource must be set between BeginInit and
        /// EndInit so that the bitmap loads with that source.
        /// </summary>
        private System.Windows.Media.ImageSource GetImageSource(string imageSource)
        {
            System.Windows.Media.Imaging.BitmapImage bitmap = new System.Windows.Media.Imaging.BitmapImage();
            bitmap.BeginInit();
            bitmap.UriSource = new Uri(imageSource, UriKind.Relative);
            bitmap.EndInit();
            return bitmap;
        }

        #region Public Methods

        /// <summary>
        /// Exits early, leaving the icon without a picture, when there is no ImageStateDefinition,
        /// no DefaultState or no child images. Any exception is logged and not rethrown.
        /// </summary>
        public override void Initialize()
        {
            try
            {
                base.Initialize();

                ImageStateDefinition layout = this.Definition as ImageStateDefinition;
                if (layout == null || String.IsNullOrEmpty(layout.DefaultState) || layout.Children == null || layout.Children.Count <= 0)
                {
                    return;
                }

                // A feature set that does not match collapses the control by zeroing the
                // definition's width. It returns before subscribing, so the control never reacts
                // to update events.
                if (!string.IsNullOrWhiteSpace(layout.IncludeIf) && !this.Device.IsFeatureSetMatch(layout.IncludeIf))
                {
                    layout.Width = 0;
                    return;
                }

                if (!layout.Enabled)
                {
                    this.Opacity = 0.3;
                }

                // The first ImageDefinition child whose Value equals DefaultState supplies the
                // starting picture; if none matches, the icon stays empty.
                ImageDefinition image = layout.Children.Where(s => s is ImageDefinition && ((s as ImageDefinition).Value == layout.DefaultState)).FirstOrDefault() as ImageDefinition;
                if (image != null)
                {
                    this.Icon.Source = this.GetImageSource(image.ImageSource);
                }

                // Each step runs only if the previous one produced a value. Without AutoUpdate or
                // a Container nothing subscribes, clicks publish nothing and Dispose has nothing
                // to unsubscribe.
                if (this.Container != null && layout.AutoUpdate)
                {
                    _EventAggregator = this.Container.Resolve<IEventAggregator>();
                }
                if (_EventAggregator != null)
                {
                    _UpdateControlEvent = _EventAggregator.GetEvent<UpdateControlEvent>();
                }
                if (_UpdateControlEvent != null)
                {
                    _UpdateControlEvent.Subscribe(UpdateEvent);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "."
                                            + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }
        /// <summary>
        /// Publishes a navigation request only when subscribed, when a NavigationWidget is
        /// configured and when Tag holds true. The click must also land within X 97..198 and Y
        /// 50..67 of the icon. For example, a click at (120, 60) publishes, while one at (120, 40)
        /// does nothing.
        /// </summary>
        private void OnImageStatusClick(object sender, MouseButtonEventArgs e)
        {
            Point ptCode = e.GetPosition(Icon);
            if (_UpdateControlEvent != null && !string.IsNullOrEmpty(this.Definition.NavigationWidget) && this.Tag != null && (bool)this.Tag)
            {
                if (ptCode.X >= 97 && ptCode.X <= 198 && ptCode.Y >= 50 && ptCode.Y <= 67)
                    _UpdateControlEvent.Publish(new WidgetInfo()
                        {
                            WidgetName = this.Definition.NavigationWidget,
                            EventName = "OnDeviceStatusNavigationEvent"
                        });
            }

        }

        /// <summary>
        /// Builds a fresh collection each time from the controller's bindable items. It keeps the
        /// three exact names plus any name ending in "AlarmStatus" or "WarningStatus", and skips a
        /// name the collection reports as already present. With no Controller or no items, the
        /// previous collection is left in place.
        /// </summary>
        public void UpdateBindableCollection()
        {
            if (this.Controller != null && this.Controller.BindableItemCollection != null)
            {
                _BindableCollection = new DataItemCollection();
                foreach (DataItem dataItem in this.Controller.BindableItemCollection)
                {
                    if (dataItem.Name.Equals("VA_AlarmTabStatus") || dataItem.Name.Equals("VA_WarningsTabStatus") || dataItem.Name.Equals("VA_DeviceStatus") ||
                        dataItem.Name.EndsWith("AlarmStatus") || dataItem.Name.EndsWith("WarningStatus"))
                    {
                        if (!_BindableCollection.Contains(dataItem.Name))
                        {
                            _BindableCollection.Add(dataItem);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handles a change only while _IsStoped is true and only for the "Value" property, after
        /// the base handler has run. The alarm and warning work is limited to the XTE3000 and
        /// ICON3000 models using the FF or HART protocol. Exceptions are logged and swallowed.
        /// </summary>
        public override void DataItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (_IsStoped)
                {
                    base.DataItem_PropertyChanged(sender, e);
                    if (e.PropertyName.Equals("Value"))
                    {
                        UpdateBindableCollection();
                        if (this.Device != null)
                        {
                            // Equals is called on DeviceModel and ProtocolType, so the device
                            // identity must supply both values.
                            if (this.Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000"))
                            {
                                if (this.Device.Identity.ProtocolType.Equals(PRINENOR.Database.ProtocolType.FF_PROTOCOL.ToString()) || this.Device.Identity.ProtocolType.Equals(PRINENOR.Database.ProtocolType.HART_PROTOCOL.ToString()))
                                {
                                    VAColorStateControl vaDeviceStatus = null;
                                    VAColorStateControl vaAlarmTabstatus = null;
                                    VAColorStateControl vaWarninngTabstatus = null;
                                    IControl vaDevice = null;
                                    bool isActiveAlarm = false;
                                    bool isActiveWarning = false;
                                    if (this.Controller != null)
                                    {
                                        vaAlarmTabstatus = this.Controller.GetControl("VA_AlarmTabStatus") as VAColorStateControl;
                                        vaWarninngTabstatus = this.Controller.GetControl("VA_WarningsTabStatus") as VAColorStateControl;
                                        // vaDevice is looked up by name and control type as an
                                        // IControl. vaDeviceStatus is fetched only outside
                                        // ValveControlWidget, so in that widget only vaDevice
                                        // receives severity states.
                                        vaDevice = this.Controller.GetControlByControlTtype("VA_DeviceStatus", "VAImageStateControl");
                                    }
                                    if (!this.Controller.Definition.Name.Equals("ValveControlWidget"))
                                    {
                                        vaDeviceStatus = this.Controller.GetControl("VA_DeviceStatus") as VAColorStateControl;
                                    }
                                    // Alarm pass. An item counts as active when either DeviceValue
                                    // or UserValue renders as "Active". The whole pass is skipped
                                    // when the alarm tab control was not found.
                                    foreach (DataItem binding in _BindableCollection)
                                    {
                                        if (vaAlarmTabstatus != null)
                                        {
                                            if ((binding.DeviceValue != null && binding.DeviceValue.ToString() == "Active") ||
                                                (binding.UserValue != null && binding.UserValue.ToString() == "Active"))
                                            {
                                                if (binding.Name.EndsWith("AlarmStatus"))
                                                {
                                                    isActiveAlarm = true;
                                                    vaAlarmTabstatus.UpdateDataSetValue("Active");
                                                    if (!string.IsNullOrEmpty(binding.Definition.AlarmCategory))
                                                    {
                                                        // Severity is the second underscore-separated part
                                                        // of AlarmCategory. For example, "X_1" gives "1",
                                                        // which maps to "Maintainance" below; "0" maps to
                                                        // "Failed", "2" to "OffSpec", and any other value to
                                                        // "Good".
                                                        String alarmSeverity = binding.Definition.AlarmCategory.Split('_')[1];
                                                        // In StatusMonitorWidget, each of these breaks
                                                        // leaves the outer alarm loop. The first active
                                                        // alarm item with a category therefore decides the
                                                        // device state, and later items are not scanned.
                                                        if (this.Controller.Definition.Name.Equals("StatusMonitorWidget") && vaDeviceStatus != null && vaDevice != null)
                                                        {
                                                            if (string.IsNullOrEmpty(binding.Definition.AlarmCategory)) { continue; }
                                                            else if (alarmSeverity.Equals("0"))
                                                            {
                                                                vaDevice.UpdateDataSetValue("Failed");
                                                                vaDeviceStatus.UpdateDataSetValue("Failed");
                                                                break;
                                                            }
                                                            else if (alarmSeverity.Equals("1"))
                                                            {
                                                                vaDevice.UpdateDataSetValue("Maintainance");
                                                                vaDeviceStatus.UpdateDataSetValue("Maintainance");
                                                                break;
                                                            }
                                                            else if (alarmSeverity.Equals("2"))
                                                            {
                                                                vaDevice.UpdateDataSetValue("OffSpec");
                                                                vaDeviceStatus.UpdateDataSetValue("OffSpec");
                                                                break;
                                                            }
                                                            else
                                                            {
                                                                vaDevice.UpdateDataSetValue("Good");
                                                                vaDeviceStatus.UpdateDataSetValue("Good");
                                                                break;
                                                            }
                                                        }
                                                        else if (this.Controller.Definition.Name.Equals("ValveControlWidget") && vaDevice != null)
                                                        {
                                                            // The inner loop only stops at the first item with
                                                            // any category. The severity it applies is always
                                                            // the one from the outer item, never the one from
                                                            // innerItem.
                                                            foreach (DataItem innerItem in _BindableCollection)
                                                            {
                                                                if (!string.IsNullOrEmpty(innerItem.Definition.AlarmCategory))
                                                                {
                                                                    if (alarmSeverity.Equals("0"))
                                                                    {
                                                                        vaDevice.UpdateDataSetValue("Failed");
                                                                        break;
                                                                    }
                                                                    else if (alarmSeverity.Equals("1"))
                                                                    {
                                                                        vaDevice.UpdateDataSetValue("Maintainance");
                                                                        break;
                                                                    }
                                                                    else if (alarmSeverity.Equals("2"))
                                                                    {
                                                                        vaDevice.UpdateDataSetValue("OffSpec");
                                                                        break;
                                                                    }
                                                                    else
                                                                    {
                                                                        vaDevice.UpdateDataSetValue("Good");
                                                                        break;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            
                                        }
                                    }
                                    // Runs only when no active alarm was seen. It resets the tab
                                    // to "Inactive" and the device state to "Good" for whichever
                                    // widget type applies.
                                    if (!isActiveAlarm)
                                    {
                                        if (vaAlarmTabstatus != null)
                                        {
                                            vaAlarmTabstatus.UpdateDataSetValue("Inactive");
                                        }
                                        if (this.Controller.Definition.Name.Equals("StatusMonitorWidget") && vaDeviceStatus != null && vaDevice != null)
                                        {
                                            vaDevice.UpdateDataSetValue("Good");
                                            vaDeviceStatus.UpdateDataSetValue("Good");
                                        }
                                        if (this.Controller.Definition.Name.Equals("ValveControlWidget") && vaDevice != null)
                                        {
                                            vaDevice.UpdateDataSetValue("Good");
                                        }
                                    }
                                    // Warning pass, run separately after the alarm results are
                                    // applied. It uses the same "Active" test, but only for names
                                    // ending in "WarningStatus", and affects only the warnings
                                    // tab.
                                    foreach (DataItem binding in _BindableCollection)
                                    {
                                        if (vaWarninngTabstatus != null)
                                        {
                                            if ((binding.DeviceValue != null && binding.DeviceValue.ToString() == "Active") ||
                                                        (binding.UserValue != null && binding.UserValue.ToString() == "Active"))
                                            {
                                                if (binding.Name.EndsWith("WarningStatus"))
                                                {
                                                    isActiveWarning = true;
                                                    vaWarninngTabstatus.UpdateDataSetValue("Active");
                                                }
                                            }
                                        }
                                    }
                                    // Reset to "Inactive" happens only when the full scan found no
                                    // active warning.
                                    if (!isActiveWarning && vaWarninngTabstatus != null)
                                    {
                                        vaWarninngTabstatus.UpdateDataSetValue("Inactive");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "."
                                            + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }
        /// <summary>
        /// Reacts to events published on UpdateControlEvent. A boolean true ObjectNode re-enables
        /// data handling. A disconnect event switches the icon to the "BadState" image and suspends
        /// data handling.
        /// </summary>
        public void UpdateEvent(WidgetInfo widgetInfo)
        {
            try
            {
                // This check runs before the event name test. If a disconnect event also carries
                // true, the queued dispatcher action still sets the flag back to false afterwards.
                if (widgetInfo.ObjectNode != null && widgetInfo.ObjectNode is bool && widgetInfo.ObjectNode == true)
                {
                    _IsStoped = true;
                }
                if (widgetInfo.EventName == "OnDeviceDisconnectUpdateEvent")
                {
                    ImageStateDefinition layout = this.Definition as ImageStateDefinition;
                    if (layout == null && !string.IsNullOrEmpty(layout.DefaultState))
                    {
                        return;
                    }
                    // The disconnect image is the first ImageDefinition child whose Name is
                    // "BadState"; without one, the event changes nothing.
                    ImageDefinition image = layout.Children.Where(s => s is ImageDefinition && (s as ImageDefinition).Name.Equals("BadState")).FirstOrDefault() as ImageDefinition;
                    if (image == null) {
                        return;
                    }
                    // Icon.Source is set through the Dispatcher because the event may arrive off
                    // the UI thread. _IsStoped is cleared in the same queued action, so data
                    // changes keep being handled until the image is shown.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                                                {
                                                    this.Icon.Source = this.GetImageSource(image.ImageSource);
                                                    _IsStoped = false;
                                                }));
                }
            }
            catch (System.Exception e)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "."
                                    + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised:" + e.Message, e);
            }
        }
        #endregion Public Methods
        #region Protected Methods

        /// <summary>
        /// Managed cleanup runs only when isDisposable is true. It removes the event subscription
        /// and the click handler so this control is no longer referenced by them, then clears
        /// resources before base cleanup.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_UpdateControlEvent != null)
                {
                    _UpdateControlEvent.Unsubscribe(UpdateEvent);
                    _UpdateControlEvent = null;
                }
                if (this.Icon != null)
                {
                    this.Icon.MouseLeftButtonDown -= OnImageStatusClick;
                }
                _EventAggregator = null;
                this.Resources.Clear();
            }

            base.Dispose(isDisposable);
        }

        #endregion Protected Methods
    }
}
