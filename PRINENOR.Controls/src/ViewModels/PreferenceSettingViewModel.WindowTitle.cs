/*
 * Builds a viewer window title from a protocol setting by finding the mode whose ID equals the
 * setting's Mode in that protocol's mode list. It then joins the port, the mode text and the
 * localized viewer string. Unknown setting types, or modes with no match or no label, give an
 * empty title.
 */
using System;
using System.Linq;
using System.Windows;
using PRINENOR.Controls.Utilities;


namespace PRINENOR.Controls.ViewModels
{
    public partial class PreferenceSettingViewModel: BaseViewModel
    {
        /// <summary>
        /// protocolSetting is dynamic, so Mode, ComPort, IPAddress and IPPort are resolved at run
        /// time. The type checks below decide which mode list is searched.
        /// </summary>
        private string GetWindowTitle(dynamic protocolSetting)
        {
            if(protocolSetting is DPI.Data.ModbusSetting)
            {
                var mode = DPI.Data.ModbusMode.ModbusModes(ResourceProvider).Where(MM => MM.ID == protocolSetting.Mode).FirstOrDefault();
                if (mode == null || string.IsNullOrEmpty(mode.Label)) return string.Empty;
                // A mode label containing "tcp" in any letter case gives the form "IPAddress :
                // IPPort Label Viewer" instead of starting with the COM port.
                if (mode.Label.ToLower().Contains("tcp")) return protocolSetting.IPAddress + " : " + protocolSetting.IPPort + " " + mode.Label + " " + ResourceProvider.GetString("res_Viewer"); 
                return protocolSetting.ComPort + " " + mode.Label + " " + ResourceProvider.GetString("res_Viewer");
            }
            if (protocolSetting is DPI.Data.XTERS232Setting)
            {
                var mode = DPI.Data.XTERS232Mode.XTERS232Modes(ResourceProvider).Where(MM => MM.ID == protocolSetting.Mode).FirstOrDefault();
                if (mode == null || string.IsNullOrEmpty(mode.Label)) return string.Empty;
                return protocolSetting.ComPort + " " + mode.Label + " " + ResourceProvider.GetString("res_Viewer");
            }
            if (protocolSetting is DPI.Data.RTSACPSetting)
            {
               var mode = DPI.Data.RTSACPMode.RTSACPModes(ResourceProvider).Where(MM => MM.ID == protocolSetting.Mode).FirstOrDefault();
                if (mode == null || string.IsNullOrEmpty(mode.Label)) return string.Empty; 
                return protocolSetting.ComPort + " " + mode.Label + " " + ResourceProvider.GetString("res_Viewer");
            }
            if (protocolSetting is DPI.Data.HartModemSetting||protocolSetting is DPI.Data.HartMuxSetting)
            {
                var mode = DPI.Data.HartMode.HartModes(ResourceProvider).Where(MM => MM.ID == protocolSetting.Mode).FirstOrDefault();
                if (mode == null || string.IsNullOrEmpty(mode.Label)) return string.Empty;
                // Both HART setting types share one mode list. The title uses the mode's Name,
                // while the empty check above tests Label.
                return protocolSetting.ComPort + " " + mode.Name + " " + ResourceProvider.GetString("res_Viewer");              
            }
            return string.Empty;
        }
    }
}
