using DPI.Client;
using DPI.Common;
using DPI.Controls;
using DPI.Data;
using DPI.DeviceUI.Mediators;
using DPI.Network;
using DPI.UI;
using System;
using System.Reflection;
using System.Threading;
using System.Windows;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Class                 : StrokeTimeMediator.cs
    /// Description           : Handle the display units of stroke time
    /// Multilingual Content  : NO
    /// </summary>
    public class StrokeTimeMediator : WidgetMediatorBase
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="dataConfiguration"></param>
        /// <param name="widgetDefinition"></param>
        public StrokeTimeMediator(string name, IWidgetController dataConfiguration, WidgetDefinition widgetDefinition)
            : base(name, dataConfiguration, widgetDefinition)
        {

        }

        #endregion

        #region Private method

        /// <summary>
        /// Method to set the stroke time unit according to the actuator type
        /// </summary>
        private void AddRemoveEnumItem()
        {
            IControl control;
            try
            {
                // Only a VAReadWriteRangeControl under VA_StrokeTime gets its unit set.
                control = _DeviceWidget.GetControl("VA_StrokeTime");
                if (control == null || !(control is VAReadWriteRangeControl))
                {
                    return;
                }

                // The control and the actuator item are touched only on the UI thread; the call
                // waits until done.
                System.Windows.Application.Current.Dispatcher.Invoke(
                    delegate
                    {
                        VAReadWriteRangeControl readWriteRangeControl = control as VAReadWriteRangeControl;
                        if (readWriteRangeControl == null || readWriteRangeControl.txtDatasetValue == null || readWriteRangeControl.DataItem == null)
                        {
                            return;
                        }

                        EnumDataItem actuatorTypeItem = _DeviceWidget.GetItem("VA_ActuatorType") as EnumDataItem;
                        // MultiTurn shows the stroke time in RotationRPM and QuarterTurn in
                        // Second; any other type keeps the current unit.
                        if (actuatorTypeItem != null && actuatorTypeItem.CurrentEnumDataValue != null && actuatorTypeItem.CurrentEnumDataValue.Name.Equals("MultiTurn"))
                        {
                            readWriteRangeControl.SetUnitDataItem("RotationRPM");
                        }
                        else if (actuatorTypeItem != null && actuatorTypeItem.CurrentEnumDataValue != null && actuatorTypeItem.CurrentEnumDataValue.Name.Equals("QuarterTurn"))
                        {
                            readWriteRangeControl.SetUnitDataItem("Second");
                        }
                    });
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed so a failed unit update does not break the read
                // or write.
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        #endregion

        #region Public Method

        /// <summary>
        /// After the widget items are written to the device, updates the stroke time unit.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="eventArgs"></param>
        public override void AfterWriteItems(object source, ResultItemsEventArgs eventArgs)
        {
            base.AfterWriteItems(source, eventArgs);
            // Runs after a write too, so a newly written actuator type changes the unit without a
            // read.
            this.AddRemoveEnumItem();
        }

        /// <summary>
        /// After the widget items are read from the device, updates the stroke time unit.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="eventArgs"></param>
        public override void AfterReadItems(object source, DPI.Client.ResultValueItemsEventArgs eventArgs)
        {
            base.AfterReadItems(source, eventArgs);
            this.AddRemoveEnumItem();
        }

        #endregion
    }
}
