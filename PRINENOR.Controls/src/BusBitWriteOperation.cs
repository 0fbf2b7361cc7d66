/*
 * Packs eight checkbox states from the widget controller into one byte, writes it to the device
 * item VA_BusBitOperation and reports the outcome in a message box. Execute reads the controls
 * BusBit1 to BusBit8 in order, each setting one bit from 0x01 up to 0x80, so BusBit1 is the least
 * significant bit. The returned bool mirrors the write status. Any exception is logged and leaves
 * that status Bad unless the write had already run.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DPI.Common;
using DPI.DeviceUI;
using DPI.UI;
using DPI.Controls;

namespace PRINENOR.Controls
{
    public class BusBitWriteOperation  : OperationBase,IOperation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BusBitWriteOperation"/> class.
        /// </summary>
        /// <param name="deviceDataConfiguration">The device data configuration.</param>
        public BusBitWriteOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }
        #region IOperation Members

        /// <summary>
        /// Executes this instance.
        /// </summary>
        /// <returns></returns>
        public bool Execute()
        {
            // Starts Bad, so a null controller or an exception before the write makes Execute
            // return false. A null controller also shows no message at all.
            StatusCode errorStatus = StatusCode.Bad;
            try
            {
                if (this._WidgetController != null)
                {
                    // Bits are OR-ed in. A checkbox whose IsChecked is null counts as unchecked
                    // through GetValueOrDefault. Example: with BusBit1 and BusBit4 checked the
                    // value is 0x01 | 0x08 = 0x09.
                    byte value = 0;
                    // Each control is cast to VACheckBoxControl. A missing control, or one of
                    // another type, throws and lands in the catch block below.
                    if (((VACheckBoxControl)this._WidgetController.GetControl("BusBit1")).chkControl.IsChecked.GetValueOrDefault())
                    {
                        value = (byte)(value | 0x01);
                    }
                    if (((VACheckBoxControl)this._WidgetController.GetControl("BusBit2")).chkControl.IsChecked.GetValueOrDefault())
                    {
                        value = (byte)(value | 0x02);
                    }
                    if (((VACheckBoxControl)this._WidgetController.GetControl("BusBit3")).chkControl.IsChecked.GetValueOrDefault())
                    {
                        value = (byte)(value | 0x04);
                    }
                    if (((VACheckBoxControl)this._WidgetController.GetControl("BusBit4")).chkControl.IsChecked.GetValueOrDefault())
                    {
                        value = (byte)(value | 0x08);
                    }
                    if (((VACheckBoxControl)this._WidgetController.GetControl("BusBit5")).chkControl.IsChecked.GetValueOrDefault())
                    {
                        value = (byte)(value | 0x10);
                    }
                    if (((VACheckBoxControl)this._WidgetController.GetControl("BusBit6")).chkControl.IsChecked.GetValueOrDefault())
                    {
                        value = (byte)(value | 0x20);
                    }
                    if (((VACheckBoxControl)this._WidgetController.GetControl("BusBit7")).chkControl.IsChecked.GetValueOrDefault())
                    {
                        value = (byte)(value | 0x40);
                    }
                    if (((VACheckBoxControl)this._WidgetController.GetControl("BusBit8")).chkControl.IsChecked.GetValueOrDefault())
                    {
                        value = (byte)(value | 0x80);
                    }
                    // The whole byte is sent in one write, so every bit is set or cleared together
                    // from the current checkbox states.
                    errorStatus = this.Device.Write("VA_BusBitOperation",value);
                    if (StatusCode.IsGood(errorStatus))
                    {
                        // Both the success text and the failure text start with the res_BusBit
                        // resource, followed by a status resource.
                        VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, this.Device.ResourceProvider.GetString("res_BusBit") + " " +
                        this.Device.ResourceProvider.GetString("res_CommandSendSuccessfully"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                    }
                    else
                        VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, this.Device.ResourceProvider.GetString("res_BusBit") + " " +
                       this.Device.ResourceProvider.GetString("res_OperationIsNotSuccessful"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                }
            }
            catch (Exception e)
            {
                // The log entry names the assembly, declaring type and method, all found by
                // reflection, together with the managed thread id.
                DPI.Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId,
                    System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                    System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception occurred while ClearRecentLogOperation", e);

            }
            return StatusCode.IsGood(errorStatus) ? true : false; 
        }
        #endregion
    }
}
