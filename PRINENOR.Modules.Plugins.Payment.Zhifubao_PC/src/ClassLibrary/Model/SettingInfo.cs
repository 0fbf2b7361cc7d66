/*
 * Holds one row of Alipay instant-payment settings; every property reads back as an empty string
 * instead of null.
 */
using System;

namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_PC.ClassLibrary.Model
{
    /// <summary>
    /// 支付宝（即时到账）接口设置：表 va_Payment_Interface_Zhifubao_PC 的一行
    /// </summary>
    [Serializable]
    public class SettingInfo
    {
        /// <summary>
        /// A null stored here, such as one from a missing form field, is returned as string.Empty
        /// by the matching property, so callers never see null.
        /// </summary>
        private string _Payment_Interface_ID, _Partner, _Seller_ID, _Seller_Account_No, _MD5Key, _Notify_URL;

        /// <summary>支付接口ID</summary>
        public string Payment_Interface_ID { get { return _Payment_Interface_ID ?? string.Empty; } set { _Payment_Interface_ID = value; } }
        /// <summary>合作身份者ID</summary>
        public string Partner { get { return _Partner ?? string.Empty; } set { _Partner = value; } }
        /// <summary>收款支付宝用户ID</summary>
        public string Seller_ID { get { return _Seller_ID ?? string.Empty; } set { _Seller_ID = value; } }
        /// <summary>收款支付宝账号</summary>
        public string Seller_Account_No { get { return _Seller_Account_No ?? string.Empty; } set { _Seller_Account_No = value; } }
        /// <summary>MD5密钥</summary>
        public string MD5Key { get { return _MD5Key ?? string.Empty; } set { _MD5Key = value; } }
        /// <summary>异步通知地址</summary>
        public string Notify_URL { get { return _Notify_URL ?? string.Empty; } set { _Notify_URL = value; } }
    }
}
