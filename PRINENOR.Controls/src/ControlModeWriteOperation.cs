/*
 * Writes the control-mode value chosen in a select control to the device, after an optional
 * confirmation. The user's value is translated through a fixed mapping before the write. The
 * method returns true only when the write reports a good status.
 */
using System;
using DPI.Client;
using DPI.Common;
using DPI.Configuration;
using DPI.Data;
using DPI.DeviceUI;
using DPI.UI;

namespace PRINENOR.Controls
{
    public class ControlModeWriteOperation : OperationBase
    {
        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="deviceDataConfiguration"></param>
        public ControlModeWriteOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Returns false before any prompt when there is no widget controller. After the prompt it
        /// also returns false when the select control has no EnumItem selected, or the data item or
        /// its UserValue is missing.
        /// </summary>
        public bool Execute()
        {
            StatusCode commandResult = StatusCode.Bad;
            DataItem writableDataItemObj = null;
            if (_WidgetController == null)
                return false;

            // Answering No, cancelling or closing the confirmation stops before the write.
            commandResult = ConfirmValueToWrite();
            if (!StatusCode.IsGood(commandResult))
                return false;

            // The selected entry is only checked for presence; the written value comes from the
            // data item's UserValue.
            var selectedEnumItem = GetEnumItem(ControlDefinition.Name);
            if (selectedEnumItem == null)
                return false;
            writableDataItemObj = _WidgetController.GetItem(ControlDefinition.Name);
            if (writableDataItemObj != null && writableDataItemObj.UserValue != null)
            {
                Object value = null;
                // Convert.ToInt16 throws for values that are not numeric or fall outside the Int16
                // range. The mapping turns 1 into 5, 8 into 1, 9 into 2, 10 into 3 and anything
                // else into 0; for example, a UserValue of 9 writes 2.
                switch (Convert.ToInt16(writableDataItemObj.UserValue))
                {
                    case 1:
                        value = 5;
                        break;
                    case 8:
                        value = 1;
                        break;
                    case 9:
                        value = 2;
                        break;
                    case 10:
                        value = 3;
                        break;
                    default:
                        value = 0;
                        break;
                }
                var sc = Device.Write(ControlDefinition.Name, value);
                if (StatusCode.IsGood(sc)) return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null unless the named control is a VAReadWriteSelectControl whose SelectedItem
        /// is an EnumItem.
        /// </summary>
        private EnumItem GetEnumItem(string itemName)
        {
            IControl iControl = _WidgetController.GetControl(itemName);
            if (iControl == null || !(iControl is VAReadWriteSelectControl)) { return null; }
            var comboControl = iControl as VAReadWriteSelectControl;
            if (comboControl == null || comboControl.SelectedItem == null) { return null; }
            var selectedItem = comboControl.SelectedItem as EnumItem;
            if (selectedItem == null) { return null; }
            return selectedItem;
        }

        /// <summary>
        /// With no alert message configured, the write counts as confirmed without prompting.
        /// </summary>
        private StatusCode ConfirmValueToWrite()
        {
            if (!string.IsNullOrEmpty(ControlDefinition.AlertMessage))
            {
                return DisplayAlertMessage(ControlDefinition.AlertMessage);
            }

            return StatusCode.Good;
        }

        /// <summary>
        /// Only No, Cancel and None are refusals; Yes and any other result count as confirmation.
        /// </summary>
        private StatusCode DisplayAlertMessage(string alertMessage)
        {
            var result = System.Windows.MessageBoxResult.Yes;
            result = VAMessageBox.Show_YesNoHelp(Device.ResourceProvider, alertMessage, "res_ApplicationTitle", MessageIcon.StopIcon, true);

            if ((result == System.Windows.MessageBoxResult.No) || (result == System.Windows.MessageBoxResult.Cancel) || (result == System.Windows.MessageBoxResult.None))
            {
                return StatusCode.Bad;
            }

            return StatusCode.Good;
        }

        #endregion Private methods
    }
}
