/*
 * Copies the text typed into a text-range control onto the matching data item and writes it to the
 * device under the item's name. The control and the item are both looked up by the control
 * definition's name, and a missing controller, device, control or item returns false.
 */
using DPI.DeviceUI;
using DPI.UI;
using VA.FF.Resources;
using DPI.Configuration.Windows;
using System.Windows;
using DPI.Core;
using DPI.Client;
using DPI.Common;
using System.Windows.Controls;
using DPI.Data;
using VA.Model;

namespace PRINENOR.Controls
{
    public class AnalogOutputWriteOperation : OperationBase
    {
        public AnalogOutputWriteOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {

        }

        /// <summary>
        /// To Execute the Operation
        /// </summary>
        public bool Execute()
        {
            if (_WidgetController == null || Device == null)
                return false;

            bool isSuccess = true;

            IControl control = _WidgetController.GetControl(ControlDefinition.Name);
            if (control == null && !(control is VATextRangeControl))
                return false;

            DataItem item = _WidgetController.GetItem(ControlDefinition.Name);

            if (item == null)
                return false;

            VATextRangeControl textRangeControl = control as VATextRangeControl;

            if (textRangeControl == null)
                return false;

            // The text is stored and written as typed, with no parsing or range check here.
            item.UserValue = (textRangeControl.txtDatasetValue.Text);
            Device.Write(item.Name, item.UserValue);

            return isSuccess;
        }
    }
}
