/*
 * Describes one SMS interface setting as a set of eleven string properties covering identity,
 * description, status, send type, a signature with its position, and several page addresses. Each
 * getter turns a null backing field into string.Empty while each setter stores its argument
 * unchanged, so reads never yield null but the stored state can. Clone produces a detached copy by
 * reading through the getters, so nulls in the source arrive as empty strings in the copy.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.SMS
{
    /// <summary>
    /// Serialization by field sends the raw values, including null, while code that reads through
    /// the properties sees string.Empty; the two views of an unset field therefore differ.
    /// </summary>
    [Serializable]
    public  class SMSInterfaceInfo
    {
        /// <summary>
        /// 表SMSInterface主键Interface_ID 对应实体属性
        /// </summary>
        private string _Interface_ID;
        
        /// <summary>
        /// 表SMSInterface字段Interface_Name 对应实体属性
        /// </summary>
        private string _Interface_Name;
        
        /// <summary>
        /// 表SMSInterface字段Interface_ConfigPage_URL 对应实体属性
        /// </summary>
        private string _Interface_ConfigPage_URL;
        
        /// <summary>
        /// 表SMSInterface字段Interface_NotifyPage_URL 对应实体属性
        /// </summary>
        private string _Interface_NotifyPage_URL;
        
        /// <summary>
        /// 表SMSInterface字段Interface_SendPage_URL 对应实体属性
        /// </summary>
        private string _Interface_SendPage_URL;
        
        /// <summary>
        /// 表SMSInterface字段Interface_VerificationCodeSendPage_URL 对应实体属性
        /// </summary>
        private string _Interface_VerificationCodeSendPage_URL;
        
        /// <summary>
        /// 表SMSInterface字段Interface_Status 对应实体属性
        /// </summary>
        private string _Interface_Status;
        
        /// <summary>
        /// 表SMSInterface字段Interface_Desc 对应实体属性
        /// </summary>
        private string _Interface_Desc;
        
        /// <summary>
        /// 表SMSInterface字段Interface_SendType 对应实体属性
        /// </summary>
        private string _Interface_SendType;
        
        /// <summary>
        /// 表SMSInterface字段Signature 对应实体属性
        /// </summary>
        private string _Signature;
        
        /// <summary>
        /// 表SMSInterface字段Signature_Position 对应实体属性
        /// </summary>
        private string _Signature_Position;

        /// <summary>
        /// 表SMSInterface对应SMSInterfaceInfo实体操作
        /// </summary>
        public SMSInterfaceInfo()
        {
        }

        /// <summary>
        /// 表SMSInterface对应SMSInterfaceInfo的Interface_ID
        /// </summary>
        public string Interface_ID
        {
            // The id reads as string.Empty when unset, so an unset id cannot be told apart from
            // one explicitly set to "" through this property.
            get
            {
                if (_Interface_ID == null)
                {
                    return string.Empty;
                }
                return _Interface_ID;
            }
            set
            {
               _Interface_ID = value;
            }
        }

        /// <summary>
        /// 表SMSInterface对应SMSInterfaceInfo的Interface_Name
        /// </summary>
        public string Interface_Name
        {
            get
            {
                if (_Interface_Name == null)
                {
                    return string.Empty;
                }
                return _Interface_Name;
            }
            set
            {
               _Interface_Name = value;
            }
        }

        /// <summary>
        /// 表SMSInterface对应SMSInterfaceInfo的Interface_ConfigPage_URL
        /// </summary>
        public string Interface_ConfigPage_URL
        {
            // The address is kept as a plain string with no parsing or format check, so a relative
            // path, an absolute URL or arbitrary text are all stored and returned as given.
            get
            {
                if (_Interface_ConfigPage_URL == null)
                {
                    return string.Empty;
                }
                return _Interface_ConfigPage_URL;
            }
            set
            {
               _Interface_ConfigPage_URL = value;
            }
        }

        /// <summary>
        /// 表SMSInterface对应SMSInterfaceInfo的Interface_NotifyPage_URL
        /// </summary>
        public string Interface_NotifyPage_URL
        {
            // As with the other page addresses, an unset value reads as string.Empty, so string
            // operations on it, such as concatenation or StartsWith, do not throw on a fresh
            // object.
            get
            {
                if (_Interface_NotifyPage_URL == null)
                {
                    return string.Empty;
                }
                return _Interface_NotifyPage_URL;
            }
            set
            {
               _Interface_NotifyPage_URL = value;
            }
        }

        /// <summary>
        /// 表SMSInterface对应SMSInterfaceInfo的Interface_SendPage_URL
        /// </summary>
        public string Interface_SendPage_URL
        {
            get
            {
                if (_Interface_SendPage_URL == null)
                {
                    return string.Empty;
                }
                return _Interface_SendPage_URL;
            }
            set
            {
               _Interface_SendPage_URL = value;
            }
        }

        /// <summary>
        /// 表SMSInterface对应SMSInterfaceInfo的Interface_VerificationCodeSendPage_URL
        /// </summary>
        public string Interface_VerificationCodeSendPage_URL
        {
            // This address is its own field, separate from Interface_SendPage_URL, and setting one
            // does not fill in the other.
            get
            {
                if (_Interface_VerificationCodeSendPage_URL == null)
                {
                    return string.Empty;
                }
                return _Interface_VerificationCodeSendPage_URL;
            }
            set
            {
               _Interface_VerificationCodeSendPage_URL = value;
            }
        }

        /// <summary>
        /// 表SMSInterface对应SMSInterfaceInfo的Interface_Status
        /// </summary>
        public string Interface_Status
        {
            // No set of allowed status values is enforced; any text is kept, and null reads as
            // string.Empty.
            get
            {
                if (_Interface_Status == null)
                {
                    return string.Empty;
                }
                return _Interface_Status;
            }
            set
            {
               _Interface_Status = value;
            }
        }

        /// <summary>
        /// 表SMSInterface对应SMSInterfaceInfo的Interface_Desc
        /// </summary>
        public string Interface_Desc
        {
            get
            {
                if (_Interface_Desc == null)
                {
                    return string.Empty;
                }
                return _Interface_Desc;
            }
            set
            {
               _Interface_Desc = value;
            }
        }

        /// <summary>
        /// 表SMSInterface对应SMSInterfaceInfo的Interface_SendType
        /// </summary>
        public string Interface_SendType
        {
            // Stored as a string rather than an enum, so any value is accepted and returned
            // verbatim.
            get
            {
                if (_Interface_SendType == null)
                {
                    return string.Empty;
                }
                return _Interface_SendType;
            }
            set
            {
               _Interface_SendType = value;
            }
        }

        /// <summary>
        /// 表SMSInterface对应SMSInterfaceInfo的Signature
        /// </summary>
        public string Signature
        {
            // The signature text comes back verbatim, including any surrounding whitespace, since
            // no trimming is done.
            get
            {
                if (_Signature == null)
                {
                    return string.Empty;
                }
                return _Signature;
            }
            set
            {
               _Signature = value;
            }
        }

        /// <summary>
        /// 表SMSInterface对应SMSInterfaceInfo的Signature_Position
        /// </summary>
        public string Signature_Position
        {
            // Nothing in this class combines Signature with its position; both are only held here,
            // and either can be empty on its own.
            get
            {
                if (_Signature_Position == null)
                {
                    return string.Empty;
                }
                return _Signature_Position;
            }
            set
            {
               _Signature_Position = value;
            }
        }

        /// <summary>
        /// 克隆表SMSInterface的实体SMSInterfaceInfo对象
        /// </summary>
        public SMSInterfaceInfo Clone()
        {
            // Assigns all eleven properties into a new object through the object initializer.
            // Strings are immutable, so sharing the same string instances between source and copy
            // causes no coupling: reassigning Signature on the copy leaves the source's Signature
            // as it was. A source whose _Interface_Desc is null yields a copy whose field holds
            // "", not null.
            return new SMSInterfaceInfo {Interface_ID = Interface_ID, Interface_Name = Interface_Name, Interface_ConfigPage_URL = Interface_ConfigPage_URL, Interface_NotifyPage_URL = Interface_NotifyPage_URL, Interface_SendPage_URL = Interface_SendPage_URL, Interface_VerificationCodeSendPage_URL = Interface_VerificationCodeSendPage_URL, Interface_Status = Interface_Status, Interface_Desc = Interface_Desc, Interface_SendType = Interface_SendType, Signature = Signature, Signature_Position = Signature_Position};
        }
    }
}
