/*
 * Converts the settings of a port or device node into string-keyed property maps that describe how
 * to reach field devices, picking keys and fixed values by the node's connection mode. The port
 * overload of SetConnectionProperties fills ConnectionProperties for whichever branch the mode
 * selects, then stamps the protocol type and the current user name. SetNodeProperties copies the
 * mode's subset of port settings onto a tree node, and the DeviceNode overload writes a smaller
 * subset into DeviceInfo. getDeviceID joins bytes from the current drive's volume serial with the
 * first active network adapter's hardware address; each helper returns fixed bytes when it throws.
 * UpdateSelectedNode changes the selection and then runs the tree-selection handling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using DPI.Windows;

using PRINENOR.Controls.Common;
using VA.Database.DAL;


using System.Management.Automation;
using VA.Database.DataModel;

using System.Linq.Expressions;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using System.IO;
using System.Management.Automation.Runspaces;
using System.Windows.Threading;
using System.Windows;
using Microsoft.Practices.Composite.Presentation.Commands;

namespace PRINENOR.Controls.ViewModels
{
  public partial class NavigationViewModel : BaseViewModel
  {
    #region [Fields]


    #endregion

    #region [Methods]

    /// <summary>
    /// Writes the port's settings into its ConnectionProperties map under string keys. Each branch
    /// only overwrites or adds entries and never removes keys, so entries written under an earlier
    /// mode stay in the map unless the new mode writes the same key.
    /// </summary>
    public void SetConnectionProperties(IOPeriPheralNode portNode)
    {
      // A null port is ignored, and no map is touched.
      if (portNode == null)
      {
        return;
      }

      // Serial Modbus master and slave share one key set and differ only in the CONNECTIONTYPE
      // string chosen below.
      if (portNode.Mode == (int)FieldConnectionType.ModbusSerialRTU || portNode.Mode == (int)FieldConnectionType.ModbusSerialRTUSlave)
      {
        string connectionType = portNode.Mode == (int)FieldConnectionType.ModbusSerialRTU ? "dpi.modbus.serial.rtu" : "dpi.modbus.serial.rtuSlave";
        portNode.ConnectionProperties["CONNECTIONTYPE"] = connectionType;
        portNode.ConnectionProperties["PORT"] = portNode.ComPort;
        portNode.ConnectionProperties["BAUDRATE"] = portNode.BaudRate;
        portNode.ConnectionProperties["STOPBITS"] = portNode.StopBit;
        portNode.ConnectionProperties["PARITY"] = portNode.Parity;
        // Modbus serial, XTERS232 and the Bluetooth branches write a fixed MASTERTYPE of "1",
        // while the HART and multiplexer branch takes the node's own MasterType.
        portNode.ConnectionProperties["MASTERTYPE"] = "1";
        portNode.ConnectionProperties["DELAY"] = portNode.Delay;
        portNode.ConnectionProperties["ISENCRYPTED"] = Convert.ToString(portNode.IsEncrypted);
      }
      else if (portNode.Mode == (int)FieldConnectionType.XTERS232SerialRS232)
      {
        portNode.ConnectionProperties["CONNECTIONTYPE"] = "dpi.xters232.serial.rs232";
        portNode.ConnectionProperties["PORT"] = portNode.ComPort;
        portNode.ConnectionProperties["BAUDRATE"] = portNode.BaudRate;
        portNode.ConnectionProperties["STOPBITS"] = portNode.StopBit;
        portNode.ConnectionProperties["PARITY"] = portNode.Parity;
        portNode.ConnectionProperties["MASTERTYPE"] = "1";
        portNode.ConnectionProperties["DELAY"] = portNode.Delay;
        portNode.ConnectionProperties["OPERATOR_ID"] = portNode.OperatorID;
        portNode.ConnectionProperties["XTERS232_USERID"] =portNode.UserName;
        // BluetoothCOMPort is stored as its ToString() text, unlike the other fields, which are
        // assigned as they are.
        portNode.ConnectionProperties["BluetoothCOMPort"] = portNode.BluetoothCOMPort.ToString();
      }
     else  if (portNode.Mode == (int)FieldConnectionType.RTSACPSerial)
      {
        portNode.ConnectionProperties["CONNECTIONTYPE"] = "dpi.rtsacp.serial.rtsacp";
        portNode.ConnectionProperties["BAUDRATE"] = portNode.BaudRate;
        portNode.ConnectionProperties["STOPBITS"] = portNode.StopBit;
        portNode.ConnectionProperties["PARITY"] = portNode.Parity;
        portNode.ConnectionProperties["PORT"] = portNode.ComPort;
        portNode.ConnectionProperties["DELAY"] = portNode.Delay;
        portNode.ConnectionProperties["USER_LEVEL"] = portNode.UserLevel;
        portNode.ConnectionProperties["USER_PASSWORD"] = portNode.UserPassword;
        portNode.ConnectionProperties["BluetoothCOMPort"] = portNode.BluetoothCOMPort.ToString();
      }
      else if (portNode.Mode == (int)FieldConnectionType.HARTSerialBell202 || portNode.Mode == (int)FieldConnectionType.Multiplexer)
      {
        // HART Bell 202 and the multiplexer share this key set; only the CONNECTIONTYPE string and
        // the extra address range below tell them apart.
        string connectionType = portNode.Mode == (int)FieldConnectionType.HARTSerialBell202 ? "dpi.hart.serial.bel202" : "dpi.multiplexer.rs485";
        portNode.ConnectionProperties["CONNECTIONTYPE"] = connectionType;
        portNode.ConnectionProperties["PORT"] = portNode.ComPort;
        portNode.ConnectionProperties["BAUDRATE"] = portNode.BaudRate;
        portNode.ConnectionProperties["STOPBITS"] = portNode.StopBit;
        portNode.ConnectionProperties["PARITY"] = portNode.Parity;
        portNode.ConnectionProperties["MASTERTYPE"] = portNode.MasterType;
        portNode.ConnectionProperties["DELAY"] = portNode.Delay;
        portNode.ConnectionProperties["ISMULTIDROPENABLED"] = Convert.ToString(portNode.IsMultidropEnabled);
        // The slave address is written as a fixed "254", not taken from the node; the Ethernet,
        // WiFi and fallback branches do the same.
        portNode.ConnectionProperties["MODBUSSLAVEADDRESS"] = "254";
        // Only the multiplexer gets MUXADDRESSRANGE; a HART port keeps whatever that key already
        // held.
        if (portNode.Mode == (int)FieldConnectionType.Multiplexer)
          portNode.ConnectionProperties["MUXADDRESSRANGE"] = portNode.MultiplexerAddressRange;
      }
      else if (portNode.Mode == (int)FieldConnectionType.ModbusTCP)
      {
        portNode.ConnectionProperties["CONNECTIONTYPE"] = "dpi.modbus.serial.tcp";
        portNode.ConnectionProperties["IPADDRESS"] = portNode.IPAddress;
        portNode.ConnectionProperties["TCPPORT"] = portNode.IPPort;
        portNode.ConnectionProperties["DELAY"] = portNode.Delay;
        // The ISENCRYPTED key is written here as well, so no value from a previous mode remains
        // under it.
        portNode.ConnectionProperties["ISENCRYPTED"] = Convert.ToString(portNode.IsEncrypted);
      }
      else if (portNode.Mode == (int)FieldConnectionType.ModbusBluetooth)
      {
        // For the Bluetooth modes, the source device name and PORT both come from ComPort and the
        // source address from the node's ID, while the destination name and address are always
        // blanked.
        portNode.ConnectionProperties["OVER_BLUETOOTH"] = "ModbusBluetooth";
        portNode.ConnectionProperties["CONNECTIONTYPE"] = "dpi.modbus.serial.bluetooth";
        portNode.ConnectionProperties["BT_SOURCE_DEVICE_NAME"] = portNode.ComPort;
        portNode.ConnectionProperties["BT_SOURCE_DEVICE_ADDRESS"] = portNode.ID;
        portNode.ConnectionProperties["BT_DEST_DEVICE_NAME"] = string.Empty;
        portNode.ConnectionProperties["BT_DEST_DEVICE_ADDRESS"] = string.Empty;
        portNode.ConnectionProperties["BT_ACTUATOR_ADDRESS"] = string.Empty;
        portNode.ConnectionProperties["PORT"] = portNode.ComPort;
        portNode.ConnectionProperties["BAUDRATE"] = portNode.BaudRate;
        portNode.ConnectionProperties["STOPBITS"] = portNode.StopBit;
        portNode.ConnectionProperties["PARITY"] = portNode.Parity;
        portNode.ConnectionProperties["MASTERTYPE"] = "1";
        portNode.ConnectionProperties["DELAY"] = portNode.Delay;
        portNode.ConnectionProperties["ISENCRYPTED"] = Convert.ToString(portNode.IsEncrypted);
      }
    else  if (portNode.Mode == (int)FieldConnectionType.XTERS232Bluetooth)
      {
        portNode.ConnectionProperties["OVER_BLUETOOTH"] = "XTERS232Bluetooth";
        portNode.ConnectionProperties["CONNECTIONTYPE"] = "dpi.xters232.serial.bluetooth";
        portNode.ConnectionProperties["BT_SOURCE_DEVICE_NAME"] = portNode.ComPort;
        portNode.ConnectionProperties["BT_SOURCE_DEVICE_ADDRESS"] = portNode.ID;
        portNode.ConnectionProperties["BT_DEST_DEVICE_NAME"] = string.Empty;
        portNode.ConnectionProperties["BT_DEST_DEVICE_ADDRESS"] = string.Empty;
        portNode.ConnectionProperties["PORT"] = portNode.ComPort;
        portNode.ConnectionProperties["BAUDRATE"] = portNode.BaudRate;
        portNode.ConnectionProperties["STOPBITS"] = portNode.StopBit;
        portNode.ConnectionProperties["PARITY"] = portNode.Parity;
        portNode.ConnectionProperties["MASTERTYPE"] = "1";
        portNode.ConnectionProperties["DELAY"] = portNode.Delay;
        portNode.ConnectionProperties["OPERATOR_ID"] = portNode.OperatorID;
        portNode.ConnectionProperties["XTERS232_USERID"] = portNode.UserName;
      }
     else if (portNode.Mode == (int)FieldConnectionType.RTSACPBluetooth)
      {
        portNode.ConnectionProperties["OVER_BLUETOOTH"] = "RTSACPOverBluetooth";
        portNode.ConnectionProperties["CONNECTIONTYPE"] = "dpi.rtsacp.serial.bluetooth";
        portNode.ConnectionProperties["BT_SOURCE_DEVICE_NAME"] = portNode.ComPort;
        portNode.ConnectionProperties["BT_SOURCE_DEVICE_ADDRESS"] = portNode.ID;
        portNode.ConnectionProperties["BT_DEST_DEVICE_NAME"] = string.Empty;
        portNode.ConnectionProperties["BT_DEST_DEVICE_ADDRESS"] = string.Empty;
        portNode.ConnectionProperties["PORT"] = portNode.ComPort;
        portNode.ConnectionProperties["BAUDRATE"] = portNode.BaudRate;
        portNode.ConnectionProperties["STOPBITS"] = portNode.StopBit;
        portNode.ConnectionProperties["PARITY"] = portNode.Parity;
        portNode.ConnectionProperties["MASTERTYPE"] = "1";
        portNode.ConnectionProperties["DELAY"] = portNode.Delay;
      }
      else if (portNode.Mode == (int)FieldConnectionType.XTERS232Ethernet)
      {
        // XTERS232 Ethernet and RTSACP WiFi get their connection type from GetConnectionType
        // instead of a literal, and also record the numeric mode as text under MODE.
        portNode.ConnectionProperties["CONNECTIONTYPE"] = GetConnectionType(portNode.Mode);
        portNode.ConnectionProperties["PORT"] = portNode.ComPort;
        portNode.ConnectionProperties["MODE"] = portNode.Mode.ToString();
        portNode.ConnectionProperties["ISPOWERMODEENABLED"] = portNode.IsPowerModeEnabled.ToString();
        portNode.ConnectionProperties["MODBUSSLAVEADDRESS"] = "254";
      }
      else if (portNode.Mode == (int)FieldConnectionType.RTSACPWIFI)
      {
        portNode.ConnectionProperties["CONNECTIONTYPE"] = GetConnectionType(portNode.Mode);
        portNode.ConnectionProperties["PORT"] = portNode.ComPort;
        portNode.ConnectionProperties["MODE"] = portNode.Mode.ToString();
        portNode.ConnectionProperties["ISPOWERMODEENABLED"] = portNode.IsPowerModeEnabled.ToString();
        portNode.ConnectionProperties["MODBUSSLAVEADDRESS"] = "254";
      }
      else
      {
        // Any mode not matched above ends here; NIFF gets one connection type and every other
        // remaining mode gets the Emerson one.
        portNode.ConnectionProperties["CONNECTIONTYPE"] =  portNode.Mode == (int)FieldConnectionType.NIFF ? "dpi.ni.ff" : "dpi.emerson.ff";
        portNode.ConnectionProperties["PORT"] = portNode.ComPort;
        portNode.ConnectionProperties["MODE"] = portNode.Mode.ToString();
        portNode.ConnectionProperties["ISPOWERMODEENABLED"] = portNode.IsPowerModeEnabled.ToString();
        portNode.ConnectionProperties["MODBUSSLAVEADDRESS"] = "254";
      }
      // These two keys are written after the branches, so every non-null port gets a protocol type
      // and the signed-in user's name, whatever its mode.
      portNode.ConnectionProperties["PROTOCOLTYPE"] = GetProtocolType(portNode.Mode);
      portNode.ConnectionProperties["UserName"] = NavigationViewModel.UserData.Name;
    }

    /// <summary>
    /// Returns a 24-byte identifier: the disk bytes from offset 0, then the MAC bytes right after
    /// them. With 8 disk bytes and a 6-byte MAC, bytes 14 to 23 stay zero.
    /// </summary>
    private byte[] getDeviceID()
    {
      byte[] diskSNByte = new byte[24];
      byte[] hardDiskSNByte = GetDiskSNByte();
      byte[] macByte = GetMACAddress();
      hardDiskSNByte.CopyTo(diskSNByte, 0);
      // The MAC bytes start where the disk array ends, so the offset follows the disk array's
      // length (8 normally, 5 on its fallback).
      macByte.CopyTo(diskSNByte, hardDiskSNByte.Length);
      return diskSNByte;
    }

    /// <summary>
    /// Packs the volume serial's decimal text into an 8-byte array, two characters per byte, each
    /// pair read as hexadecimal.
    /// </summary>
    private byte[] GetDiskSNByte()
    {
      byte[] result = new byte[8];
      try
      {
        string hardDiskSN = GetVolumeSerial(Directory.GetDirectoryRoot(Directory.GetCurrentDirectory()));
        // Steps two characters at a time; a uint has at most 10 decimal digits, so at most 5 bytes
        // are filled and the rest stay zero.
        for (int i = 0; i <= hardDiskSN.Length - 1; i += 2)
        {
          // An odd final character is parsed on its own. Example: "1234567" gives 0x12, 0x34, 0x56
          // and then 0x07 from the lone "7".
          if (i + 1 == hardDiskSN.Length)
          {
            result[i / 2] = Convert.ToByte(Convert.ToInt32(hardDiskSN.Substring(i, 1), 16));
          }
          else
          {
            // Each pair of decimal digits is read as two hex digits, so "12" becomes 0x12 (18),
            // not 12.
            result[i / 2] = Convert.ToByte(Convert.ToInt32(hardDiskSN.Substring(i, 1) + hardDiskSN.Substring(i + 1, 1), 16));
          }
        }
      }
      catch
      {
        // Any failure while reading or parsing the serial swaps in a five-byte array of 10s, so
        // getDeviceID still receives bytes.
        result = Enumerable.Repeat((byte)10, 5).ToArray();
      }
      return result;
    }
    /// <summary>
    /// Returns the volume serial number for the given root path as decimal text.
    /// </summary>
    private string GetVolumeSerial(string CurrentDrive)
    {
      // serialNum starts at 0, so if the call leaves it unwritten the result is "0", which
      // GetDiskSNByte turns into a single zero byte.
      uint serialNum = 0;
      uint maxCompLen = 0;
      StringBuilder VolBuf = new StringBuilder();
      uint sysFlags = 0;
      StringBuilder FSName = new StringBuilder();
      // The two StringBuilders are passed with their current capacities as buffer sizes; only the
      // serial number filled in by reference is used.
      GetVolumeInformation(
     CurrentDrive, VolBuf, (uint)VolBuf.Capacity,
     ref serialNum, ref maxCompLen, ref sysFlags, FSName, (uint)FSName.Capacity);
      return Convert.ToString(serialNum);

    }
    /// <summary>
    /// Returns the hardware address bytes of the first network interface whose status is Up.
    /// </summary>
    private byte[] GetMACAddress()
    {
      try
      {
        // If no interface is up, FirstOrDefault yields null and GetAddressBytes throws, which
        // sends control to the catch below.
        byte[] macAddress =
            (
                from nic in NetworkInterface.GetAllNetworkInterfaces()
                where nic.OperationalStatus == OperationalStatus.Up
                select nic.GetPhysicalAddress()
            ).FirstOrDefault().GetAddressBytes();
        return macAddress;
      }
      catch
      {
        // On any failure a fixed six-byte address is returned, so callers always get an array.
        return (new byte[] { 0x90, 0x22, 0x16, 0x53, 0x12, 0x87 });
      }
    }

    /// <summary>
    /// Copies the port settings that matter for the port's mode onto the tree node; fields not
    /// listed for that mode keep their old values on the node.
    /// </summary>
    public void SetNodeProperties(INode node, IOPeriPheralNode portNode)
    {
      if (node == null || portNode == null)
      {
        return;
      }

        // Mode is copied before the branch test, for every non-null pair, so the node always
        // reflects the port's mode.
        node.Mode = portNode.Mode;
      // Modbus Bluetooth is grouped with serial Modbus here, since only serial line settings and
      // encryption are copied.
      if (portNode.Mode == (int)FieldConnectionType.ModbusSerialRTU || portNode.Mode == (int)FieldConnectionType.ModbusSerialRTUSlave || portNode.Mode == (int)FieldConnectionType.ModbusBluetooth)
      {
        node.BaudRate = portNode.BaudRate;
        node.Delay = portNode.Delay;
        node.Parity = portNode.Parity;
        node.StopBit = portNode.StopBit;
        node.IsEncrypted = portNode.IsEncrypted;
      }
      else if (portNode.Mode == (int)FieldConnectionType.XTERS232SerialRS232 ||
         portNode.Mode == (int)FieldConnectionType.XTERS232Bluetooth)
      {
        node.BaudRate = portNode.BaudRate;
        node.Delay = portNode.Delay;
        node.Parity = portNode.Parity;
        node.StopBit = portNode.StopBit;
       
      }
      else if (portNode.Mode == (int)FieldConnectionType.HARTSerialBell202 || portNode.Mode == (int)FieldConnectionType.Multiplexer)
      {
        node.MasterType = portNode.MasterType;
        node.Acceleration = portNode.Acceleration;
        node.BaudRate = portNode.BaudRate;
        node.Delay = portNode.Delay;
        node.Name = portNode.Name;
        node.StopBit = portNode.StopBit;
        node.Label = portNode.Label;
        node.IsMultidropEnabled = portNode.IsMultidropEnabled;
        // An empty or null range on the port leaves the node's existing range in place.
        if (!string.IsNullOrEmpty(portNode.MultiplexerAddressRange))
          node.MultiplexerAddressRange = portNode.MultiplexerAddressRange;
      }
      else if (portNode.Mode == (int)FieldConnectionType.ModbusTCP)
      {
        node.IPAddress = portNode.IPAddress;
        node.IPPort = portNode.IPPort;
        node.Delay = portNode.Delay;
      }
      else
      {
        // Every mode not matched above, including the RTSACP, Ethernet, WiFi and fieldbus modes,
        // copies only identity, COM port and encryption.
        node.Name = portNode.Name;
        node.Label = portNode.Label;
        node.ComPort = portNode.ComPort;
        node.IsEncrypted = portNode.IsEncrypted;
      }
    }

    /// <summary>
    /// Writes a device node's connection settings into its DeviceInfo map. Nothing is done when the
    /// node or its DeviceInfo is null, or when the mode is none of those listed.
    /// </summary>
    public void SetConnectionProperties(DeviceNode deviceNode)
    {
      // Each branch repeats the null checks on the node and its DeviceInfo, so any branch can be
      // reordered without adding a separate guard.
      if (deviceNode != null && deviceNode.DeviceInfo != null && (deviceNode.Mode == (int)FieldConnectionType.ModbusSerialRTU || deviceNode.Mode == (int)FieldConnectionType.ModbusSerialRTUSlave
         || deviceNode.Mode == (int)FieldConnectionType.ModbusBluetooth))
      {
        deviceNode.DeviceInfo["BAUDRATE"] = deviceNode.BaudRate;
        deviceNode.DeviceInfo["STOPBITS"] = deviceNode.StopBit;
        deviceNode.DeviceInfo["PARITY"] = deviceNode.Parity;
        deviceNode.DeviceInfo["DELAY"] = deviceNode.Delay;
        deviceNode.DeviceInfo["ISENCRYPTED"] = Convert.ToString(deviceNode.IsEncrypted);
      }
      else  if (deviceNode?.DeviceInfo != null && (deviceNode.Mode == (int)FieldConnectionType.XTERS232SerialRS232 ||
        deviceNode.Mode == (int)FieldConnectionType.XTERS232Bluetooth))
      {
        deviceNode.DeviceInfo["BAUDRATE"] = deviceNode.BaudRate;
        deviceNode.DeviceInfo["STOPBITS"] = deviceNode.StopBit;
        deviceNode.DeviceInfo["PARITY"] = deviceNode.Parity;
        deviceNode.DeviceInfo["DELAY"] = deviceNode.Delay;
       
      }
      else if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.Mode == (int)FieldConnectionType.ModbusTCP)
      {
        deviceNode.DeviceInfo["IPADDRESS"] = deviceNode.IPAddress;
        deviceNode.DeviceInfo["TCPPORT"] = deviceNode.IPPort;
        deviceNode.DeviceInfo["DELAY"] = deviceNode.Delay;
        deviceNode.DeviceInfo["ISENCRYPTED"] = Convert.ToString(deviceNode.IsEncrypted);
      }
      else if (deviceNode != null && deviceNode.DeviceInfo != null && (deviceNode.Mode == (int)FieldConnectionType.HARTSerialBell202 || deviceNode.Mode == (int)FieldConnectionType.Multiplexer))
      {
        // HART and multiplexer devices both record DELAY and MASTERTYPE; the rest depends on which
        // of the two it is.
        deviceNode.DeviceInfo["DELAY"] = deviceNode.Delay;
        deviceNode.DeviceInfo["MASTERTYPE"] = deviceNode.MasterType;
        // A multiplexer stores its range under MUXADDRESS, not the MUXADDRESSRANGE key used in the
        // port map, plus its baud rate; a HART device stores its multidrop flag instead.
        if (deviceNode.Mode == (int)FieldConnectionType.Multiplexer)
        {
          deviceNode.DeviceInfo["BAUDRATE"] = deviceNode.BaudRate;
          deviceNode.DeviceInfo["MUXADDRESS"] = deviceNode.MultiplexerAddressRange;
        }
        else
          deviceNode.DeviceInfo["ISMULTIDROPENABLED"] = deviceNode.IsMultidropEnabled.ToString();

      }
    }

    /// <summary>
    /// Makes the given node the current selection and then runs the tree-selection handling.
    /// </summary>
    public void UpdateSelectedNode(INode node)
    {
      this.SelectedNode = node;
      // Runs after SelectedNode is assigned, so the selection handling sees the new node.
      OnTreeItemSelected();

    }
    #endregion
  }

}
