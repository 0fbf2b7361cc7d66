/*
 * Deletes a tag's stored records unless the tag belongs to the currently held device, sets the
 * configuration privilege flag for a device node from its stored sub-group, and narrows an object
 * to a device node. DeleteNode and HandleUserPrivileges both work through the shared Database, and
 * HandleUserPrivileges writes its result into UserGroupModel.UserInfo.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DPI.Network;
using DPI.Windows;
using DPI.Windows.Profibus;
using VA.Core;
using VA.Database;
using VA.WinUtility;
using VA.Windows.Library;
using VA.Forms.Forms;
using VA.Forms.ViewModels;
using VA.Forms.Views.MDetention;
using VA.Forms.Views.MFieldForm;
using VA.Forms.Views.MIOEConfiguration;
using VA.Forms.Views.Settings;
using VA.Forms.Views.SuperMeasure;
using VA.Forms.ViewModels.XESP6000;
using VA.Forms.ViewModels.PulseLC;
using VA.Forms.Views.XESP6000;
using VA.Forms.Views.Configuration;
using VA.AgedProcesses.XesPlus;
using PRINENOR.Controls.Properties;
using VA.FF;
using VA.FF.Services;
using FlowStateTable = VA.Forms.Forms.FlowStateTable;
using VA.Windows.Library.Forms;
using VA.Hart;
using VA.Windows.Forms;
using System.Windows.Automation;
using VA.Windows.Forms.Views.XTC10;

namespace PRINENOR.Controls.ViewModels
{
    public partial class NavigationViewModel : BaseViewModel
    {
        /// <summary>
        /// Returns false and deletes nothing when the node is a DeviceNode whose UID matches the
        /// held device; nodes of other types skip that check and are always deleted.
        /// </summary>
        public bool DeleteNode(INode node)
        {
            DeviceNode deviceNode = node as DeviceNode;
            if (_Device != null && deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.UID == ((Device)_Device).Identity.UID)
            {
                VAMessageBox.Show(ResourceProvider, "res_ModifyDeleteTagInfo", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                return false;
            }
            // The primary key, as text, is the TagKey value matched in every table below.
            string tagKey = node.PrimaryKey.ToString();
            Database.DeleteRow("Notes", "TagKey", tagKey);
            Database.DeleteRow("Description", "TagKey", tagKey);
            Database.DeleteRow("SchedulerHistory", "TagKey", tagKey);
            Database.DeleteRow("SchedulerTask", "TagKey", tagKey);
            Database.DeleteRow("TagConfigurationParams", "TagKey", tagKey);
            Database.DeleteRow("TagIOParams", "TagKey", tagKey);
            Database.DeleteRow("TagProfile", "TagKey", tagKey);
            Database.DeleteRow("TagSMTrendParams", "TagKey", tagKey);
            Database.DeleteRow("TagStatusConfigParams", "TagKey", tagKey);
            Database.DeleteRow("TagStatusMonitorParams", "TagKey", tagKey);
            Database.DeleteRow("TagAlarmLogsParams", "TagKey", tagKey);
            Database.DeleteRow("TagWarningLogsParams", "TagKey", tagKey);
            // The Tag row itself goes last, after every table that holds rows under the same
            // TagKey.
            Database.DeleteRow("Tag", "TagKey", tagKey);
            return true;
        }
        /// <summary>
        /// The flag starts true and only changes when the tag has a sub-group other than
        /// "Unassigned".
        /// </summary>
        private void HandleUserPrivileges(DeviceNode deviceNode)
        {
            UserGroupModel.UserInfo.PrivilegeConfigurationSelection = true;
            // A primary key of 0 looks the row up by the Tag column using the display string;
            // otherwise by TagKey, e.g. key 12 queries TagKey "12".
            var row = Database.GetRow("Tag", deviceNode.PrimaryKey == 0 ? "Tag" : "TagKey", deviceNode.PrimaryKey == 0 ? deviceNode.DisplayString : deviceNode.PrimaryKey.ToString(), "");
            string subGroup = GetSubGroup(row);

            if (!string.IsNullOrWhiteSpace(subGroup) && subGroup != "Unassigned")
            {
                // True only when the sub-group appears in AccessRestrictedList, false otherwise.
                UserGroupModel.UserInfo.PrivilegeConfigurationSelection = UserGroupModel.UserInfo.AccessRestrictedList.Contains(subGroup) ? true : false;
            }
        }

        /// <summary>
        /// Any object that is not a DeviceNode, including other INode types, yields null.
        /// </summary>
        private INode GetNode(object node)
        {
            return node as DeviceNode ?? null;
        }
    }
}
