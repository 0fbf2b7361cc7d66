/*
 * Holds one record of a cancelled member card: the card number, when the operation happened, and
 * which operator and shop performed it. Each string property reads back as an empty string rather
 * than null, so callers can use the values without null checks. Clone builds a separate copy
 * property by property. The class is marked Serializable, so serializers that honor that attribute
 * write the private fields directly.
 */
using System;

namespace PRINENOR.BizComponents.Member.Entities.Models
{
    [Serializable]

    public class CancelledCardInfo
    {
        #region Attributes Fields

        private string _CardNo;

        /// <summary>
        /// Unset, this holds DateTime.MinValue, which the getter returns as is.
        /// </summary>
        private DateTime _Operate_Date;

        private string _Operator_Code;

        private string _Operator_Name;

        private string _Shop_Code;

        private string _Shop_Name;

        #endregion

        /// <summary>
        /// Copying goes through the getters, so a null field in the source becomes an empty string
        /// in the clone. All members are strings or DateTime, so the copy shares no mutable state
        /// with its source.
        /// </summary>
        public CancelledCardInfo Clone()
        {
            CancelledCardInfo to = new CancelledCardInfo();
            to.CardNo = CardNo;
            to.Operate_Date = Operate_Date;
            to.Operator_Code = Operator_Code;
            to.Operator_Name = Operator_Name;
            to.Shop_Code = Shop_Code;
            to.Shop_Name = Shop_Name;
            return to;
        }

        #region Properties

        /// <summary>
        /// 会员卡卡号(唯一)(CardNO)
        /// </summary>
        public string CardNo
        {
            get
            {
                // Maps a null backing field, including one never set, to string.Empty. Setting
                // null is allowed and simply reads back as empty.
                if (_CardNo == null)
                {
                    return string.Empty;
                }
                return _CardNo;
            }
            set { _CardNo = value; }
        }

        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime Operate_Date
        {
            get
            {
                return _Operate_Date;
            }
            set { _Operate_Date = value; }
        }

        /// <summary>
        /// 操作员登录账号
        /// </summary>
        public string Operator_Code
        {
            get
            {
                if (_Operator_Code == null)
                {
                    return string.Empty;
                }
                return _Operator_Code;
            }
            set { _Operator_Code = value; }
        }

        /// <summary>
        /// 操作员姓名
        /// </summary>
        public string Operator_Name
        {
            get
            {
                if (_Operator_Name == null)
                {
                    return string.Empty;
                }
                return _Operator_Name;
            }
            set { _Operator_Name = value; }
        }

        /// <summary>
        /// 商场登录账号
        /// </summary>
        public string Shop_Code
        {
            get
            {
                if (_Shop_Code == null)
                {
                    return string.Empty;
                }
                return _Shop_Code;
            }
            set { _Shop_Code = value; }
        }

        /// <summary>
        /// 商场名称
        /// </summary>
        public string Shop_Name
        {
            get
            {
                if (_Shop_Name == null)
                {
                    return string.Empty;
                }
                return _Shop_Name;
            }
            set { _Shop_Name = value; }
        }
        #endregion
    }
}
