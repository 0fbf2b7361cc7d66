/*
 * Serializable header for one batch of SMS reminders. It stores the sending shop, the SMS
 * interface used, how many customers were notified, the service-expiry date range that picked
 * them, the shared message text, and the operator and date. Clone copies its twelve values through
 * the getters.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.MemberService
{
    [Serializable]
    public class ProductServiceSMSNotifyMasterInfo
    {
        /// <summary>
        /// Record key. It is zero until assigned, and Clone keeps it.
        /// </summary>
        private int _RID;
        /// <summary>
        /// 发送短信的门店代码
        /// </summary>
        private string _Shop_Code;
        /// <summary>
        /// Name counterpart of _Shop_Code, read back as empty when null.
        /// </summary>
        private string _Shop_Name;
        /// <summary>
        /// 短信接口代码
        /// </summary>
        private string _SMS_Interface_ID;
        /// <summary>
        /// Name counterpart of _SMS_Interface_ID, read back as empty when null.
        /// </summary>
        private string _SMS_Interface_Name;
        /// <summary>
        /// 本次通知了多少客户
        /// </summary>
        private int _Notify_Count;
        /// <summary>
        /// 哪段时间内服务开始过期的客户
        /// </summary>
        private DateTime _ServiceExpire_BeginDate;
        /// <summary>
        /// 哪段时间内服务开始过期的客户
        /// </summary>
        private DateTime _ServiceExpire_EndDate;
        /// <summary>
        /// 提醒内容
        /// </summary>
        private string _Notify_Content;
        /// <summary>
        /// 操作员代码
        /// </summary>
        private string _Operator_Code;
        /// <summary>
        /// Name counterpart of _Operator_Code, read back as empty when null.
        /// </summary>
        private string _Operator_Name;
        /// <summary>
        /// 提醒日期
        /// </summary>
        private DateTime _Notify_Date;

        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }

        public string Shop_Code
        {
            get { return _Shop_Code == null ? string.Empty : _Shop_Code; }
            set { _Shop_Code = value; }
        }

        public string Shop_Name
        {
            get { return _Shop_Name == null ? string.Empty : _Shop_Name; }
            set { _Shop_Name = value; }
        }

        public string SMS_Interface_ID
        {
            get { return _SMS_Interface_ID == null ? string.Empty : _SMS_Interface_ID; }
            set { _SMS_Interface_ID = value; }
        }

        public string SMS_Interface_Name
        {
            get { return _SMS_Interface_Name == null ? string.Empty : _SMS_Interface_Name; }
            set { _SMS_Interface_Name = value; }
        }

        /// <summary>
        /// Stored count only. This type counts nothing itself, so the value matches the reminders
        /// actually sent only if the caller sets it.
        /// </summary>
        public int Notify_Count
        {
            get { return _Notify_Count; }
            set { _Notify_Count = value; }
        }

        /// <summary>
        /// The begin and end of the expiry range are separate values, and nothing here requires the
        /// begin to come first. Both are DateTime.MinValue until set.
        /// </summary>
        public DateTime ServiceExpire_BeginDate
        {
            get { return _ServiceExpire_BeginDate; }
            set { _ServiceExpire_BeginDate = value; }
        }

        public DateTime ServiceExpire_EndDate
        {
            get { return _ServiceExpire_EndDate; }
            set { _ServiceExpire_EndDate = value; }
        }

        public string Notify_Content
        {
            get { return _Notify_Content == null ? string.Empty : _Notify_Content; }
            set { _Notify_Content = value; }
        }

        public string Operator_Code
        {
            get { return _Operator_Code == null ? string.Empty : _Operator_Code; }
            set { _Operator_Code = value; }
        }

        public string Operator_Name
        {
            get { return _Operator_Name == null ? string.Empty : _Operator_Name; }
            set { _Operator_Name = value; }
        }

        public DateTime Notify_Date
        {
            get { return _Notify_Date; }
            set { _Notify_Date = value; }
        }

        /// <summary>
        /// A null SMS_Interface_ID in the source comes out as "" in the copy, because each string
        /// is read through its getter.
        /// </summary>
        public ProductServiceSMSNotifyMasterInfo Clone() {
            ProductServiceSMSNotifyMasterInfo clone = new ProductServiceSMSNotifyMasterInfo();
            clone.RID = this.RID;
            clone.Shop_Code = this.Shop_Code;
            clone.Shop_Name = this.Shop_Name;
            clone.SMS_Interface_ID = this.SMS_Interface_ID;
            clone.SMS_Interface_Name = this.SMS_Interface_Name;
            clone.Notify_Count = this.Notify_Count;
            clone.ServiceExpire_BeginDate = this.ServiceExpire_BeginDate;
            clone.ServiceExpire_EndDate = this.ServiceExpire_EndDate;
            clone.Notify_Content = this.Notify_Content;
            clone.Operator_Code = this.Operator_Code;
            clone.Operator_Name = this.Operator_Name;
            clone.Notify_Date = this.Notify_Date;
            return clone;
        }
    }
}
