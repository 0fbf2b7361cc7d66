/*
 * Writes an emergency-shutdown action, chosen in a select control, to the device. Execute gets the
 * selected EnumItem through GetEnumItem. For Modbus devices it maps that item's name to a value in
 * the VA_ESDActionWrite_Enumeration and writes the value to the VA_ESDActionWrite item. For other
 * protocols it writes the control's own item back with its current user value. The result is true
 * only when the widget controller reports a good write status.
 */
using System;
using System.Windows;
using DPI.Client;
using DPI.Common;
using DPI.DeviceUI;
using DPI.UI;
using DPI.Configuration;
using DPI.Controls;
using DPI.Data;

namespace PRINENOR.Controls
{
    public class ESDActionWriteOperation : OperationBase
    {
        #region Public Constructors

        public ESDActionWriteOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }
        #endregion

        #region Public Methods
       
        /// <summary>
        ///  Executes the ESD Action write operation.
        /// </summary>        
        public bool Execute()
        {
            DataItem item = null;
            EnumerationDefinition CritEnum = null;
            if (null == this._WidgetController)
            {
                return false;
            }

            // A missing control, a control of another type or an empty selection ends the
            // operation here with false, before anything is written.
            EnumItem selectedEnumItem = this.GetEnumItem(this.ControlDefinition.Name);
            if (null == selectedEnumItem)
            {
                return false;
            }
            if (this.Device.Identity.ProtocolType.Equals("Modbus"))
            {
                item = this._WidgetController.GetItem("VA_ESDActionWrite");
                CritEnum = this.Device.FDADeviceConfiguration.GetEnumeration("VA_ESDActionWrite_Enumeration");

                // The item must already hold a DeviceValue and the enumeration must have children.
                // If any of these checks fails, the method falls through to the final false.
                if ((item != null) && (item.DeviceValue != null) && (CritEnum != null) && (CritEnum.Children != null))
                {                    
                    // The lookup key is the selected item's Name. A name that is absent from the
                    // enumeration yields null and a false result.
                    EnumItemDefinition enumItem = CritEnum.GetElement(selectedEnumItem.Name) as EnumItemDefinition;
                    if (null == enumItem || null == enumItem.Value)
                    {
                        return false;
                    }
                    item.SetUserValue(enumItem.Value);
                  
                    return StatusCode.IsGood(this._WidgetController.WriteItem(item)) ? true : false;
                }
            }
            else
            {
                item = this._WidgetController.GetItem(this.ControlDefinition.Name);
                if (null != item)
                {
                    // Writing the item back with its own UserValue sends whatever the bound
                    // control currently holds.
                    item.SetUserValue(item.UserValue);
                    return StatusCode.IsGood(this._WidgetController.WriteItem(item)) ? true : false;
                }                
            }
            return false;
        }
        
        /// <summary>
        /// Gets the select enum item.
        /// </summary>
        /// <param name="itemName">The itemname.</param>       
        /// <returns>EnumItem</returns>
        private EnumItem GetEnumItem(string itemName)
        {           
            IControl actuatorControl = this._WidgetController.GetControl(itemName);
            // Both the null check and the type check return null, so the caller needs only a
            // single null test.
            if (null == actuatorControl || !(actuatorControl is VAReadWriteSelectControl))
            {
                return null;
            }
            VAReadWriteSelectControl actuatorModeControl = actuatorControl as VAReadWriteSelectControl;
            if (null == actuatorModeControl || null == actuatorModeControl.SelectedItem)
            {
                return null;
            }
            EnumItem enumItem = actuatorModeControl.SelectedItem as EnumItem;

            if (null == enumItem)
            {
                return null;
            }
            return enumItem;
        }
        #endregion
    }
}
