/*
 * Writes the relay 5 function chosen in a select control to the VA_Relay5FunctionWrite item.
 * Execute gets the selected EnumItem and maps its name to a numeric value through the
 * VA_Relay5FunctionWrite_Enumeration. Values 0 and 1 need a Yes answer from the user before they
 * are written. Value 14 is combined with the value currently read from the device, and the
 * combination is written. The method returns true only when the widget controller reports a good
 * write status.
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
    public class Relay5FunctionWriteOperation : OperationBase
    {
        #region Public Constructors
        
        public Relay5FunctionWriteOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }
        #endregion

        #region Public Methods
       
        /// <summary>
        ///  Executes the Relay 5 Function write operation.
        /// </summary>        
        public bool Execute()
        {
            if (null == this._WidgetController)
            {
                return false;
            }

            // If there is no select control or no selected item, the operation ends with false.
            EnumItem selectedEnumItem = this.GetEnumItem(this.ControlDefinition.Name);
            if (null == selectedEnumItem)
            {
                return false;
            }       
            DataItem item = this._WidgetController.GetItem("VA_Relay5FunctionWrite");
            EnumerationDefinition CritEnum = this.Device.FDADeviceConfiguration.GetEnumeration("VA_Relay5FunctionWrite_Enumeration");

            if ((item != null) && (item.DeviceValue != null) && (CritEnum != null) && (CritEnum.Children != null))
            {          
                // The selected item's Name is the lookup key. A name that is missing from the
                // enumeration, or an entry without a Value, gives false with nothing written.
                EnumItemDefinition enumItem = CritEnum.GetElement(selectedEnumItem.Name) as EnumItemDefinition;
                if (null == enumItem || null == enumItem.Value)
                {
                    return false;
                }

                //Shows the warning message in case of selecting ESD pass-through or ESD Logic AND
                if (Convert.ToInt16(enumItem.Value) == 0 || Convert.ToInt16(enumItem.Value) == 1)
                {
                    // Any answer other than Yes cancels the operation without writing.
                    if (VAMessageBox.Show_YesNoHelp(this.Device.ResourceProvider, "res_Relay5FunctionMessage", "res_ApplicationTitle", MessageIcon.InformationIcon, true) != MessageBoxResult.Yes)
                    {
                        return false;
                    }
                }

                //Function for ESD Logic XOR
                if (Convert.ToInt16(enumItem.Value) == 14)
                {
                    //Read current value for user selected option
                    Int16 finalValue = Convert.ToInt16(enumItem.Value);
                    object currentValue;
                    StatusCode currentStatus = StatusCode.Bad;
                    // The current value is read straight from the device. A read error or a null
                    // value aborts the XOR selection without writing.
                    currentStatus = this.Device.Read("VA_Relay5FunctionWrite", out currentValue);
                    if (StatusCode.IsError(currentStatus) || null == currentValue)
                    {
                        return false;
                    }

                    //If the read value is 0 or 1, use 8 (Binary - 1000) and combine it with 14 (ESD Logic XOR, Binary - 1110)
                    Int16 device = Convert.ToInt16(currentValue);
                    if (0 == device || 1 == device)
                    {
                        device = 8;
                    }
                    // This is a bitwise AND of 14 (1110) with the adjusted current value. A
                    // current 0 or 1 becomes 8, giving 14 & 8 = 8. A current 6 (0110) gives 14 & 6
                    // = 6. The result is an int boxed into currentValue.
                    currentValue = finalValue & device;
                    item.SetUserValue(currentValue);
                }
                else
                {
                    item.SetUserValue(enumItem.Value);
                }
         
                // Values other than 14 were stored unchanged from the enumeration, so this single
                // write covers both branches.
                return StatusCode.IsGood(this._WidgetController.WriteItem(item)) ? true : false;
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
            // Returns null unless the control is a VAReadWriteSelectControl whose SelectedItem is
            // an EnumItem.
            IControl actuatorControl = this._WidgetController.GetControl(itemName);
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
