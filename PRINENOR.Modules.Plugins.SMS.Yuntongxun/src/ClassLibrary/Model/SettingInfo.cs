/*
 * Carries the settings of this SMS interface: the main account SID and token, the app ID, the REST
 * address and port, and the signature with its position. Setting.GetEntity fills it from the
 * database, and Setting.Update writes it back. Every getter turns null into an empty string. Clone
 * makes a separate object with the same values.
 */
using System;

namespace PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.Model
{
    /// <summary>
    /// 实体类：设置
    /// </summary>
    [Serializable]
    public class SettingInfo
    {
        #region Model

        /// <summary>
        /// All seven values are strings, the port included, and each starts as null until it is
        /// set.
        /// </summary>
        private string _MainAccount_SID;
        private string _MainAccount_Token;
        private string _App_ID;
        private string _Rest_Address;
        private string _Rest_Port;
        private string _Signature;
        private string _Signature_Position;
        public string MainAccount_SID
        {
            set
            {
                _MainAccount_SID = value;
            }
            get
            {
                // Because this returns an empty string, Setting.GetParameters never passes null,
                // and an unset SID is stored as an empty string.
                if (this._MainAccount_SID == null)
                {
                    return string.Empty;
                }
                return _MainAccount_SID;
            }
        }
        public string MainAccount_Token
        {
            set
            {
                _MainAccount_Token = value;
            }
            get
            {
                if (this._MainAccount_Token == null)
                {
                    return string.Empty;
                }
                return _MainAccount_Token;
            }
        }
        public string App_ID
        {
            set
            {
                _App_ID = value;
            }
            get
            {
                if (this._App_ID == null)
                {
                    return string.Empty;
                }
                return _App_ID;
            }
        }
        public string Rest_Address
        {
            set
            {
                _Rest_Address = value;
            }
            get
            {
                if (this._Rest_Address == null)
                {
                    return string.Empty;
                }
                return _Rest_Address;
            }
        }
        /// <summary>
        /// Kept as text with no range or number check, so any string is accepted, including an
        /// empty one.
        /// </summary>
        public string Rest_Port
        {
            set
            {
                _Rest_Port = value;
            }
            get
            {
                if (this._Rest_Port == null)
                {
                    return string.Empty;
                }
                return _Rest_Port;
            }
        }
        public string Signature
        {
            set
            {
                _Signature = value;
            }
            get
            {
                if (this._Signature == null)
                {
                    return string.Empty;
                }
                return _Signature;
            }
        }
        /// <summary>
        /// Setting.Update writes this together with Signature to both the settings table and the
        /// interface list.
        /// </summary>
        public string Signature_Position
        {
            set
            {
                _Signature_Position = value;
            }
            get
            {
                if (this._Signature_Position == null)
                {
                    return string.Empty;
                }
                return _Signature_Position;
            }
        }

        /// <summary>
        /// 实体属性复制
        /// </summary>
        public SettingInfo Clone()
        {
            // Copies through the getters, so null fields become empty strings in the copy, which
            // still reads the same as the original. A later set on either object does not affect
            // the other.
            SettingInfo result = new SettingInfo();
            result.MainAccount_SID=this.MainAccount_SID;
            result.MainAccount_Token=this.MainAccount_Token;
            result.App_ID=this.App_ID;
            result.Rest_Address=this.Rest_Address;
            result.Rest_Port=this.Rest_Port;
            result.Signature=this.Signature;
            result.Signature_Position=this.Signature_Position;

            return result;
        }

        #endregion Model
    }
}
