/*
 * Clears the device's recent log by writing true to VA_ClearRecentLog and returns whether that
 * write status is good. If the write throws, the exception is logged and the status stays Bad, so
 * the method returns false.
 */
using System;
using System.Threading;
using System.Reflection;
using DPI.Common;
using DPI.UI;
using DPI.DeviceUI;

namespace PRINENOR.Controls
{
    public class ClearRecentLogOperation : OperationBase, IOperation
    {
        public ClearRecentLogOperation(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration) { }

        public bool Execute()
        {
            StatusCode result = StatusCode.Bad;
            try
            {
                result = Device.Write("VA_ClearRecentLog", true);
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                                Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                "Exception occurred while ClearRecentLogOperation", ex);
            }
            return StatusCode.IsGood(result) ? true : false;
        }      
    }
}
