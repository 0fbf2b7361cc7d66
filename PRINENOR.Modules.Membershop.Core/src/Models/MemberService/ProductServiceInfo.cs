/*
 * Serializable record of a product service sold to a member: the charge that created it, the
 * buyer, the item, the salesman, the service period, a device identifier, the shop, the status,
 * and renewal and reminder tracking. It also owns two child lists, renewal logs and operation
 * logs, and each getter creates its list lazily so that reading it never yields null. Clone copies
 * every scalar through the getters and then deep-copies both lists by cloning each entry, so the
 * copy and the source share no list or log instance.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.Modules.Membershop.Core.Models.MemberService
{
    [Serializable]
    public class ProductServiceInfo
    {
        /// <summary>
        /// Record key. Operation and renewal logs refer back to a service through an int
        /// ProductService_ID, but this type neither sets nor checks that link on its children.
        /// </summary>
        private int _RID;
        /// <summary>
        /// 对应的收费记录ID
        /// </summary>
        private int _Consume_ID;
        /// <summary>
        /// 对应的收费记录的单据号
        /// </summary>
        private string _Consume_BizNo;
        /// <summary>
        /// 卡号
        /// </summary>
        private string _CardNo;
        /// <summary>
        /// 会员
        /// </summary>
        private string _MemberID;
        /// <summary>
        /// 会员姓名
        /// </summary>
        private string _Name;
        /// <summary>
        /// 性别
        /// </summary>
        private string _Sex;
        /// <summary>
        /// 手机号
        /// </summary>
        private string _MobileNo;
        /// <summary>
        /// 服务类型
        /// </summary>
        private string _Item_Type;
        /// <summary>
        /// 服务类别
        /// </summary>
        private string _Item_Category;
        /// <summary>
        /// 服务代码
        /// </summary>
        private string _Item_Code;
        /// <summary>
        /// 服务名称
        /// </summary>
        private string _Item_Name;
        /// <summary>
        /// 收费金额
        /// </summary>
        private decimal _Charges;
        /// <summary>
        /// 销售人员代码
        /// </summary>
        private string _Salesman_Code;
        /// <summary>
        /// 销售人员名称
        /// </summary>
        private string _Salesman_Name;
        /// <summary>
        /// 服务开始时间
        /// </summary>
        private DateTime _Service_BeginDate;
        /// <summary>
        /// 服务到期时间
        /// </summary>
        private DateTime _Service_EndDate;
        /// <summary>
        /// 服务唯一标识，如IMEI,MAC
        /// </summary>
        private string _UID;
        /// <summary>
        /// 服务描述
        /// </summary>
        private string _Service_Desc;
        /// <summary>
        /// 备注
        /// </summary>
        private string _Remark;
        /// <summary>
        /// 创建日期
        /// </summary>
        private DateTime _Register_Date;
        /// <summary>
        /// 操作员代码
        /// </summary>
        private string _Operator_Code;
        /// <summary>
        /// 操作员名称
        /// </summary>
        private string _Operator_Name;
        /// <summary>
        /// 门店代码
        /// </summary>
        private string _Shop_Code;
        /// <summary>
        /// 门店名称
        /// </summary>
        private string _Shop_Name;
        /// <summary>
        /// 服务状态
        /// </summary>
        private string _Status;
        /// <summary>
        /// 续费次数
        /// </summary>
        private int _Renew_Times;
        /// <summary>
        /// 续费意向
        /// </summary>
        private string _Renew_Intention;
        /// <summary>
        /// 上次提醒次数
        /// </summary>
        private int _Last_Notify_Times;
        /// <summary>
        /// 最近一次提醒日期
        /// </summary>
        private DateTime _Last_Notify_Date;
        /// <summary>
        /// 最近一次提醒由谁操作
        /// </summary>
        private string _Last_Notify_OperatorCode;
        /// <summary>
        /// Name counterpart of _Last_Notify_OperatorCode. Like the other strings, it reads back as
        /// empty when null.
        /// </summary>
        private string _Last_Notify_OperatorName;
        /// <summary>
        /// Backing list for RenewLogs. It stays null until the getter first runs or a list is
        /// assigned.
        /// </summary>
        private List<ProductServiceRenewLogInfo> _RenewLogs;
        /// <summary>
        /// Lazily created by the OprLogs getter, like _RenewLogs (Add clears and fills it).
        /// </summary>
        private List<ProductServiceOprLogInfo> _OprLogs;

        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }

        public int Consume_ID
        {
            get { return _Consume_ID; }
            set { _Consume_ID = value; }
        }

        public string Consume_BizNo
        {
            get { return _Consume_BizNo == null ? string.Empty : _Consume_BizNo; }
            set { _Consume_BizNo = value; }
        }

        public string CardNo
        {
            get { return _CardNo == null ? string.Empty : _CardNo; }
            set { _CardNo = value; }
        }
         
        /// <summary>
        /// MemberID, Name, Sex and MobileNo are held on the service itself, and nothing in this
        /// type refreshes them from any member record.
        /// </summary>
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

        public string Sex
        {
            get { return _Sex == null ? string.Empty : _Sex; }
            set { _Sex = value; }
        }

        public string MobileNo
        {
            get { return _MobileNo == null ? string.Empty : _MobileNo; }
            set { _MobileNo = value; }
        }

        public string Item_Type
        {
            get { return _Item_Type == null ? string.Empty : _Item_Type; }
            set { _Item_Type = value; }
        }
                
        public string Item_Category
        {
            get { return _Item_Category == null ? string.Empty : _Item_Category; }
            set { _Item_Category = value; }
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

        public decimal Charges
        {
            get { return _Charges; }
            set { _Charges = value; }
        }

        public string Salesman_Code
        {
            get { return _Salesman_Code == null ? string.Empty : _Salesman_Code; }
            set { _Salesman_Code = value; }
        }

        public string Salesman_Name
        {
            get { return _Salesman_Name == null ? string.Empty : _Salesman_Name; }
            set { _Salesman_Name = value; }
        }

        /// <summary>
        /// Service_BeginDate and Service_EndDate are independent fields, and nothing here requires
        /// the end to fall after the begin. Each is DateTime.MinValue until set.
        /// </summary>
        public DateTime Service_BeginDate
        {
            get { return _Service_BeginDate; }
            set { _Service_BeginDate = value; }
        }

        public DateTime Service_EndDate
        {
            get { return _Service_EndDate; }
            set { _Service_EndDate = value; }
        }

        /// <summary>
        /// This type does not check it for uniqueness, and a null value reads back as an empty
        /// string.
        /// </summary>
        public string UID
        {
            get { return _UID == null ? string.Empty : _UID; }
            set { _UID = value; }
        }

        public string Service_Desc
        {
            get { return _Service_Desc == null ? string.Empty : _Service_Desc; }
            set { _Service_Desc = value; }
        }

        public string Remark
        {
            get { return _Remark == null ? string.Empty : _Remark; }
            set { _Remark = value; }
        }

        public DateTime Register_Date
        {
            get { return _Register_Date; }
            set { _Register_Date = value; }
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
        /// Free-form string. This type enforces no set of allowed values.
        /// </summary>
        public string Status
        {
            get { return _Status == null ? string.Empty : _Status; }
            set { _Status = value; }
        }

        /// <summary>
        /// Kept separately from RenewLogs. This type never recounts it from the list, so a service
        /// with three renew logs still reports whatever Renew_Times was last assigned.
        /// </summary>
        public int Renew_Times
        {
            get { return _Renew_Times; }
            set { _Renew_Times = value; }
        }

        public string Renew_Intention
        {
            get { return _Renew_Intention == null ? string.Empty : _Renew_Intention; }
            set { _Renew_Intention = value; }
        }

        /// <summary>
        /// Like Renew_Times, this counter is only stored. Nothing here increments it when
        /// Last_Notify_Date changes.
        /// </summary>
        public int Last_Notify_Times
        {
            get { return _Last_Notify_Times; }
            set { _Last_Notify_Times = value; }
        }

        public DateTime Last_Notify_Date
        {
            get { return _Last_Notify_Date; }
            set { _Last_Notify_Date = value; }
        }

        public string Last_Notify_OperatorCode
        {
            get { return _Last_Notify_OperatorCode == null ? string.Empty : _Last_Notify_OperatorCode; }
            set { _Last_Notify_OperatorCode = value; }
        }

        public string Last_Notify_OperatorName
        {
            get { return _Last_Notify_OperatorName == null ? string.Empty : _Last_Notify_OperatorName; }
            set { _Last_Notify_OperatorName = value; }
        }

        /// <summary>
        /// Creates an empty list on first read and returns that same instance afterwards, so
        /// callers add entries straight into this object. Assigning null is allowed, and the next
        /// read replaces it with a fresh empty list.
        /// </summary>
        public List<ProductServiceRenewLogInfo> RenewLogs
        {
            get {
                if (_RenewLogs == null) {
                    _RenewLogs = new List<ProductServiceRenewLogInfo>();
                }
                return _RenewLogs;
            }
            set { _RenewLogs = value; }
        }


        /// <summary>
        /// Scalar values go through the getters, so a source whose _Remark is null gives a clone
        /// whose Remark is stored as "". Reading this.RenewLogs and this.OprLogs triggers their
        /// lazy creation, so cloning a source with null lists leaves the source holding empty
        /// lists. Each log entry is copied with its own Clone, so every entry must be non-null. For
        /// example, a source with two renew logs and one operation log yields a clone with two and
        /// one new instances.
        /// </summary>
        public ProductServiceInfo Clone() {
            ProductServiceInfo clone = new ProductServiceInfo();
            clone.RID = this.RID;
            clone.Consume_ID = this.Consume_ID;
            clone.Consume_BizNo = this.Consume_BizNo;
            clone.CardNo = this.CardNo;
            clone.MemberID = this.MemberID;
            clone.Name = this.Name;
            clone.Sex = this.Sex;
            clone.MobileNo = this.MobileNo;
            clone.Item_Type = this.Item_Type;
            clone.Item_Category = this.Item_Category;
            clone.Item_Code = this.Item_Code;
            clone.Item_Name = this.Item_Name;
            clone.Charges = this.Charges;
            clone.Salesman_Code = this.Salesman_Code;
            clone.Salesman_Name = this.Salesman_Name;
            clone.Service_BeginDate = this.Service_BeginDate;
            clone.Service_EndDate = this.Service_EndDate;
            clone.UID = this.UID;
            clone.Service_Desc = this.Service_Desc;
            clone.Remark = this.Remark;
            clone.Register_Date = this.Register_Date;
            clone.Operator_Code = this.Operator_Code;
            clone.Operator_Name = this.Operator_Name;
            clone.Shop_Code = this.Shop_Code;
            clone.Shop_Name = this.Shop_Name;
            clone.Status = this.Status;
            clone.Renew_Times = this.Renew_Times;
            clone.Renew_Intention = this.Renew_Intention;
            clone.Last_Notify_Times = this.Last_Notify_Times;
            clone.Last_Notify_Date = this.Last_Notify_Date;
            clone.Last_Notify_OperatorCode = this.Last_Notify_OperatorCode;
            clone.Last_Notify_OperatorName = this.Last_Notify_OperatorName;
            // A new list is built instead of reusing the source's list. Otherwise, adding to one
            // object's logs would also change the other's.
            List<ProductServiceRenewLogInfo> renewLogs = new List<ProductServiceRenewLogInfo>();
            foreach (ProductServiceRenewLogInfo item in this.RenewLogs) {
                renewLogs.Add(item.Clone());
            }
            // The setter stores the new list as it is. The clone's getter is never read before
            // this point, so no throwaway empty list is created.
            clone.RenewLogs = renewLogs;
            
            // Same deep copy for the operation logs. The two list copies do not depend on each
            // other, so their order makes no difference.
            List<ProductServiceOprLogInfo> oprLogs = new List<ProductServiceOprLogInfo>();
            foreach (ProductServiceOprLogInfo item in this.OprLogs) {
                oprLogs.Add(item.Clone());
            }
            clone.OprLogs = oprLogs;
            
            return clone;
        }

        /// <summary>
        /// Behaves like RenewLogs: the list is created empty on first read, shared by reference
        /// afterwards, and recreated if set to null.
        /// </summary>
        public List<ProductServiceOprLogInfo> OprLogs {
            get { if (_OprLogs == null) _OprLogs = new List<ProductServiceOprLogInfo>(); return _OprLogs; }
            set { _OprLogs = value; }
        }
    }
}
