/*
 * Caches one device's write-protect setting in static state shared by the whole process.
 * Initialize reads the setting once, picking the parameter by protocol, and keeps the device only
 * when the read succeeds. IsWriteEnabled then interprets the cached value, and
 * DisposeWriteProtectFlag clears everything so that a later Initialize reads again. Until a
 * successful Initialize, writing is reported as disabled.
 */
using System;
using DPI.Common;
using DPI.Network;

namespace PRINENOR.Controls
{
    public class WriteProtect
    {
        public static IDevice _Device;

        private WriteProtect(IDevice device)
        {
            _Device = device;
        }

        /// <summary>
        /// Starts as false and is overwritten by every read that returns, even a failed one,
        /// because Read fills it as an out argument.
        /// </summary>
        private static object _WriteProtectValue = false;
        private static WriteProtect _Instance = null;
        private static object _SyncRoot = new Object();

        /// <summary>
        /// Method to initialize the write protect flag.
        /// </summary>
        /// <param name="device">IDevice</param>
        public static void Initialize(IDevice device)
        {
            if (_Instance == null)
            {
                lock (_SyncRoot)
                {
                    // Checked again inside the lock so that two concurrent callers cannot both
                    // read the device.
                    if (_Instance == null)
                    {
                        StatusCode statusCode = StatusCode.Bad;
                        // These devices never get an instance, so IsWriteEnabled keeps returning
                        // false for them.
                        if (device == null || device.Identity == null ||
                            ((device.Identity.DeviceModel.Equals("ICON3000") || device.Identity.DeviceModel.Equals("XTE3000") ||
                            device.Identity.DeviceModel.Equals("ICON2000") || device.Identity.DeviceModel.Equals("EFS") ||
                            device.Identity.DeviceModel.Equals("F01")) &&
                            (device.Identity.ProtocolType.Equals("RS232") || device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth") ||
                            device.Identity.ProtocolType.Equals("Modbus"))) || device.Identity.DeviceModel.Equals("RTS"))
                        {
                            //Nothing to do...
                            return;
                        }
                        else if (device.Identity.ProtocolType.Equals("Fieldbus"))
                        {
                            statusCode = device.Read("VA_FFSoftWriteLock", out _WriteProtectValue);
                        }
                        else
                        {
                            statusCode = device.Read("VA_WriteProtectMode", out _WriteProtectValue);
                        }

                        // The instance is created only on a good read, so after a failed read a
                        // later Initialize call tries again.
                        if (statusCode == StatusCode.Good.Code)
                        {
                            _Instance = new WriteProtect(device);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method that returns true when writing to the device is enabled.
        /// </summary>
        /// <returns>true/false</returns>
        public static bool IsWriteEnabled()
        {
            int intParse = 0;
            if (_Instance != null && _WriteProtectValue != null && _Device != null && _Device.Identity != null)
            {
                // For Fieldbus, writing counts as enabled only when the value parses to 2, so "2"
                // gives true and "1" gives false. A Fieldbus value that does not parse falls
                // through to the boolean conversion.
                if (_Device.Identity.ProtocolType.Equals("Fieldbus") && int.TryParse(Convert.ToString(_WriteProtectValue), out intParse))
                {
                    return intParse == 2;
                }
                else
                {
                    return Convert.ToBoolean(_WriteProtectValue);
                }
            }
            return false;
        }

        /// <summary>
        /// Method to dispose write protect flag.
        /// </summary>
        public static void DisposeWriteProtectFlag()
        {
            // After this, IsWriteEnabled returns false until a new Initialize succeeds.
            _WriteProtectValue = null;
            _Device = null;
            _Instance = null;
        }
    }
}
