/*
 * Holds one address-book contact as a serializable record with get/set properties and a Clone
 * method. Category_Code and Shop_Code carry codes as plain strings. RID is an int that reads 0
 * until assigned, and every string property returns string.Empty instead of null. No setter
 * validates its input, so the mobile number and codes are stored exactly as given.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.SMS
{
    /// <summary>通讯录联系人信息类[表名：SMS_TelBook_Contact]</summary>
    [Serializable]
    public class SMSTelBookContactInfo
    {
        #region Private Variables

        private int _RID;
        private string _Contact_Name;
        private string _MobileNo;
        private string _Input_Code;
        private string _Remark;
        /// <summary>
        /// The category is held only as a code string, not as a category object, so any lookup of
        /// the matching category is done outside this class.
        /// </summary>
        private string _Category_Code;
        private string _Shop_Code;

        #endregion

        #region Public Variables

        /// <summary>记录ID</summary>
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }

        /// <summary>联系人姓名</summary>
        public string Contact_Name
        {
            get { return _Contact_Name == null ? string.Empty : _Contact_Name; }
            set { _Contact_Name = value; }
        }

        /// <summary>手机号</summary>
        public string MobileNo
        {
            get { return _MobileNo == null ? string.Empty : _MobileNo; }
            set { _MobileNo = value; }
        }

        /// <summary>输入码</summary>
        public string Input_Code
        {
            get { return _Input_Code == null ? string.Empty : _Input_Code; }
            set { _Input_Code = value; }
        }

        /// <summary>备注</summary>
        public string Remark
        {
            get { return _Remark == null ? string.Empty : _Remark; }
            set { _Remark = value; }
        }

        /// <summary>分类代码</summary>
        public string Category_Code
        {
            get { return _Category_Code == null ? string.Empty : _Category_Code; }
            set { _Category_Code = value; }
        }

        /// <summary>门店代码</summary>
        public string Shop_Code
        {
            get { return _Shop_Code == null ? string.Empty : _Shop_Code; }
            set { _Shop_Code = value; }
        }

        #endregion

        #region Public Funcs

        /// <summary>通讯录联系人信息克隆对象</summary>
        /// <returns>通讯录联系人信息克隆对象</returns>
        public SMSTelBookContactInfo Clone()
        {
            // The copy keeps the same RID as the source. Any null string field becomes "" in it,
            // because Clone reads through the getters.
            return new SMSTelBookContactInfo()
            {
                RID = RID,
                Contact_Name = Contact_Name,
                MobileNo = MobileNo,
                Input_Code = Input_Code,
                Remark = Remark,
                Category_Code = Category_Code,
                Shop_Code = Shop_Code
            };
        }

        #endregion

    }
}
