/*
 * Serializable holder for the plugin's one configuration record, as loaded and saved by
 * Business.Setting. It holds the account SID and token, the two SMS post URLs, the balance query
 * URL, the signature and its position, and additional text.
 */
using System;

namespace PRINENOR.Modules.Plugins.SMS.Chuanglan.ClassLibrary.Model
{
    /// <summary>
    /// 配置信息实体
    /// </summary>
    [Serializable]
    public class SettingInfo
    {
        private string _MainAccount_SID;
        public string MainAccount_SID
        {
            // Like every property here, the getter maps a null backing field to an empty string,
            // so a record with unset values reads as empty strings, not null; code that tests for
            // a missing value must check for empty.
            get { if (_MainAccount_SID == null) return string.Empty; return this._MainAccount_SID; }
            set { this._MainAccount_SID = value; }
        }
        private string _MainAccount_Token;
        public string MainAccount_Token
        {
            get { if (_MainAccount_Token == null) return string.Empty; return this._MainAccount_Token; }
            set { this._MainAccount_Token = value; }
        }
        private string _SMS_Post_URL;
        public string SMS_Post_URL
        {
            get { if (_SMS_Post_URL == null) return string.Empty; return this._SMS_Post_URL; }
            set { this._SMS_Post_URL = value; }
        }
        private string _SMS_Post_URL_GW;
        public string SMS_Post_URL_GW
        {
            get { if (_SMS_Post_URL_GW == null) return string.Empty; return this._SMS_Post_URL_GW; }
            set { this._SMS_Post_URL_GW = value; }
        }
        private string _Balance_Query_URL;
        public string Balance_Query_URL
        {
            get { if (_Balance_Query_URL == null) return string.Empty; return this._Balance_Query_URL; }
            set { this._Balance_Query_URL = value; }
        }
        private string _Signature;
        public string Signature
        {
            get { if (_Signature == null) return string.Empty; return this._Signature; }
            set { this._Signature = value; }
        }
        private string _Signature_Position;
        public string Signature_Position
        {
            // Kept as free text; nothing in this class limits which values the position may hold.
            get { if (_Signature_Position == null) return string.Empty; return this._Signature_Position; }
            set { this._Signature_Position = value; }
        }
        private string _SMS_Additional_Text;
        public string SMS_Additional_Text
        {
            get { if (_SMS_Additional_Text == null) return string.Empty; return this._SMS_Additional_Text; }
            set { this._SMS_Additional_Text = value; }
        }

        /// <summary>
        /// 克隆本实例
        /// </summary>
        public SettingInfo Clone()
        {
            // Copies through the getters, so null fields become empty strings in the clone.
            // Because strings are immutable, later changes to the copy's properties never affect
            // the original.
            SettingInfo objNew = new SettingInfo();
            objNew.MainAccount_SID = this.MainAccount_SID;
            objNew.MainAccount_Token = this.MainAccount_Token;
            objNew.SMS_Post_URL = this.SMS_Post_URL;
            objNew.SMS_Post_URL_GW = this.SMS_Post_URL_GW;
            objNew.Balance_Query_URL = this.Balance_Query_URL;
            objNew.Signature = this.Signature;
            objNew.Signature_Position = this.Signature_Position;
            objNew.SMS_Additional_Text = this.SMS_Additional_Text;
            return objNew;
        }
    }
}
