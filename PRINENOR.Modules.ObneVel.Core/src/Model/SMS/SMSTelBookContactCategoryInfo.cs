/*
 * Carries one address-book contact category as a serializable record of five string properties
 * plus a Clone method. Every getter maps a null field to string.Empty, and the setters store
 * values unchecked, including the 0/1 codes in Is_SysDefine and Status.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.SMS
{
    /// <summary>通讯录联系人分类信息类[表名：SMS_TelBook_Contact_Category]</summary>
    [Serializable]
    public class SMSTelBookContactCategoryInfo
    {
        #region Private Variables

        private string _Category_Code;
        private string _Category_Name;
        private string _Is_SysDefine;
        private string _Shop_Code;
        private string _Status;

        #endregion


        #region Public Variables

        /// <summary>分类代码</summary>
        public string Category_Code
        {
            get { return _Category_Code == null ? string.Empty : _Category_Code; }
            set { _Category_Code = value; }
        }

        /// <summary>分类名称</summary>
        public string Category_Name
        {
            get { return _Category_Name == null ? string.Empty : _Category_Name; }
            set { _Category_Name = value; }
        }

        /// <summary>是否系统定义分类 0-不是 1-是</summary>
        public string Is_SysDefine
        {
            // The flag is a string, not a bool, and an unset value reads as "" rather than "0", so
            // a check for "1" treats unset as not system-defined while a check for "0" does not.
            get { return _Is_SysDefine == null ? string.Empty : _Is_SysDefine; }
            set { _Is_SysDefine = value; }
        }

        /// <summary>门店代码</summary>
        public string Shop_Code
        {
            get { return _Shop_Code == null ? string.Empty : _Shop_Code; }
            set { _Shop_Code = value; }
        }

        /// <summary>状态 1-开启 0-关闭</summary>
        public string Status
        {
            get { return _Status == null ? string.Empty : _Status; }
            set { _Status = value; }
        }

        #endregion

        #region Public Funcs

        /// <summary>通讯录联系人分类信息克隆对象</summary>
        /// <returns>通讯录联系人分类信息克隆对象</returns>
        public SMSTelBookContactCategoryInfo Clone()
        {
            // All members are strings, so the copy is fully independent. Because Clone reads the
            // properties, a null in this instance arrives in the copy as an empty string.
            return new SMSTelBookContactCategoryInfo()
            {
                Category_Code = Category_Code,
                Category_Name = Category_Name,
                Is_SysDefine = Is_SysDefine,
                Shop_Code = Shop_Code,
                Status = Status,
            };
        }

        #endregion
    }
}
