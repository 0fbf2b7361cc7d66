/*
 * Holds one gift-exchange record as a serializable data object. Its scalar fields cover shop,
 * member, business numbers, points spent, bill state and operator, and Gifts holds the
 * GiftExchangeItemInfo lines. Every string property turns a null field into string.Empty on read,
 * so a getter never returns null, while the backing field keeps whatever was set. Clone builds a
 * new record, copies each property through its getter and fills a new list with a Clone of each
 * item. The copy and the original therefore share no item objects.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Sale
{
        /// <summary>
        /// 兑换礼品记录
        /// </summary>
        [Serializable]
        public class GiftExchangeInfo
        {
            /// <summary>
            /// Gifts is an auto-property and is still null when this body runs, so the check always
            /// passes and each new record starts with an empty list; only a later assignment of
            /// null can make it null again.
            /// </summary>
            public GiftExchangeInfo()
            {
                if (Gifts == null)
                {
                    Gifts = new System.Collections.Generic.List<GiftExchangeItemInfo>();
                }
            }

        #region RID
        /// <summary>
        /// A plain int with no null handling; it reads 0 until set, and Clone copies it as is.
        /// </summary>
        private int _RID;

        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }
        #endregion

        #region Shop_Code
        private string _Shop_Code;

        /// <summary>
        /// 门店代码
        /// </summary>
        public string Shop_Code
        {
            // The field may hold null but the getter reports it as empty, so through the property
            // a caller cannot tell a value never set from one set to ""; assigning null is allowed
            // and stored.
            get { if (_Shop_Code == null) { return string.Empty; } else { return _Shop_Code; } }
            set { _Shop_Code = value; }
        }
        #endregion

        #region Shop_Name
        private string _Shop_Name;

        /// <summary>
        /// 门店名称
        /// </summary>
        public string Shop_Name
        {
            get { if (_Shop_Name == null) { return string.Empty; } else { return _Shop_Name; } }
            set { _Shop_Name = value; }
        }
        #endregion

        #region CardNo
        private string _CardNo;

        /// <summary>
        /// 卡号
        /// </summary>
        public string CardNo
        {
            get { if (_CardNo == null) { return string.Empty; } else { return _CardNo; } }
            set { _CardNo = value; }
        }
        #endregion

        #region MemberID
        private string _MemberID;

        /// <summary>
        /// 会员ID
        /// </summary>
        public string MemberID
        {
            get { if (_MemberID == null) { return string.Empty; } else { return _MemberID; } }
            set { _MemberID = value; }
        }
        #endregion

        #region Name
        private string _Name;

        /// <summary>
        /// 会员名称
        /// </summary>
        public string Name
        {
            get { if (_Name == null) { return string.Empty; } else { return _Name; } }
            set { _Name = value; }
        }
        #endregion

        #region MobileNo
        private string _MobileNo;

        /// <summary>
        /// 手机号码
        /// </summary>
        public string MobileNo
        {
            get { if (_MobileNo == null) { return string.Empty; } else { return _MobileNo; } }
            set { _MobileNo = value; }
        }
        #endregion

        #region BizNo
        private string _BizNo;

        /// <summary>
        /// 业务编号
        /// </summary>
        public string BizNo
        {
            get { if (_BizNo == null) { return string.Empty; } else { return _BizNo; } }
            set { _BizNo = value; }
        }
        #endregion

        #region Cost_Points
        /// <summary>
        /// No range check: zero and negative point counts are stored exactly as given.
        /// </summary>
        private int _Cost_Points;

        /// <summary>
        /// 消费积分
        /// </summary>
        public int Cost_Points
        {
            get { return _Cost_Points; }
            set { _Cost_Points = value; }
        }
        #endregion

        #region Bill_Status
        /// <summary>
        /// Free text; no set of allowed status values is checked in this class.
        /// </summary>
        private string _Bill_Status;

        /// <summary>
        /// 单据状态
        /// </summary>
        public string Bill_Status
        {
            get { if (_Bill_Status == null) { return string.Empty; } else { return _Bill_Status; } }
            set { _Bill_Status = value; }
        }
        #endregion

        #region Bill_Type
        private string _Bill_Type;

        /// <summary>
        /// 单据类型
        /// </summary>
        public string Bill_Type
        {
            get { if (_Bill_Type == null) { return string.Empty; } else { return _Bill_Type; } }
            set { _Bill_Type = value; }
        }
        #endregion

        #region BCX_BizNo
        /// <summary>
        /// BCX_BizNo and CX_BizNo are independent strings; nothing here links them to BizNo or to
        /// each other, so any rule between them must be kept by the caller.
        /// </summary>
        private string _BCX_BizNo;

        /// <summary>
        /// 被撤销业务编号
        /// </summary>
        public string BCX_BizNo
        {
            get { if (_BCX_BizNo == null) { return string.Empty; } else { return _BCX_BizNo; } }
            set { _BCX_BizNo = value; }
        }
        #endregion

        #region CX_BizNo
        private string _CX_BizNo;

        /// <summary>
        /// 撤销业务编号
        /// </summary>
        public string CX_BizNo
        {
            get { if (_CX_BizNo == null) { return string.Empty; } else { return _CX_BizNo; } }
            set { _CX_BizNo = value; }
        }
        #endregion

        #region Stock_Bill_No
        private string _Stock_Bill_No;

        /// <summary>
        /// 出库单号
        /// </summary>
        public string Stock_Bill_No
        {
            get { if (_Stock_Bill_No == null) { return string.Empty; } else { return _Stock_Bill_No; } }
            set { _Stock_Bill_No = value; }
        }
        #endregion

        #region Operate_Date
        /// <summary>
        /// A value type: until set it holds default(DateTime), which is DateTime.MinValue, and
        /// Clone copies that value unchanged.
        /// </summary>
        private DateTime _Operate_Date;

        /// <summary>
        /// 操作日期
        /// </summary>
        public DateTime Operate_Date
        {
            get { return _Operate_Date; }
            set { _Operate_Date = value; }
        }
        #endregion

        #region Operator_Code
        private string _Operator_Code;

        /// <summary>
        /// 操作员代码
        /// </summary>
        public string Operator_Code
        {
            get { if (_Operator_Code == null) { return string.Empty; } else { return _Operator_Code; } }
            set { _Operator_Code = value; }
        }
        #endregion

        #region Operator_Name
        private string _Operator_Name;

        /// <summary>
        ///操作员名称
        /// </summary>
        public string Operator_Name
        {
            get { if (_Operator_Name == null) { return string.Empty; } else { return _Operator_Name; } }
            set { _Operator_Name = value; }
        }
        #endregion

        #region Remark
        private string _Remark;

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { if (_Remark == null) { return string.Empty; } else { return _Remark; } }
            set { _Remark = value; }
        }
        #endregion

        #region Settle_Account_Flag
        /// <summary>
        /// Stored as a string rather than a bool, so any text, empty included, is accepted without
        /// a check.
        /// </summary>
        private string _Settle_Account_Flag;

        /// <summary>
        /// 是否已经结算
        /// </summary>
        public string Settle_Account_Flag
        {
            get { if (_Settle_Account_Flag == null) { return string.Empty; } else { return _Settle_Account_Flag; } }
            set { _Settle_Account_Flag = value; }
        }
        #endregion

            /// <summary>
            /// 兑换礼品
            /// </summary>
            public System.Collections.Generic.List<GiftExchangeItemInfo> Gifts { get; set; }

        #region Operational
        /// <summary>
        /// 复制对象
        /// </summary>
        public GiftExchangeInfo Clone()
        {
            // The new record gets its own empty Gifts list from the constructor, and the list
            // built below then replaces it.
            GiftExchangeInfo oInfo = new GiftExchangeInfo();
            oInfo.RID = this.RID;
                // Copying through the getters turns null fields into empty ones: if the original's
                // _Remark is null, the copy's _Remark becomes "", and both read as "" through the
                // property.
                oInfo.Shop_Code = this.Shop_Code;
                oInfo.Shop_Name = this.Shop_Name;
                oInfo.CardNo = this.CardNo;
                oInfo.MemberID = this.MemberID;
                oInfo.Name = this.Name;
                oInfo.MobileNo = this.MobileNo;
                oInfo.BizNo = this.BizNo;
                oInfo.Cost_Points = this.Cost_Points;
                oInfo.Bill_Status = this.Bill_Status;
                oInfo.Bill_Type = this.Bill_Type;
                oInfo.BCX_BizNo = this.BCX_BizNo;
                oInfo.CX_BizNo = this.CX_BizNo;
                oInfo.Stock_Bill_No = this.Stock_Bill_No;
                oInfo.Operate_Date = this.Operate_Date;
                oInfo.Operator_Code = this.Operator_Code;
                oInfo.Operator_Name = this.Operator_Name;
                oInfo.Remark = this.Remark;
                oInfo.Settle_Account_Flag = this.Settle_Account_Flag;
                // The new list holds copies of the original's items, in the same order.
                System.Collections.Generic.List<GiftExchangeItemInfo> lstGifts = new System.Collections.Generic.List<GiftExchangeItemInfo>();
                // The loop reads this.Gifts without a check, so it needs a non-null list; if Gifts
                // was set to null, the foreach throws NullReferenceException. Each item copies its
                // own fields through its Clone.
                foreach (GiftExchangeItemInfo item in this.Gifts)
                {
                    lstGifts.Add(item.Clone());
                }
                // This replaces the empty list the constructor made, so the copy ends with exactly
                // as many items as the original, in the same order.
                oInfo.Gifts = lstGifts;
            return oInfo;
        }
        #endregion


    }
}
