using System;
using System.Text;
using DPI.Common;
using DPI.Data;
using DPI.Client;
using System.Windows;
using System.Reflection;
using System.Threading;
using DPI;
using DPI.Controls;
using System.Globalization;
using System.Windows.Media;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Events;
using System.Windows.Controls;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Interaction logic for VAReadWriteDateTimeControl.xaml
    /// </summary>
    public partial class VAReadWriteDateTimeControl : DataControl
    {
        #region Constructor(s)
        /// <summary>
        /// Initializes a new instance of the VAReadWriteDateTimeControl class.
        /// </summary>
        public VAReadWriteDateTimeControl()
            : base()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// To apply tooltip to the button.
        /// </summary>
        private void ApplyTooltip()
        {
            btnToDataSet.ToolTip = Device.ResourceProvider.GetString("res_ActuatorToDataset");
            btnToActuator.ToolTip = Device.ResourceProvider.GetString("res_DownloadToActuator");
        }
        #endregion Constructor(s)

        #region Public Methods
        /// <summary>
        /// Initialize the current text edit control.
        /// </summary>
        public override void Initialize()
        {
            try
            {
                base.Initialize();
                base.InitializeConverter();

                // BrushConverter accepts color names or hex strings such as "#FF0000". An invalid
                // string throws, and the catch below logs it, skipping later setup.
                if (!(String.IsNullOrEmpty(Definition.Background)))
                {
                    BrushConverter converter = new BrushConverter();
                    Brush bg = (Brush)converter.ConvertFrom(Definition.Background);
                    DateAndTimePicker.Background = bg;
                }

                // A width of -1 means no width was configured, so the picker keeps its default
                // sizing.
                if (Definition.Width != -1)
                {
                    DateAndTimePicker.Width = (Double)Definition.Width;
                }

                if (!String.IsNullOrWhiteSpace(Definition.Margin))
                {
                    // This uses four comma-separated numbers in left, top, right, bottom order,
                    // e.g. "5,0,5,0". Fewer parts throws and is logged.
                    String[] marginValues = Definition.Margin.Split(',');
                    this.Margin = new Thickness(Convert.ToDouble(marginValues[0]), Convert.ToDouble(marginValues[1]), Convert.ToDouble(marginValues[2]), Convert.ToDouble(marginValues[3]));
                }

                if (DataItem != null)
                {
                    DataItem.Definition.IsEnumTextControl = false;
                    // Both handlers are detached in Dispose. Keep the subscriptions and
                    // unsubscriptions paired.
                    DataItem.UserChangedDataItem += new DataItemEventArgs.DataItemValueChangedEventDelegate(OnDataItemUserValueChanged);
                    DataItem.DeviceValueChanged += new DataItemEventArgs.DataItemValueChangedEventDelegate(OnDataItemDeviceValueChanged);
                }

                if (Definition != null )
                {
                    // A non-editable date only makes the picker read-only. The transfer buttons
                    // keep their own enable state.
                    if (!Definition.IsDateEditable)
                {
                        DateAndTimePicker.IsReadOnly = true;
                    }
                }

                this.DataContext = this;
                ApplyTooltip();
            }
            catch (Exception exc)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + exc.Message, exc);
            }
        }

        /// <summary>
        /// Refresh color of the item if it has bdm even if value does not changes.
        /// </summary>
        void RefreshOnItemValueChange()
        {
            // The tab header color is refreshed only once the device operation has completed and
            // dataset values are loaded. This runs even when the value itself did not change.
            if (Device != null && (Device as DeviceUI).IsOperationCompleted && (Device as DeviceUI).IsDataSetValueLoaded)
                (Device as DeviceUI).GetAndUpdateTabItemHeaderColor(this.Definition);
        }

        /// <summary>
        /// Reset the DataItem.
        /// </summary>
        public override void Reset( DataItem dataItem)
        {
            if (DataItem != null)
            {
                // The dataset value becomes the current local time in the invariant "MM/dd/yyyy
                // hh:mm:ss tt" format, so 14:05:09 is stored as "02:05:09 PM".
                DataItem.UserValue = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
                this.DateAndTimePicker.Text = DataItem.UserValue.ToString();
            }
        }

        /// <summary>
        /// Updates the current data item with the specified value.
        /// </summary>
        /// <param name="value">The value to update with.</param>
        public override void UpdateDataSetValue(object dataSetvalue)
        {
            if (dataSetvalue != null)
            {
                // The string check skips work when the stored value already matches. Setting the
                // picker Value below raises ValueChanged, which writes the picker Text back to
                // UserValue and recomputes the button state.
                if (DataItem.UserValue == null || DataItem.UserValue.ToString() != dataSetvalue.ToString())
                {
                    DateTime date;
                    // A dataset value that does not parse is ignored, and the current value stays.
                    if (DateTime.TryParse(dataSetvalue.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                    {
                        // The value is stored in the same invariant format used elsewhere, so the
                        // string comparison above matches on the next update.
                        DataItem.SetUserValue(date.ToString("MM/dd/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture).Trim());
                        DateAndTimePicker.Value = date;
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether control should be in dirty state or not
        /// </summary>
        private void UpdateConfigurationControls()
        {
            try
            {

                // While a database node is selected, both transfer buttons are off and the item is
                // not hot, whatever the values are.
                if (Device != null && (Device as DeviceUI).IsDataBaseNodeSelected && DataItem != null)
                {
                    DataItem.IsHot = false;
                    DataItem.IsBtnToActuatorEnable = false;
                    DataItem.IsBtnToDataSetEnable = false;
                }
                else
                {
                    // The comparison uses parsed DateTime values, so formatting differences such
                    // as zero-padded versus unpadded fields do not count as a change. If either
                    // value is null, the buttons are disabled and the item is not hot.
                    if (DataItem.DeviceValue != null && DataItem.UserValue != null && !CompareDates(Convert.ToString(DataItem.DeviceValue), Convert.ToString(DataItem.UserValue)))
                    {
                        DataItem.IsBtnToActuatorEnable = true;
                        DataItem.IsBtnToDataSetEnable = true;
                       DataItem.IsHot = true;
                    }
                    else
                    {
                        DataItem.IsBtnToActuatorEnable = false;
                        DataItem.IsBtnToDataSetEnable = false;
                        DataItem.IsHot = false;
                    }
                }
                if (DataItem != null && DPI.Common.CurrentApplicationType.ISDTM)
                {
                    if (Device != null && Device.DataSource != null && Device.DataSource.ConnectionProperties != null && Device.DataSource.ConnectionProperties.ContainsKey("COMDTMUserLevel"))
                    {
                        // In DTM mode, user level 0 or 1 blocks writing to the device. Copying to
                        // the dataset is left as computed above.
                        if (Convert.ToInt32(Device.DataSource.ConnectionProperties["COMDTMUserLevel"]) == 0 || Convert.ToInt32(Device.DataSource.ConnectionProperties["COMDTMUserLevel"]) == 1)
                            DataItem.IsBtnToActuatorEnable = false;
                    }
                }

                RefreshOnItemValueChange();
            }
            catch (InvalidOperationException ioe)
            {
                Log.ErrorException("InvalidOperationException::: VAReadWriteDateTimeControl:: UpdateConfigurationControls() :: Exception is raised. :: " + ioe.StackTrace, ioe);
            }
            catch (Exception e)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised" + e.StackTrace, e);
            }
        }

        /// <summary>
        /// Compares device date time and user date time
        /// </summary>
        /// <param name="deviceDateTime">this.DataItem.DeviceValue</param>
        /// <param name="userDateTime">this.DataItem.UserValue</param>
        /// <returns>True if value are same else false</returns>
        private Boolean CompareDates(string deviceDateTime, string userDateTime)
        {
            // A string that fails to parse yields DateTime.MinValue. Two unparseable strings
            // therefore compare equal, and an unparseable string against a valid one compares
            // different.
            DateTime device;
            DateTime.TryParse(deviceDateTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out device);
            DateTime user;
            DateTime.TryParse(userDateTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out user);
            if (DateTime.Compare(device, user) == 0)
                return true;
            return false;
        }
        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Initializes the dataset value to the current date and time when it is not set.
        /// </summary>
        void InitializeDataSetValue()
        {
            if (DataItem != null && DataItem.UserValue == null)
            {
                DataItem.UserValue = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
            }
        }

        #endregion Private Methods

        #region Public Events

        /// <summary>
        /// Called when the culture has changed.
        /// </summary>
        /// <param name="culture">The new culture.</param>
        public override void OnCultureChanged(string culture)
        {
            base.OnCultureChanged(culture);
            this.ApplyLabels();
        }

        #endregion Public Events

        #region Control Events

        /// <summary>
        /// Called when the write to actuator is clicked.  Writes the value to the actuator.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        void OnWriteToActuatorClick(object sender, RoutedEventArgs e)
        {
            if (this.Device == null)
            {
                return;
            }

            // The alert is shown before the write is attempted.
            if (!(String.IsNullOrEmpty(this.Definition.AlertMessage)))
            {
                VAMessageBox.Show(this.Device.ResourceProvider, this.Definition.AlertMessage, "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            }

            // The status is set to Writing before the write call.
            this.Device.SetCommunicationStatus(IOStatus.Writing);
            if (DataItem.UserValue != null)
            {
                DateTime actuatorDate;
                // If DataItem.Value does not parse, nothing is written to the device or the dataset.
                if (DateTime.TryParse(DataItem.Value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out actuatorDate)
                    && StatusCode.IsGood(this.Device.Write(DataItem.Name, actuatorDate)))
                {
                        // On a good status, the device value and the dataset value both get the
                        // written date in the same format. CompareDates then sees them as equal
                        // and the buttons are disabled.
                        DataItem.SetDeviceValue(new ItemValueResult() { Value = actuatorDate.ToString("MM/dd/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture) });
                        DataItem.UserValue = actuatorDate.ToString("MM/dd/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
                        UpdateConfigurationControls();
                }
            }
        }

        /// <summary>
        /// Called when the date and time value changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DateAndTimePicker_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The picker's display Text becomes the dataset value. CompareDates parses it with the
            // invariant culture.
            DataItem.UserValue = DateAndTimePicker.Text;
            UpdateConfigurationControls();
        }

        /// <summary>
        /// Called when the write to dataset is clicked.  Writes the value to dataset.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        void OnWriteToDataSetClick(object sender, RoutedEventArgs e)
        {
            if (DataItem.DeviceValue != null && !DataItem.DeviceValue.Equals(DataItem.UserValue))
            {
                // Setting Text raises ValueChanged, which copies the device value into UserValue
                // and recomputes the button state.
                this.DateAndTimePicker.Text = DataItem.DeviceValue.ToString();
            }
        }

        /// <summary>
        /// Called when the control has loaded.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        void OnControlLoaded(object sender, RoutedEventArgs e)
        {
            // An empty dataset value is seeded with the current time once the control loads.
            InitializeDataSetValue();
        }

        /// <summary>
        /// Called when the user value changes, such as entering text into the text box.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        void OnDataItemUserValueChanged(object sender, DataItemEventArgs eventArgs)
        {
            // The change event is raised only after the operation completes and dataset values are
            // loaded, so initial loading is not reported as a user change.
            if (Device != null && (Device as DeviceUI).IsOperationCompleted && (Device as DeviceUI).IsDataSetValueLoaded)
                (Device as DeviceUI).UpdateEventChanges(new PRINENOR.Controls.Events.WidgetInfo() { EventName = PRINENOR.Controls.Events.EventNames.OnDatasetValueChangeEvent });
            UpdateConfigurationControls();
        }
        /// <summary>
        /// Called when the devicevalue value changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        void OnDataItemDeviceValueChanged(object sender, DataItemEventArgs eventArgs)
        {
            // An empty dataset value is seeded first so the comparison has two values when the
            // device value arrives.
            InitializeDataSetValue();
            UpdateConfigurationControls();
        }
        #endregion Control Events

        #region Protected Methods

        /// <summary>
        /// Disposes the current client configuration tree.
        /// </summary>
        /// <param name="isDisposable">A value specifying whether the instance is finalized disposed.</param>
        protected override void Dispose(Boolean isDisposable)
        {
            if (isDisposable)
            {
                if (DataItem != null)
                {
                    // Handlers are detached before this control disposes its DataItem.
                    DataItem.UserChangedDataItem -= OnDataItemUserValueChanged;
                    DataItem.DeviceValueChanged -= OnDataItemDeviceValueChanged;
                    DataItem.Dispose();
                }   
                DateAndTimePicker.Loaded -= OnControlLoaded;
                btnToActuator.Click -= OnWriteToActuatorClick;
                btnToDataSet.Click -= OnWriteToDataSetClick;
                this.Resources.Clear();
            }
            base.Dispose(isDisposable);
        }

        #endregion Protected Methods
    }
}
