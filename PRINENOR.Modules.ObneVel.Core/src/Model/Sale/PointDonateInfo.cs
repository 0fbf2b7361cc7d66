/*
 * Holds one point-donation record as a serializable data object: shop, member, donation type and
 * business numbers, points given, bill state, operator and remark. It follows the same pattern as
 * GiftExchangeInfo but has no item list. Every string property returns string.Empty in place of
 * null, and numeric and date fields keep their defaults until set. No constructor is declared, so
 * the default one leaves every field unset. Clone returns a new record with each property copied
 * through its getter.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Sale
{
        /// <summary>
        /// 积分赠送记录
        /// </summary>
        [Serializable]
        public class PointDonateInfo
        {
        #region RID
        /// <summary>
        /// Reads 0 until assigned; no uniqueness is checked here.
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
            // The getter hides a null field as empty; assigning null is accepted and kept in the
            // field.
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

        #region Donate_Type
        /// <summary>
        /// Free text; this class checks no list of allowed donation types.
        /// </summary>
        private string _Donate_Type;

        /// <summary>
        /// 赠送类型
        /// </summary>
        public string Donate_Type
        {
            get { if (_Donate_Type == null) { return string.Empty; } else { return _Donate_Type; } }
            set { _Donate_Type = value; }
        }
        #endregion

        #region Donate_BizNo
        /// <summary>
        /// Donate_BizNo and BizNo are separate fields, and this class sets no link between them.
        /// </summary>
        private string _Donate_BizNo;

        /// <summary>
        /// 赠送业务编号
        /// </summary>
        public string Donate_BizNo
        {
            get { if (_Donate_BizNo == null) { return string.Empty; } else { return _Donate_BizNo; } }
            set { _Donate_BizNo = value; }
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

        #region Donate_Points
        /// <summary>
        /// No range check: zero or negative point values are stored as given.
        /// </summary>
        private int _Donate_Points;

        /// <summary>
        /// 赠送积分
        /// </summary>
        public int Donate_Points
        {
            get { return _Donate_Points; }
            set { _Donate_Points = value; }
        }
        #endregion

        #region Bill_Status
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
        /// BCX_BizNo and CX_BizNo are plain strings with no check that either matches an existing
        /// BizNo.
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

        #region Operate_Date
        /// <summary>
        /// Holds default(DateTime), DateTime.MinValue, until a caller sets it.
        /// </summary>
        private DateTime _Operate_Date;

        /// <summary>
        /// 赠送日期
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

        #region Operational
        /// <summary>
        /// 复制对象
        /// </summary>
        public PointDonateInfo Clone()
        {
            // The initializer reads through the getters, so a null field on the original becomes
            // "" on the copy; for example, a Remark never set gives the copy a stored "" rather
            // than null. Every member is a string, int or DateTime, so nothing changeable is
            // shared.
            PointDonateInfo oInfo = new PointDonateInfo()
            {
                RID = this.RID,
                Shop_Code = this.Shop_Code,
                Shop_Name = this.Shop_Name,
                CardNo = this.CardNo,
                MemberID = this.MemberID,
                Name = this.Name,
                MobileNo = this.MobileNo,
                Donate_Type = this.Donate_Type,
                Donate_BizNo = this.Donate_BizNo,
                BizNo = this.BizNo,
                Donate_Points = this.Donate_Points,
                Bill_Status = this.Bill_Status,
                Bill_Type = this.Bill_Type,
                BCX_BizNo = this.BCX_BizNo,
                CX_BizNo = this.CX_BizNo,
                Operate_Date = this.Operate_Date,
                Operator_Code = this.Operator_Code,
                Operator_Name = this.Operator_Name,
                Remark = this.Remark
            };
            return oInfo;
        }
        #endregion


    }
}
