/*
 * Writes the state of a relay item back to the device, converting the selected value to suit the
 * protocol. Execute reads the item named by the control definition. For Fieldbus devices it writes
 * an integer to that same item; for other protocols it writes a boolean to the item with "Status"
 * appended. It returns true only when the item has a value and the device reports the write as
 * good.
 */
using System;
using DPI.Common;
using DPI.Data;

namespace PRINENOR.Controls
{
    public class RelayStatusWriteOperation : DPI.DeviceUI.OperationBase, DPI.Common.IOperation, IDisposable
    {

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="deviceDataConfiguration">IWidgetController</param>
        public RelayStatusWriteOperation(DPI.UI.IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }
        #endregion

        #region "IOperation Implimentation"
        /// <summary>
        /// Execute for RelayStatusWriteOperation.
        /// </summary>
        /// <returns></returns>
        public bool Execute()
        {
            //Checking for WidgetController objct
            if(null == base._WidgetController)
            {
                return false;
            }

            //Get item data
            DPI.Data.DataItem _Item = this._WidgetController.GetItem(base.ControlDefinition.Name);
            // No item or no value means there is nothing to write, so the result is false.
            if(_Item != null && _Item.Value != null)
            {
                if(base.Device.Identity.ProtocolType == "Fieldbus")
                {
                    // Fieldbus: 0 when the value equals ActiveOpenStateFlashingOrContinuous,
                    // otherwise 1.
                    int data = (Convert.ToInt16(_Item.Value) == Convert.ToInt16(PRINENOR.Controls.ActiveRelay.ActiveOpenStateFlashingOrContinuous)) ? 0 : 1;

                    StatusCode status = this.Device.Write(base.ControlDefinition.Name, data);

                    if(StatusCode.IsGood(status))
                        return true;
                    else return false;
                }
                else
                {
                    // Other protocols: false when the value equals either the open or the close
                    // flashing-or-continuous state, otherwise true.
                    bool data = (Convert.ToInt16(_Item.Value) == Convert.ToInt16(PRINENOR.Controls.ActiveRelay.ActiveOpenStateFlashingOrContinuous) || Convert.ToInt16(_Item.Value) == Convert.ToInt16(PRINENOR.Controls.ActiveRelay.ActiveCloseStateFlashingOrContinuous)) ? false : true;
                    // The boolean goes to a separate item named after the control with "Status"
                    // appended.
                    StatusCode status = this.Device.Write(base.ControlDefinition.Name + "Status", data);
                    if(StatusCode.IsGood(status))
                        return true;
                    else return false;
                }
            }
            return false;
        }
        #endregion
    }
}
