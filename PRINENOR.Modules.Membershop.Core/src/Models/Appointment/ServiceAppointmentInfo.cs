/*
 * Holds one service appointment as a mutable, serializable set of values: member, shop, service
 * item, times, payment, the staff who booked and confirmed it, and the cancellation details. Each
 * string property reads as string.Empty while its backing field is null, so callers can compare or
 * join strings without null checks. The int, decimal and DateTime properties read as 0 or
 * DateTime.MinValue until they are set. Clone builds a separate instance by copying every property
 * through its getter.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.Appointment
{
    /// <summary>
    /// 美容预约
    /// </summary>
    [Serializable]
    public class ServiceAppointmentInfo
    {
        #region Private Members

        /// <summary>
        /// RID reads 0 on a new instance until a stored ID is assigned. Because of [Serializable],
        /// runtime serialization stores private fields like this one, so a null string field is
        /// stored as null even though its property reads empty.
        /// </summary>
        private int _RID;
        /// <summary>
        /// 流水ID
        /// </summary>
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }

        private string _Shop_Code;
        /// <summary>
        /// 客户接收门店编码(服务门店)
        /// </summary>
        public string Shop_Code
        {
            get
            {
                // This null check, repeated in each string getter, lets a field that was never
                // set, or that was explicitly set to null, read back as empty text instead of
                // null.
                if (_Shop_Code == null)
                    return string.Empty;
                return _Shop_Code;
            }
            set { _Shop_Code = value; }
        }

        private string _Shop_Name;
        /// <summary>
        /// 客户接收门店名称
        /// </summary>
        public string Shop_Name
        {
            get
            {
                if (_Shop_Name == null)
                    return string.Empty;
                return _Shop_Name;
            }
            set { _Shop_Name = value; }
        }
        private string _CardNo;
        /// <summary>
        /// 会员卡号(会员)
        /// </summary>
        public string CardNo
        {
            get
            {
                // CardNo, MemberID and Member_Name are stored separately. Setting one does not
                // fill in or check the others, so callers that change the member must set all
                // three.
                if (_CardNo == null)
                    return string.Empty;
                return _CardNo;
            }
            set { _CardNo = value; }
        }

        private string _MemberID;
        /// <summary>
        /// 会员ID(会员)
        /// </summary>
        public string MemberID
        {
            get
            {
                if (_MemberID == null)
                    return string.Empty;
                return _MemberID;
            }
            set { _MemberID = value; }
        }

        private string _Member_Name;
        /// <summary>
        /// 会员姓名
        /// </summary>
        public string Member_Name
        {
            get
            {
                if (_Member_Name == null)
                    return string.Empty;
                return _Member_Name;
            }
            set { _Member_Name = value; }
        }

        private string _Sex;
        /// <summary>
        /// 性别
        /// </summary>
        public string Sex
        {
            get
            {
                // Sex is free text. No check limits which codes it may hold, and an unset value
                // reads as empty.
                if (_Sex == null)
                    return string.Empty;
                return _Sex;
            }
            set { _Sex = value; }
        }

        private string _MobileNo;
        /// <summary>
        /// 手机号
        /// </summary>
        public string MobileNo
        {
            get
            {
                // MobileNo is stored exactly as given, with no format or length check.
                if (_MobileNo == null)
                    return string.Empty;
                return _MobileNo;
            }
            set { _MobileNo = value; }
        }

        private string _Item_Type;
        /// <summary>
        /// 服务类型
        /// </summary>
        public string Item_Type
        {
            get
            {
                // The type, category, code and name of the service item are four independent
                // strings. Changing Item_Code leaves Item_Name as it was, so they have to be
                // updated together.
                if (_Item_Type == null)
                    return string.Empty;
                return _Item_Type;
            }
            set { _Item_Type = value; }
        }

        private string _Item_Category;
        /// <summary>
        /// 服务项目种类
        /// </summary>
        public string Item_Category
        {
            get
            {
                if (_Item_Category == null)
                    return string.Empty;
                return _Item_Category;
            }
            set { _Item_Category = value; }
        }

        private string _Item_Code;
        /// <summary>
        /// 服务项目编码
        /// </summary>
        public string Item_Code
        {
            get
            {
                if (_Item_Code == null)
                    return string.Empty;
                return _Item_Code;
            }
            set { _Item_Code = value; }
        }

        private string _Item_Name;
        /// <summary>
        /// 服务项目名称
        /// </summary>
        public string Item_Name
        {
            get
            {
                if (_Item_Name == null)
                    return string.Empty;
                return _Item_Name;
            }
            set { _Item_Name = value; }
        }

        /// <summary>
        /// DateTime is not nullable, so an appointment whose time was never set reads as
        /// DateTime.MinValue rather than null. Callers must compare against that value to spot a
        /// missing time.
        /// </summary>
        private DateTime _Appointment_Date;
        /// <summary>
        /// 预约时间
        /// </summary>
        public DateTime Appointment_Date
        {
            get { return _Appointment_Date; }
            set { _Appointment_Date = value; }
        }

        private string _PayType_Code;
        /// <summary>
        /// 预约的支付方式
        /// </summary>
        public string PayType_Code
        {
            get
            {
                // PayType_Code and PayType_Name are independent in the same way as the item
                // fields. No lookup ties the name to the code.
                if (_PayType_Code == null)
                    return string.Empty;
                return _PayType_Code;
            }
            set { _PayType_Code = value; }
        }

        private string _PayType_Name;
        /// <summary>
        /// 预约的支付方式
        /// </summary>
        public string PayType_Name
        {
            get
            {
                if (_PayType_Name == null)
                    return string.Empty;
                return _PayType_Name;
            }
            set { _PayType_Name = value; }
        }

        /// <summary>
        /// PayAmount is a decimal, so amounts such as 0.1 are held exactly. It reads 0 until set,
        /// and no sign or range check is applied.
        /// </summary>
        private decimal _PayAmount;
        /// <summary>
        /// 支付金额
        /// </summary>
        public decimal PayAmount
        {
            get { return _PayAmount; }
            set { _PayAmount = value; }
        }

        private DateTime _Order_Date;
        /// <summary>
        /// 预约登记时间(预约登记)
        /// </summary>
        public DateTime Order_Date
        {
            // Like Appointment_Date, Order_Date reads DateTime.MinValue when unset. Nothing here
            // requires it to come before or after the appointment time.
            get { return _Order_Date; }
            set { _Order_Date = value; }
        }

        private string _OrderMan_Code;
        /// <summary>
        /// 预约登记人编码(预约登记)
        /// </summary>
        public string OrderMan_Code
        {
            get
            {
                if (_OrderMan_Code == null)
                    return string.Empty;
                return _OrderMan_Code;
            }
            set { _OrderMan_Code = value; }
        }

        private string _OrderMan_Name;
        /// <summary>
        /// 预约登记人姓名(预约登记)
        /// </summary>
        public string OrderMan_Name
        {
            get
            {
                if (_OrderMan_Name == null)
                    return string.Empty;
                return _OrderMan_Name;
            }
            set { _OrderMan_Name = value; }
        }

        private string _OrderMan_Type;
        /// <summary>
        /// 预约登记人类型(预约登记)
        /// </summary>
        public string OrderMan_Type
        {
            // OrderMan_Type is an unconstrained string, as Cx_Operator_Type is. Any text is
            // accepted.
            get
            {
                if (_OrderMan_Type == null)
                    return string.Empty;
                return _OrderMan_Type;
            }
            set { _OrderMan_Type = value; }
        }

        private string _Customer_Remark;
        /// <summary>
        /// 客户备注
        /// </summary>
        public string Customer_Remark
        {
            get
            {
                if (_Customer_Remark == null)
                    return string.Empty;
                return _Customer_Remark;
            }
            set { _Customer_Remark = value; }
        }

        private string _Confirm_Operator_Code;
        /// <summary>
        /// 到店确认人编码(预约确认)
        /// </summary>
        public string Confirm_Operator_Code
        {
            get
            {
                if (_Confirm_Operator_Code == null)
                    return string.Empty;
                return _Confirm_Operator_Code;
            }
            set { _Confirm_Operator_Code = value; }
        }

        private string _Confirm_Operator_Name;
        /// <summary>
        /// 到店确认人名称(预约确认)
        /// </summary>
        public string Confirm_Operator_Name
        {
            get
            {
                if (_Confirm_Operator_Name == null)
                    return string.Empty;
                return _Confirm_Operator_Name;
            }
            set { _Confirm_Operator_Name = value; }
        }

        private string _Is_PromiseKeeped;
        /// <summary>
        /// 是否履约
        /// </summary>
        public string Is_PromiseKeeped
        {
            get
            {
                // Is_PromiseKeeped is text rather than bool. An unset value reads as empty, which
                // differs from any stored flag text, so a comparison against one flag value treats
                // unset as a mismatch.
                if (_Is_PromiseKeeped == null)
                    return string.Empty;
                return _Is_PromiseKeeped;
            }
            set { _Is_PromiseKeeped = value; }
        }

        private string _Status;
        /// <summary>
        /// 状态(1预约登记,2预约确认,3已消费,0撤销此预约)
        /// </summary>
        public string Status
        {
            get
            {
                // Status holds its code as text, so compare it with strings such as "1" or "0",
                // not ints. An unset status reads as empty and matches none of the codes.
                if (_Status == null)
                    return string.Empty;
                return _Status;
            }
            set { _Status = value; }
        }

        private DateTime _Cx_Date;
        /// <summary>
        /// 撤销时间
        /// </summary>
        public DateTime Cx_Date
        {
            // Cx_Date is not nullable. A record that was never cancelled still carries a date,
            // DateTime.MinValue by default, unless something assigns one.
            get { return _Cx_Date; }
            set { _Cx_Date = value; }
        }

        private string _Cx_Operator_Code;
        /// <summary>
        /// 撤销操作员编码
        /// </summary>
        public string Cx_Operator_Code
        {
            get
            {
                // The cancellation operator code, name and type are set independently. Each reads
                // as empty until assigned.
                if (_Cx_Operator_Code == null)
                    return string.Empty;
                return _Cx_Operator_Code;
            }
            set { _Cx_Operator_Code = value; }
        }

        private string _Cx_Operator_Name;
        /// <summary>
        /// 撤销操作员名称
        /// </summary>
        public string Cx_Operator_Name
        {
            get
            {
                if (_Cx_Operator_Name == null)
                    return string.Empty;
                return _Cx_Operator_Name;
            }
            set { _Cx_Operator_Name = value; }
        }

        private string _Cx_Operator_Type;
        /// <summary>
        /// 撤销操作员类型
        /// </summary>
        public string Cx_Operator_Type
        {
            get
            {
                if (_Cx_Operator_Type == null)
                    return string.Empty;
                return _Cx_Operator_Type;
            }
            set { _Cx_Operator_Type = value; }
        }

        private string _Cx_Reason;
        /// <summary>
        /// 撤销原因
        /// </summary>
        public string Cx_Reason
        {
            get
            {
                // Cx_Reason reads as empty until set, in the same way as the other cancellation
                // fields.
                if (_Cx_Reason == null)
                    return string.Empty;
                return _Cx_Reason;
            }
            set { _Cx_Reason = value; }
        }

        #endregion Private Members

        #region Cloneable support
        /// <summary>
        /// Clone reads each value through its getter, so a null string field becomes string.Empty
        /// in the copy. Strings are immutable and the other members are value types, so the copy
        /// shares no mutable state with the original.
        /// </summary>
        public ServiceAppointmentInfo Clone()
        {
            ServiceAppointmentInfo newInfo = new ServiceAppointmentInfo();
            newInfo.RID = this.RID;
            newInfo.Shop_Code = this.Shop_Code;
            newInfo.Shop_Name = this.Shop_Name;
            newInfo.CardNo = this.CardNo;
            newInfo.MemberID = this.MemberID;
            newInfo.Member_Name = this.Member_Name;
            newInfo.Sex = this.Sex;
            newInfo.MobileNo = this.MobileNo;
            newInfo.Item_Type = this.Item_Type;
            newInfo.Item_Category = this.Item_Category;
            newInfo.Item_Code = this.Item_Code;
            newInfo.Item_Name = this.Item_Name;
            newInfo.Appointment_Date = this.Appointment_Date;
            newInfo.PayType_Code = this.PayType_Code;
            newInfo.PayType_Name = this.PayType_Name;
            newInfo.PayAmount = this.PayAmount;
            newInfo.Order_Date = this.Order_Date;
            newInfo.OrderMan_Code = this.OrderMan_Code;
            newInfo.OrderMan_Name = this.OrderMan_Name;
            newInfo.OrderMan_Type = this.OrderMan_Type;
            newInfo.Customer_Remark = this.Customer_Remark;
            newInfo.Confirm_Operator_Code = this.Confirm_Operator_Code;
            newInfo.Confirm_Operator_Name = this.Confirm_Operator_Name;
            newInfo.Is_PromiseKeeped = this.Is_PromiseKeeped;
            newInfo.Status = this.Status;
            newInfo.Cx_Date = this.Cx_Date;
            newInfo.Cx_Operator_Code = this.Cx_Operator_Code;
            newInfo.Cx_Operator_Name = this.Cx_Operator_Name;
            newInfo.Cx_Operator_Type = this.Cx_Operator_Type;
            newInfo.Cx_Reason = this.Cx_Reason;
            // The returned object is independent. Later setter calls on either instance leave the
            // other one untouched.
            return newInfo;
        }
        #endregion
    }
}
