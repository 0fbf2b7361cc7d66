/*
 * Builds one topology node for a device connection by looking at the numeric Mode of a
 * runtime-typed protocol setting and calling the matching NetworkTopologyModel factory. Each
 * branch turns the setting's fields into display names, converted baud rates and flags for that
 * factory. Modes 1, 2 and 3 cover plain serial, serial with a localized label, and IP connections.
 * Modes 4 and 5 cover HART, modes 11 and 14 use their own factories, and modes 10 and 12 cover
 * Bluetooth. Any other Mode leaves the result null.
 */
using System;
using DPI.Data;
using DPI.Windows;

namespace PRINENOR.Controls.ViewModels
{
    public partial class NavigationViewModel : BaseViewModel
    {
        /// <summary>
        /// Because protocolSetting is dynamic, its members and the factory overload are chosen at
        /// run time, so a setting without a member read in its branch fails only when that branch
        /// runs.
        /// </summary>
        protected IOPeriPheralNode CreateNode(dynamic protocolSetting, string imageSource)
        {
            // Stays null for any Mode value that no branch below matches.
            IOPeriPheralNode node = null;

            if (protocolSetting.Mode == 1)
            {
                node = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(IOPeriPheralNode), protocolSetting.ID.ToString(), protocolSetting.ComPort, protocolSetting.ComPort, protocolSetting.ComPort, GetBaudRate(protocolSetting.BaudRate), protocolSetting.Mode.ToString(), protocolSetting.Parity, protocolSetting.StopBit, protocolSetting.Delay, imageSource, protocolSetting.IsEncrypted);
            }
            else if (protocolSetting.Mode == 11)
            {
                // The assignment inside the argument list stores the Bluetooth-mapping result on
                // the caller's setting object and also passes that value to the factory. Baud rate
                // is converted by GetXTERS232BaudRate here, not by GetBaudRate.
                node = NetworkTopologyModel.CreateXTERS232Node(ResourceProvider, typeof(IOPeriPheralNode), protocolSetting.ID.ToString(), protocolSetting.ComPort, protocolSetting.ComPort, protocolSetting.ComPort, GetXTERS232BaudRate(protocolSetting.BaudRate), protocolSetting.Mode.ToString(), protocolSetting.Parity, protocolSetting.StopBit, protocolSetting.UserName, protocolSetting.OperatorID, protocolSetting.Delay, protocolSetting.BluetoothCOMPort = IsCOMPortMappedToBluetoothDevice(protocolSetting.ComPort), imageSource);
            }
            else if (protocolSetting.Mode == 14)
            {
                // Stores the Bluetooth-mapping result on the setting in the same way as the mode
                // 11 branch, but passes BaudRate through without any conversion.
                node = NetworkTopologyModel.CreateRTSACPNode(ResourceProvider, typeof(IOPeriPheralNode), protocolSetting.ID.ToString(), protocolSetting.ComPort, protocolSetting.ComPort, protocolSetting.ComPort, protocolSetting.BaudRate, protocolSetting.Mode.ToString(), protocolSetting.Parity, protocolSetting.StopBit, protocolSetting.Delay, protocolSetting.BluetoothCOMPort = IsCOMPortMappedToBluetoothDevice(protocolSetting.ComPort), imageSource);
            }
            else if (protocolSetting.Mode == 2)
            {
                // The display name is the port name followed by the localized label in
                // parentheses, with a space between them.
                string rdmSlaveCOMPort = protocolSetting.ComPort + " (" + ResourceProvider.GetString("res_RDMSlave") + ")";
                node = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(IOPeriPheralNode), protocolSetting.ID.ToString(), protocolSetting.ComPort, rdmSlaveCOMPort, protocolSetting.ComPort, GetBaudRate(protocolSetting.BaudRate), protocolSetting.Mode.ToString(), protocolSetting.Parity, protocolSetting.StopBit, protocolSetting.Delay, imageSource, protocolSetting.IsEncrypted);
            }
            else if (protocolSetting.Mode == 3)
            {
                // The display name joins the address and the port with " : ", and Mode is passed
                // as text.
                node = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(IOPeriPheralNode), protocolSetting.ID.ToString(), protocolSetting.ComPort, protocolSetting.IPAddress + " : " + protocolSetting.IPPort, Convert.ToString(protocolSetting.Mode), protocolSetting.IPAddress, protocolSetting.IPPort, protocolSetting.Delay, imageSource);
            }
            else if (protocolSetting.Mode == 4 || protocolSetting.Mode == 5) //HART communicator
            {
                string acceleration = string.Empty;
                // The label depends on the runtime type. A HartModemSetting gives "Modem" and
                // every other type gives "Multiplexer". The port name ends with a trailing space.
                string portName = string.Format(protocolSetting.ComPort + " (" + "HART" + " " + (protocolSetting is HartModemSetting ? "Modem" : "Multiplexer") + ") ");
                string transformerName = "HART " + (protocolSetting is HartModemSetting ? "Modem" : "Multiplexer");
                string masterType = GetMasterType(protocolSetting.MasterType);

                // Only multiplexer settings provide acceleration and baud rate, through their
                // converters. For modems, acceleration stays empty.
                if ((protocolSetting as HartMuxSetting) != null)
                {
                    HartMuxSetting hartMuxSetting = (protocolSetting as HartMuxSetting);
                    acceleration = this.GetAcceleration(hartMuxSetting.Acceleration);
                    string baudRate = this.GetHartBaudRate(hartMuxSetting.BaudRate);
                    node = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(IOPeriPheralNode), protocolSetting.ID.ToString(), transformerName, portName, protocolSetting.ComPort, baudRate, protocolSetting.Mode, "Odd", "1", protocolSetting.Delay, imageSource, acceleration, masterType, hartMuxSetting.MultiDropEnabled, hartMuxSetting.ScanforMultiplexerSatAddressRange);
                }
                else
                {
                    // The modem path passes a fixed "1200" baud, "Odd" parity and "1" stop bit
                    // instead of reading them from the setting.
                    node = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(IOPeriPheralNode), protocolSetting.ID.ToString(), transformerName, portName, protocolSetting.ComPort, "1200", protocolSetting.Mode, "Odd", "1", protocolSetting.Delay, imageSource, acceleration, masterType, (protocolSetting as HartModemSetting).MultiDropEnabled);
                }
            }
            else if (protocolSetting.Mode == 10 || protocolSetting.Mode == 12)
            {
                // Every value is converted to a string. "(Bluetooth)" is appended to the port name
                // with no space.
                node = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(IOPeriPheralNode), protocolSetting.ID.ToString(), Convert.ToString(protocolSetting.ComPort) + "(Bluetooth)", Convert.ToString(protocolSetting.ComPort), GetBaudRate(protocolSetting.BaudRate), Convert.ToString(protocolSetting.Mode), Convert.ToString(protocolSetting.Parity), Convert.ToString(protocolSetting.StopBit), Convert.ToString(protocolSetting.Delay), imageSource);
            }

            // Returns null when Mode matched no branch.
            return node;
        }
    }
}
