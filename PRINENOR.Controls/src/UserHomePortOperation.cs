/*
 * Writes the user home port chosen in a read/write select control. Execute takes the control named
 * by the control definition and its selected enumeration item, then looks that item up in the
 * VA_UserHomePortWrite_Enumeration definition. It sets the VA_UserHomePortWrite item to the number
 * shown in the control's combo box plus 8 and writes it. It returns true only when the write
 * reports a good status.
 */
namespace PRINENOR.Controls
{
    using System;

    using DPI;
    using DPI.Client;
    using DPI.Data;

    public class UserHomePortOperation : DPI.DeviceUI.OperationBase, DPI.Common.IOperation, IDisposable
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="deviceDataConfiguration">IWidgetController</param>
        public UserHomePortOperation(DPI.UI.IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        
        }

        #endregion

        #region IOperation
        public bool Execute()
        {
            if (null == base._WidgetController)
                return false;
            bool retVal = false;
            //Get the control
            DPI.UI.IControl ctrl = base._WidgetController.GetControl(base.ControlDefinition.Name);
            if (null == ctrl && !(ctrl is VAReadWriteSelectControl))
                return retVal;
            //get the selected option(s)
            DPI.Client.EnumItem selectedItem = this.GetEnumItem(this.ControlDefinition.Name);
            if (null == selectedItem)
                return false;
            //Get the respective data item;
            DPI.Data.DataItem targetDataItem = base._WidgetController.GetItem("VA_UserHomePortWrite");
            
            DPI.Common.EnumerationDefinition enumDefinition = base.Device.FDADeviceConfiguration.GetEnumeration("VA_UserHomePortWrite_Enumeration");
            // The port number is parsed from the combo box text, so text "3" gives 3.
            int homePort = Convert.ToInt16(((VAReadWriteSelectControl)ctrl).cmbDatasetValue.Text);
            if (targetDataItem != null && targetDataItem.DeviceValue != null && enumDefinition != null && enumDefinition.Children != null)
            {
                DPI.Common.EnumItemDefinition enumitem = enumDefinition.GetElement(selectedItem.Name) as DPI.Common.EnumItemDefinition;
                // The selected item must exist in the enumeration definition and have a value.
                if (null == enumitem || enumitem.Value == null)
                    return false;
                if (Convert.ToInt16(enumitem.Value) >= 0 || Convert.ToInt16(enumitem.Value) <= 8)
                {
                    // Example: home port 3 is written as user value 11.
                    targetDataItem.SetUserValue(homePort + 8);
                }
            }
            
            // The item is written even when the block above did not run, in which case no new
            // value was set on it first.
            if (DPI.Common.StatusCode.IsGood(base._WidgetController.WriteItem(targetDataItem)))
            {
                retVal = true;
            }
            return retVal;
        }
        /// <summary>
        /// get selected item from read write select control
        /// </summary>
        /// <param name="itemName"></param>
        /// <returns></returns>
        private DPI.Client.EnumItem GetEnumItem(string itemName)
        {
            DPI.UI.IControl ctrl = base._WidgetController.GetControl(itemName);
            if (null == ctrl || !(ctrl is VAReadWriteSelectControl))
            {
                return null;
            }

            VAReadWriteSelectControl readWriteSelectControl = ctrl as VAReadWriteSelectControl;
            if (null == readWriteSelectControl || readWriteSelectControl.SelectedItem == null)
            {
                return null;
            }
            DPI.Client.EnumItem selectedValue = readWriteSelectControl.SelectedItem as DPI.Client.EnumItem;

            if (null == selectedValue)
                return null;

            return selectedValue;
        }
        #endregion
    }
}
