/*
 * Builds a network-topology node for a HART serial port from either a modem or a multiplexer
 * setting. The setting is typed dynamic, so its members are bound at run time. A display label is
 * built from the port, baud rate, master type and multi-drop flag, then passed with the ID, port
 * and mode to the topology model's node factory. The new node is stored in the portNode field and
 * also returned.
 */
using DPI.Windows;
using DPI.Windows.Views;
using System;
using System.Text;
using System.Threading;
using System.Data.Odbc;
using DPI.Windows.ViewModels;

using DPI.HartDeviceType;
using DPI.Hart;
using DPI.Controls.ControlHelpers;
using PRINENOR.HART;
using DPI;
using DPI.Data;
using PRINENOR.Controls.Views;


namespace PRINENOR.Controls.ViewModels
{
    public partial class PreferenceSettingViewModel : BaseViewModel
    {
        private DPI.Windows.INode CreateHartNode(dynamic hartSetting)
        {
            string userDefinedPortName = string.Empty;
            string masterType = GetMasterType(hartSetting.MasterType);
            string userDefinedPortDescription = hartSetting.ComPort;
            // Default port configuration: a modem keeps 1200, while any other setting replaces it
            // with its own converted baud rate.
            string portConfiguration = "1200";
            string hartIconKey = hartSetting is HartMuxSetting ? "HartMuxComportIcon" : "HartModemComportIcon";

            try
            {
                // Example: a modem on COM3 with multi-drop on gives "COM3, <Hart> <Modem>, 1200
                // <Baud>, <master> <Master>, <MultiDrop>", where each bracketed part comes from
                // the resource provider.
                if (hartSetting is HartModemSetting)
                    userDefinedPortName = hartSetting.ComPort + ", " + ResourceProvider.GetString("res_Hart") + " " + ResourceProvider.GetString("res_Modem") + ", " + "1200" + " " + ResourceProvider.GetString("res_Baud") + ", " + masterType + " " + ResourceProvider.GetString("res_Master") + (hartSetting.MultiDropEnabled ? ", " + ResourceProvider.GetString("res_MultiDrop") : string.Empty);
                else
                {
                    portConfiguration = GetHartBaudRate(hartSetting.BaudRate);
                    userDefinedPortName = hartSetting.ComPort + ", " + ResourceProvider.GetString("res_HARTMultiplexerNetwork") + ", ";
                    userDefinedPortName = userDefinedPortName + GetHartBaudRate(hartSetting.BaudRate) + " " + ResourceProvider.GetString("res_Baud") + ", ";
                    userDefinedPortName = userDefinedPortName + GetAcceleration(hartSetting.Acceleration) + " " + ResourceProvider.GetString("res_Acceleration") + ", " + masterType + " " + ResourceProvider.GetString("res_Master");
                    userDefinedPortName = userDefinedPortName + (hartSetting.MultiDropEnabled ? ", " + ResourceProvider.GetString("res_MultiDrop") : string.Empty);
                }
                portNode = DPI.Windows.NetworkTopologyModel.CreateNode(ResourceProvider, typeof(DPI.Windows.Node), hartSetting.ID.ToString(),
               ResourceProvider.GetString(userDefinedPortName), userDefinedPortDescription, portConfiguration, Convert.ToString(hartSetting.Mode), string.Empty, string.Empty, string.Empty, hartIconKey);
            }

            catch (System.Exception ex)
            {
                // Any failure, including a member missing on the dynamic setting, is logged with
                // the thread ID and assembly.class.method name and is not rethrown.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception captured while creating HART protocol node.", ex);
            }
            // After a caught failure, this returns whatever portNode held before the call.
            return portNode;
        }
    }
}
