/*
 * Serializable record of one reminder sent about a product service. It stores who sent it and from
 * which shop, the batch it belongs to, the member and contact number, the service's item, charge,
 * end date and identifier at that moment, the message, the channel, the customer's stated
 * intention and a remark. It links to a batch record through SMSNotify_LogID and to the service
 * through ProductService_ID, both plain ints. Clone copies every value through the getters,
 * turning null strings into empty ones.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.MemberService
{
    [Serializable]
    public class ProductServiceNotifyLogInfo
    {
        /// <summary>
        /// Record key. It is zero until assigned, and Clone keeps it.
        /// </summary>
        private int _RID;
        /// <summary>
        /// 操作的门店
        /// </summary>
        private string _Shop_Code;
        /// <summary>
        /// Name counterpart of _Shop_Code, read back as empty when null.
        /// </summary>
        private string _Shop_Name;
        /// <summary>
        /// 对应的提醒总表ID
        /// </summary>
        private int _SMSNotify_LogID;
        /// <summary>
        /// 对应的产品服务
        /// </summary>
        private int _ProductService_ID;
        /// <summary>
        /// 卡号
        /// </summary>
        private string _CardNo;
        /// <summary>
        /// 会员ID
        /// </summary>
        private string _MemberID;
        /// <summary>
        /// 会员姓名
        /// </summary>
        private string _Name;
        /// <summary>
        /// 手机号
        /// </summary>
        private string _MobileNo;
        /// <summary>
        /// 服务代码
        /// </summary>
        private string _Item_Code;
        /// <summary>
        /// 服务名称
        /// </summary>
        private string _Item_Name;
        /// <summary>
        /// 服务金额
        /// </summary>
        private decimal _Item_Charges;
        /// <summary>
        /// 提醒时对应产品的到期时间
        /// </summary>
        private DateTime _Service_EndDate;
        /// <summary>
        /// 提醒时对应产品的唯一标识
        /// </summary>
        private string _Item_UID;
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
        /// <summary>
        /// 提醒方式
        /// </summary>
        private string _Notify_Way;
        /// <summary>
        /// 客户的续费意向
        /// </summary>
        private string _Customer_Intention;
        /// <summary>
        /// 备注
        /// </summary>
        private string _Remark;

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

        /// <summary>
        /// Int link to the batch record. It is zero when unset, and nothing here checks that such a
        /// batch exists.
        /// </summary>
        public int SMSNotify_LogID
        {
            get { return _SMSNotify_LogID; }
            set { _SMSNotify_LogID = value; }
        }

        /// <summary>
        /// Int link to the service this reminder concerns. This type does not check it against any
        /// ProductServiceInfo.
        /// </summary>
        public int ProductService_ID
        {
            get { return _ProductService_ID; }
            set { _ProductService_ID = value; }
        }

        public string CardNo
        {
            get { return _CardNo == null ? string.Empty : _CardNo; }
            set { _CardNo = value; }
        }

        public string MemberID
        {
            get { return _MemberID == null ? string.Empty : _MemberID; }
            set { _MemberID = value; }
        }

        public string Name
        {
            get { return _Name == null ? string.Empty : _Name; }
            set { _Name = value; }
        }

        public string MobileNo
        {
            get { return _MobileNo == null ? string.Empty : _MobileNo; }
            set { _MobileNo = value; }
        }

        public string Item_Code
        {
            get { return _Item_Code == null ? string.Empty : _Item_Code; }
            set { _Item_Code = value; }
        }

        public string Item_Name
        {
            get { return _Item_Name == null ? string.Empty : _Item_Name; }
            set { _Item_Name = value; }
        }

        /// <summary>
        /// Item_Charges, Service_EndDate and Item_UID are stored on the log itself, so later
        /// changes made to a ProductServiceInfo object do not alter them in this one.
        /// </summary>
        public decimal Item_Charges
        {
            get { return _Item_Charges; }
            set { _Item_Charges = value; }
        }

        public DateTime Service_EndDate
        {
            get { return _Service_EndDate; }
            set { _Service_EndDate = value; }
        }

        public string Item_UID
        {
            get { return _Item_UID == null ? string.Empty : _Item_UID; }
            set { _Item_UID = value; }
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

        /// <summary>
        /// Holds DateTime.MinValue until assigned, and it is set independently of the service's
        /// Last_Notify_Date.
        /// </summary>
        public DateTime Notify_Date
        {
            get { return _Notify_Date; }
            set { _Notify_Date = value; }
        }

        /// <summary>
        /// Free text. No allowed channel values are checked here.
        /// </summary>
        public string Notify_Way
        {
            get { return _Notify_Way == null ? string.Empty : _Notify_Way; }
            set { _Notify_Way = value; }
        }

        /// <summary>
        /// Stored separately from the service's Renew_Intention, and updating one does not update
        /// the other in this code.
        /// </summary>
        public string Customer_Intention
        {
            get { return _Customer_Intention == null ? string.Empty : _Customer_Intention; }
            set { _Customer_Intention = value; }
        }

        public string Remark
        {
            get { return _Remark == null ? string.Empty : _Remark; }
            set { _Remark = value; }
        }

        /// <summary>
        /// The clone keeps the source's RID and both link ids, so it points at the same batch and
        /// service. A null Notify_Content in the source becomes "" in the copy.
        /// </summary>
        public ProductServiceNotifyLogInfo Clone() {
            ProductServiceNotifyLogInfo clone = new ProductServiceNotifyLogInfo();
            clone.RID = this.RID;
            clone.Shop_Code = this.Shop_Code;
            clone.Shop_Name = this.Shop_Name;
            clone.SMSNotify_LogID = this.SMSNotify_LogID;
            clone.ProductService_ID = this.ProductService_ID;
            clone.CardNo = this.CardNo;
            clone.MemberID = this.MemberID;
            clone.Name = this.Name;
            clone.MobileNo = this.MobileNo;
            clone.Item_Code = this.Item_Code;
            clone.Item_Name = this.Item_Name;
            clone.Item_Charges = this.Item_Charges;
            clone.Service_EndDate = this.Service_EndDate;
            clone.Item_UID = this.Item_UID;
            clone.Notify_Content = this.Notify_Content;
            clone.Operator_Code = this.Operator_Code;
            clone.Operator_Name = this.Operator_Name;
            clone.Notify_Date = this.Notify_Date;
            clone.Notify_Way = this.Notify_Way;
            clone.Customer_Intention = this.Customer_Intention;
            clone.Remark = this.Remark;

            return clone;
        }
    }
}
