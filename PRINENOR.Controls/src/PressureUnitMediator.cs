/*
 * After each successful read of widget items, reads the device's pressure unit and applies that
 * unit's range to two range controls. It finds the enumeration item whose value matches the unit
 * read and copies its minimum, maximum, maximum length and name to the maximum hydraulic circuit
 * pressure and maximum self-calibration pressure controls, all on the WPF dispatcher. Writes,
 * naming and the device reference are passed through to the base mediator.
 */
using DPI;
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.Data;
using DPI.DeviceUI.Mediators;
using DPI.UI;
using System;
using System.Threading;
using System.Reflection;

namespace PRINENOR.Controls
{
    public class PressureUnitMediator : WidgetMediatorBase,IWidgetMediator,IDisposable
    {
        #region Constructor
        public PressureUnitMediator(string name, IWidgetController dataConfiguration, WidgetDefinition widgetDefinition)
            : base(name, dataConfiguration, widgetDefinition)
        {

        }
        #endregion
        #region Methods        
        /// <summary>
        /// Dispatcher.Invoke runs the update on the UI thread and blocks the caller until it
        /// finishes; a return inside the lambda only ends the lambda.
        /// </summary>
        private void ChangeMinMaxRange()
        {           
            try
            {                
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    object pUnit = null;
                    // The unit comes from a fresh device read; the widget's own enum item is only
                    // checked for a non-null value.
                    if (!StatusCode.IsGood(Device.Read("VA_PressureUnit", out pUnit)))
                    {
                        Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Failed to read items for Pressure Unit");
                        return;
                    }
                    VAReadWriteRangeControl maxRange = _DeviceWidget.GetControl("VA_MaximumHydraulicCircuitPressureValue") as VAReadWriteRangeControl;
                    if (maxRange == null || maxRange.txtDatasetValue == null || maxRange.DataItem == null)
                    {
                        return;
                    }

                    // Both controls must be present, otherwise neither is updated, so the two
                    // never receive different ranges.
                    VAReadWriteRangeControl selfCalRange = _DeviceWidget.GetControl("VA_MaximumSelfCalibrationPressureValue") as VAReadWriteRangeControl;
                    if(selfCalRange==null || selfCalRange.txtDatasetValue == null || selfCalRange.DataItem == null)
                    {
                        return;
                    }

                    EnumDataItem pressureCollectionUnit = _DeviceWidget.GetItem("VA_PressureUnit") as EnumDataItem;
                    if (pressureCollectionUnit != null && pressureCollectionUnit.Value != null)
                    {
                        // The unit read is converted to int and matched against item values as
                        // strings, so a read of 3 selects the item whose Value is "3".
                        EnumItemDefinition unit = GetEnumItem(pressureCollectionUnit.EnumerationDefinition.Name, Convert.ToInt32(pUnit));

                        maxRange.Definition.Minimum = unit.MinValue.ToString();
                        maxRange.Definition.Maximum = unit.MaxValue.ToString();
                        maxRange.Definition.MaxLength = unit.MaxLength;
                        maxRange.SetUnitDataItem(unit.Name);
                        maxRange.SetUserTextValue();                        

                        selfCalRange.Definition.Minimum = unit.MinValue.ToString();
                        selfCalRange.Definition.Maximum = unit.MaxValue.ToString();
                        selfCalRange.Definition.MaxLength = unit.MaxLength;
                        selfCalRange.SetUnitDataItem(unit.Name);
                        selfCalRange.SetUserTextValue();
                    }
                });
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Searches the enumeration's children in order and returns the first item whose string
        /// value equals the number; it returns null when the enumeration is missing or empty or
        /// nothing matches.
        /// </summary>
        private EnumItemDefinition GetEnumItem(string enumName, int value)
        {
            EnumerationDefinition target = Device.FDADeviceConfiguration.GetEnumeration(enumName);
            if (target != null && target.Children != null && target.Children.Count > 0)
            {
                foreach (IConfigurationElement ce in target.Children)
                {
                    EnumItemDefinition targetItem = (EnumItemDefinition)ce;
                    if (targetItem.Value == value.ToString())
                    {
                        return targetItem;
                    }
                }
            }
            return null;
        }

        #endregion
        #region IWidgetMediator
        public override void AfterWriteItems(object source, DPI.Client.ResultItemsEventArgs eventArgs)
        {
            base.AfterWriteItems(source, eventArgs);           
        }

        public override void AfterReadItems(object source, DPI.Client.ResultValueItemsEventArgs eventArgs)
        {
            base.AfterReadItems(source, eventArgs);
            // Only a response with a good status triggers the range update, so a failed read
            // leaves the previous limits in place.
            if (eventArgs != null && eventArgs.Response != null && StatusCode.IsGood(eventArgs.Response.Status))
            {
                ChangeMinMaxRange();
            }
        }
        #endregion
        #region IDisposable
        /// <summary>
        /// These explicit interface members expose the base class name and device through
        /// IWidgetMediator.
        /// </summary>
        string IWidgetMediator.Name
        {
            get { return base.Name; }
        }

        DPI.Network.IDevice IWidgetMediator.Device
        {
            get { return base.Device; }
            set { base.Device = value; }
        }

        void IDisposable.Dispose()
        {
            this.Dispose();
        }
        #endregion
    }
}
