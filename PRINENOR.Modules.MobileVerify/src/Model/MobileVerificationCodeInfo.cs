/*
 * Holds one mobile verification code record: the business type it was issued for, the target
 * number, the code itself, and its creation and expiry times. The string getters turn a null field
 * into an empty string, and Clone builds a new instance by copying every property.
 */
using System;

namespace PRINENOR.Modules.MobileVerify.Model
{
    /// <summary>
    /// 手机验证码
    /// </summary>
    [Serializable]
    public class MobileVerificationCodeInfo
    {
        #region Model
        private int _RID;
        private string _Biz_Type;
        private string _MobileNo;
        private string _VerificationCode;
        private DateTime _Create_Date;
        private DateTime _Expire_Date;
        public int RID
        {
            set { _RID = value; }
            get { return _RID; }
        }
        /// <summary>
        /// 类型，如：会员注册，服务预约等
        /// </summary>
        public string Biz_Type
        {
            set { _Biz_Type = value; }
            // Never returns null; an unset or null value reads as an empty string, and MobileNo
            // and VerificationCode behave the same way.
            get { if (_Biz_Type == null) return string.Empty; else return _Biz_Type; }
        }
        public string MobileNo
        {
            set { _MobileNo = value; }
            get { if (_MobileNo == null) return string.Empty; else return _MobileNo; }
        }
        public string VerificationCode
        {
            set { _VerificationCode = value; }
            get { if (_VerificationCode == null) return string.Empty; else return _VerificationCode; }
        }
        public DateTime Create_Date
        {
            set { _Create_Date = value; }
            get { return _Create_Date; }
        }
        /// <summary>
        /// Reads as DateTime.MinValue when it was never set.
        /// </summary>
        public DateTime Expire_Date
        {
            set { _Expire_Date = value; }
            get { return _Expire_Date; }
        }
        #endregion Model

        #region 克隆当前对象
        /// <summary>
        /// Copies through the getters, so a null string field becomes an empty string in the copy;
        /// every field is a string or a value type, so the copy shares nothing changeable with the
        /// original.
        /// </summary>
        public MobileVerificationCodeInfo Clone()
        {
            MobileVerificationCodeInfo entity = new MobileVerificationCodeInfo();
            entity.RID = this.RID;
            entity.Biz_Type = this.Biz_Type;
            entity.MobileNo = this.MobileNo;
            entity.VerificationCode = this.VerificationCode;
            entity.Create_Date = this.Create_Date;
            entity.Expire_Date = this.Expire_Date;
            return entity;
        }
        #endregion
    }
}
