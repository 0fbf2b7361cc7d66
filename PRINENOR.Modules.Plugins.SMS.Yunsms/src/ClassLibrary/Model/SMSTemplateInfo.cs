/*
 * Serializable model for one SMS template: a local key, a display name, a description and a
 * server-side template ID. Every getter turns a null backing field into an empty string, so
 * readers never get null. Clone copies all four values into a new instance.
 */
#region Imports

using System;
using PRINENOR.Utils;


#endregion
namespace PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.Model
{
    ///<summary>
    /// 短信模板
    ///</summary>
    [Serializable]
    public class SMSTemplateInfo
    {
        #region 构造方法和属性
        /// <summary>
        /// 模板ID
        /// </summary>
        private string _Template_Key;
        /// <summary>
        /// 模板显示名称
        /// </summary>
        private string _Template_Value;
        /// <summary>
        /// 说明
        /// </summary>
        private string _Template_Desc;
        /// <summary>
        /// 服务端模板ID
        /// </summary>
        private string _Template_ID;
        #endregion

        #region 公共属性
        /// <summary>
        /// 模板ID
        /// </summary>
        public string Template_Key
        {
            get
            {
                // A field never set, or set to null, reads back as string.Empty. For example, a
                // new instance returns "" for Template_Key, not null.
                if (_Template_Key == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Template_Key;
                }
            }
            set
            {
                // The setter stores null as given. The getter hides it, so the field and the
                // property can differ.
                _Template_Key = value;
            }
        }

        /// <summary>
        /// 模板显示名称
        /// </summary>
        public string Template_Value
        {
            get
            {
                if (_Template_Value == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Template_Value;
                }
            }
            set
            {
                _Template_Value = value;
            }
        }

        /// <summary>
        /// 说明
        /// </summary>
        public string Template_Desc
        {
            get
            {
                if (_Template_Desc == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Template_Desc;
                }
            }
            set
            {
                _Template_Desc = value;
            }
        }

        /// <summary>
        /// 服务端模板ID
        /// </summary>
        public string Template_ID
        {
            get
            {
                // Same null-to-empty rule as the other properties: an unset server-side ID reads
                // as an empty string.
                if (_Template_ID == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Template_ID;
                }
            }
            set
            {
                _Template_ID = value;
            }
        }
        #endregion

        #region 克隆模型对象
        /// <summary>
        /// 克隆模型对象
        /// </summary>
        /// <returns></returns>
        public SMSTemplateInfo Clone()
        {
            // Copies through the public getters, so a null field in the source becomes an empty
            // string in the clone. Strings are immutable, so the two instances share no mutable
            // state.
            SMSTemplateInfo clonedSMSTemplateInfo = new SMSTemplateInfo();
            clonedSMSTemplateInfo.Template_Key = this.Template_Key;
            clonedSMSTemplateInfo.Template_Value = this.Template_Value;
            clonedSMSTemplateInfo.Template_Desc = this.Template_Desc;
            clonedSMSTemplateInfo.Template_ID = this.Template_ID;
            return clonedSMSTemplateInfo;
        }

        #endregion
    }
}
