/*
 * Reports whether the device's VA_StarterType value equals 2, without writing anything; there is
 * no widget controller, a failed read or an empty value all give false.
 */
using System;
using DPI.Common;

namespace PRINENOR.Controls
{
    public class SpeedControlBandwidthOperation : DPI.DeviceUI.OperationBase, DPI.Common.IOperation, IDisposable
    {
        #region Constructor
        /// <summary>
        /// SpeedControlBandwidthOperation
        /// </summary>
        /// <param name="deviceDataConfiguration"></param>
        public SpeedControlBandwidthOperation(DPI.UI.IWidgetController deviceDataConfiguration)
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
            //Read & Set Starter type
            object itemStarterType = null;
            // The read fills the value through an out parameter; an error status or a null value
            // ends the check with false.
            if (StatusCode.IsError(base.Device.Read("VA_StarterType", out itemStarterType)) || itemStarterType == null)
                return retVal;
            // Convert.ToInt16 accepts numeric types and numeric strings, so a stored "2" also
            // matches.
            if (Convert.ToInt16(itemStarterType) == 2)
            {
                retVal = true;
            }
            return retVal;
        }
        #endregion
    }
}
