/*
 * Applies a device property edited in a widget to the selected device, on both its live tree node
 * and its database node, and writes the same value to that device's Tag row. The WidgetInfo's
 * ObjectInfo names the property as an EventType member and ObjectNode carries the new value. When
 * ObjectNode is null, the method instead copies the stored HART tag from the Tag table onto the
 * database node's ProtocolTag.
 */
using SOLRELIO.Common;
using SOLRELIO.FF;
using SOLRELIO.Hardware;
using SOLRELIO.HART;
using SOLRELIO.Hardware.GDCplus;
using SOLRELIO.Hardware.SmartVuePro;
using SOLRELIO.LogikBasis.FF;
using SOLRELIO.Localization;
using SOLRELIO.Modbus;
using SOLRELIO.Network;
using SOLRELIO.OS;
using SOLRELIO.RTSACP;
using SOLRELIO.Service;
using SOLRELIO.SnapOn;
using SOLRELIO.Utility;
using SOLRELIO.Utility.AES256;
using SOLRELIO.Windows;
using SOLRELIO.WPF;
using SOLRELIO.XTERS232;
using QCChart2DWPF3;
using System;
using System.Data;
using System.Linq;
using System.Media;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Threading;
using PRINENOR;
using PRINENOR.Common.Revisions.Database;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.ViewModels;
using PRINENOR.Controls.Views;
using DialogResult = System.Windows.Forms.DialogResult;
using Timer = System.Timers.Timer;
using Window = System.Windows.Window;

namespace PRINENOR.Controls.ViewModels
{
    public partial class NavigationViewModel : BaseViewModel
    {
        #region Update Tag from Widget

        private void UpdateDeviceParams(WidgetInfo widgetInfo)
        {
            // With no selected device there is nothing to update, so the widget info is ignored.
            if (_Device == null) return;

            if (widgetInfo.ObjectNode != null)
            {
                // Both nodes are looked up by the device UID, and each is updated only if found,
                // so a device present in only one tree still gets that part updated.
                var liveNode = GetLiveNode(_Device.Identity.UID);
                var dbNode = GetDBNode(_Device.Identity.UID, true);
                // ObjectInfo must be non-null because Equals is called on it; a name that matches
                // none of the branches leaves everything unchanged.
                if (widgetInfo.ObjectInfo.Equals(EventType.VA_ActuatorType.ToString()))
                {
                    // A value of "0" or the text "False" picks the quarter-turn label, and
                    // anything else picks multi-turn; the nodes receive the localized label while
                    // the Tag column gets 0 or 1. For example, ObjectNode "1" stores the
                    // multi-turn text and 1.
                    string actuatorType = ResourceProvider.GetString(widgetInfo.ObjectNode.ToString().Equals("0") || widgetInfo.ObjectNode == false.ToString() ? "res_QuarterTurn" : "res_MultiTurn");
                    // The cast to DeviceNode is unchecked and throws InvalidCastException if the
                    // node is of another type.
                    if (liveNode != null) ((DeviceNode)liveNode).DeviceInfo.ActuatorType = actuatorType;
                    if (dbNode != null)
                    {
                        ((DeviceNode)dbNode).DeviceInfo.ActuatorType = actuatorType;
                        // The same test is repeated here so that the number written matches the
                        // label chosen above.
                        string query = string.Format("UPDATE {0} SET {1}='{2}' WHERE {3}='{4}'", new object[] { "Tag", "ActuatorType", (widgetInfo.ObjectNode.ToString().Equals("0") || widgetInfo.ObjectNode == false.ToString()) ? 0 : 1, "TagKey", dbNode.PrimaryKey });
                        Database.ExecuteQuery(query, "~");
                    }
                }
                else if (widgetInfo.ObjectInfo.Equals(EventType.VA_XTEActuatorType.ToString()))
                {
                    // This branch writes the raw text to DeviceInfo.ActuatorType, the same
                    // property the branch above sets, but to the XTEActuatorType column.
                    if (liveNode != null) ((DeviceNode)liveNode).DeviceInfo.ActuatorType = widgetInfo.ObjectNode.ToString();
                    if (dbNode != null)
                    {
                        ((DeviceNode)dbNode).DeviceInfo.ActuatorType = widgetInfo.ObjectNode.ToString();
                        // Single quotes in the value are doubled so they stay inside the SQL
                        // string literal; the branches below do the same.
                        string query = string.Format("UPDATE {0} SET {1}='{2}' WHERE {3}='{4}'", "Tag", "XTEActuatorType", widgetInfo.ObjectNode.ToString().Replace("'", "''"), "TagKey", dbNode.PrimaryKey);
                        Database.ExecuteQuery(query, "~");
                    }
                }
                else if (widgetInfo.ObjectInfo.Equals(EventType.VA_Serial_Number.ToString()))
                {
                    if (liveNode != null) ((DeviceNode)liveNode).DeviceInfo.SerialNumber = widgetInfo.ObjectNode.ToString();
                    if (dbNode != null)
                    { 
                        ((DeviceNode)dbNode).DeviceInfo.SerialNumber = widgetInfo.ObjectNode.ToString();
                        string query = string.Format("UPDATE {0} SET {1}='{2}' WHERE {3}='{4}'", "Tag", "ActuatorSerialNumber", widgetInfo.ObjectNode.ToString().Replace("'", "''"), "TagKey", dbNode.PrimaryKey);
                        Database.ExecuteQuery(query, "~");
                    }
                }
                else if (widgetInfo.ObjectInfo.Equals(EventType.VA_ActuatorNumber.ToString()))
                {
                    if (liveNode != null) ((DeviceNode)liveNode).DeviceInfo.ActuatorNumber = widgetInfo.ObjectNode.ToString();
                    if (dbNode != null)
                    {
                        ((DeviceNode)dbNode).DeviceInfo.ActuatorNumber = widgetInfo.ObjectNode.ToString();
                        string query = string.Format("UPDATE {0} SET {1}='{2}' WHERE {3}='{4}'", "Tag", "ActuatorNumber", widgetInfo.ObjectNode.ToString().Replace("'", "''"), "TagKey", dbNode.PrimaryKey);
                        Database.ExecuteQuery(query, "~");
                    }
                }
                else if (widgetInfo.ObjectInfo.Equals(EventType.VA_ControlNumber.ToString()))
                {
                    if (liveNode != null) ((DeviceNode)liveNode).DeviceInfo.ControlNumber = widgetInfo.ObjectNode.ToString();
                    if (dbNode != null)
                    {
                        ((DeviceNode)dbNode).DeviceInfo.ControlNumber = widgetInfo.ObjectNode.ToString();
                        string query = string.Format("UPDATE {0} SET {1}='{2}' WHERE {3}='{4}'", "Tag", "ControlNumber", widgetInfo.ObjectNode.ToString().Replace("'", "''"), "TagKey", dbNode.PrimaryKey);
                        Database.ExecuteQuery(query, "~");
                    }
                }
                else if (widgetInfo.ObjectInfo.Equals(EventType.VA_DeviceDisplaySerialNumber.ToString()))
                {
                    if (liveNode != null) ((DeviceNode)liveNode).DeviceInfo.DisplaySerialNumber = widgetInfo.ObjectNode.ToString();
                    if (dbNode != null)
                    {
                        ((DeviceNode)dbNode).DeviceInfo.DisplaySerialNumber = widgetInfo.ObjectNode.ToString();
                        string query = string.Format("UPDATE {0} SET {1}='{2}' WHERE {3}='{4}'", "Tag", "DeviceDisplaySerialNumber", widgetInfo.ObjectNode.ToString().Replace("'", "''"), "TagKey", dbNode.PrimaryKey);
                        Database.ExecuteQuery(query, "~");
                    }
                }

                else if (widgetInfo.ObjectInfo.Equals(EventType.VA_DisplayLogikBasisFirmwareNumber.ToString()))
                {
                    if (liveNode != null) ((DeviceNode)liveNode).DeviceInfo.DisplayLogikBasisFirmwareNumber = widgetInfo.ObjectNode.ToString();
                    if (dbNode != null)
                    {
                        ((DeviceNode)dbNode).DeviceInfo.DisplayLogikBasisFirmwareNumber = widgetInfo.ObjectNode.ToString();
                        string query = string.Format("UPDATE {0} SET {1}='{2}' WHERE {3}='{4}'", "Tag", "DisplayLogikBasisFirmwareNumber", widgetInfo.ObjectNode.ToString().Replace("'", "''"), "TagKey", dbNode.PrimaryKey);
                        Database.ExecuteQuery(query, "~");
                    }
                }
            }
            else
            {
                // The Tag row is fetched by the device's DeviceTag, and its HARTTag is copied only
                // when the row's first column holds something other than DBNull.
                var row = Database.GetRow("Tag", "Tag", _Device.Identity.DeviceTag, "");
                if (row[0] != DBNull.Value)
                {
                    var dbNode = GetDBNode(_Device.Identity.UID, true);
                    // Here the type is tested before the cast, so a database node that is not a
                    // DeviceNode is skipped.
                    if (dbNode != null && dbNode is DeviceNode)
                        ((DeviceNode)dbNode).ProtocolTag = row["HARTTag"].ToString();
                }
            }
        }

        #endregion
    }
}
