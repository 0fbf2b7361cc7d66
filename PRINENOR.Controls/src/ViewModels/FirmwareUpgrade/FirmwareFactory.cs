/*
 * Maps a FirmwareType value to a new upgrader for CCM, LDM, RDM1 or RDM2. Any other value yields
 * null, which FirmwareDownloadUtility checks before using the result.
 */
using DPI.Common;
using DPI.Data;
using PRINENOR.Controls.UserMaintenance;

namespace PRINENOR.Controls.ViewModels.FirmwareUpgrade
{
    public class FirmwareFactory
    {
        public static IFirmwareUpgrade CreateFirmwareTypeObject(FirmwareType firmwareType)
        {
            IFirmwareUpgrade firmwareType_Obj = null;
            switch (firmwareType)
            {
                case FirmwareType.CCMFirmware:
                    firmwareType_Obj = new CCMFirmwareUpgrade();
                    break;
                case FirmwareType.LDMFirmware:
                    firmwareType_Obj = new LDMFirmwareUpgrade();
                    break;
                case FirmwareType.RDM1Firmware:
                    firmwareType_Obj = new RDM1FirmwareUpgrade();
                    break;
                case FirmwareType.RDM2Firmware:
                    firmwareType_Obj = new RDM2FirmwareUpgrade();
                    break;
            }
            // A new instance is made on each call, so no upgrader state carries over between
            // calls.
            return firmwareType_Obj;
        }
    }
}
