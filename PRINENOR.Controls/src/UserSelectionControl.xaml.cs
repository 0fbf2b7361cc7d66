/*
 * Plain holder for a user's security group, default group, privilege switches and
 * access-restricted names. Unlike the DPIBase models, it raises no change notifications.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using DPI.Core;

namespace PRINENOR.Controls
{
    public class UserInfo
    {
        /// <summary>
        /// Filled at construction with the user name tied to the current thread, so each new
        /// instance reflects the account at that moment.
        /// </summary>
        public string UserName = Environment.UserName;
        public string SecurityGroup { get; set; }
        public string DefaultGroup { get; set; }
        public bool PrivilegeConfigurationSelection { get; set; }
        public bool PrivilegeChangeProtocolMode { get; set; }
        public bool PrivilegeRunValveSignatureTest { get; set; }
        public bool PrivilegeCalibrateDevice { get; set; }
        public bool PrivilegeConfigureDevice { get; set; }
        public bool PrivilegeChangeDeviceProtection { get; set; }
        public bool PrivilegeAddDeleteModifyDatabaseTags { get; set; }
        public bool PrivilegeUserAndSystemAdministration { get; set; }
        public bool PrivilegeApplicationSetup { get; set; }
        public List<string> AccessRestrictedList { get; set; }

        public UserInfo()
        {
            // Created here so the list is never null on a fresh instance.
            AccessRestrictedList = new List<string>();
        }
    }
}
