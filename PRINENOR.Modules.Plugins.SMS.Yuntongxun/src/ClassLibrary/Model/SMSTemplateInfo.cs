/*
 * Holds one SMS template as four strings: a key, a value, a description and an ID. It can copy
 * itself with Clone. Every getter returns an empty string in place of null, so callers need no
 * null checks on these properties.
 */
using System;

namespace PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.Model
{
    /// <summary>
    /// 实体类：短信模板
    /// </summary>
    [Serializable]
    public class SMSTemplateInfo
    {
        #region Model

        /// <summary>
        /// Backing fields start as null until a setter runs; only the getters below turn that into
        /// an empty string.
        /// </summary>
        private string _Template_Key;
        private string _Template_Value;
        private string _Template_Desc;
        private string _Template_ID;
        /// <summary>
        /// Setting null is allowed, and the next read of this property returns an empty string.
        /// </summary>
        public string Template_Key
        {
            set
            {
                _Template_Key = value;
            }
            get
            {
                if (this._Template_Key == null)
                {
                    return string.Empty;
                }
                return _Template_Key;
            }
        }
        /// <summary>
        /// 模板值
        /// </summary>
        public string Template_Value
        {
            set
            {
                _Template_Value = value;
            }
            get
            {
                if (this._Template_Value == null)
                {
                    return string.Empty;
                }
                return _Template_Value;
            }
        }
        public string Template_Desc
        {
            set
            {
                _Template_Desc = value;
            }
            get
            {
                if (this._Template_Desc == null)
                {
                    return string.Empty;
                }
                return _Template_Desc;
            }
        }
        /// <summary>
        /// 模板ID
        /// </summary>
        public string Template_ID
        {
            set
            {
                _Template_ID = value;
            }
            get
            {
                if (this._Template_ID == null)
                {
                    return string.Empty;
                }
                return _Template_ID;
            }
        }

        /// <summary>
        /// 实体属性复制
        /// </summary>
        public SMSTemplateInfo Clone()
        {
            // Copies through the getters, so a field that was null here becomes an empty string in
            // the copy. Both objects still read the same, and a later set on either one leaves the
            // other unchanged.
            SMSTemplateInfo result = new SMSTemplateInfo();
            result.Template_Key=this.Template_Key;
            result.Template_Value=this.Template_Value;
            result.Template_Desc=this.Template_Desc;
            result.Template_ID=this.Template_ID;

            return result;
        }

        #endregion Model
    }
}
