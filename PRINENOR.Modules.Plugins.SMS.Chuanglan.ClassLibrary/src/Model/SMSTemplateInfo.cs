/*
 * Serializable record of one SMS template row, holding key, value, description and ID as strings.
 */
using System;

namespace PRINENOR.Modules.Plugins.SMS.Chuanglan.ClassLibrary.Model
{
    /// <summary>
    /// 模板信息表实体
    /// </summary>
    [Serializable]
    public class SMSTemplateInfo
    {
        private string _Template_Key;
        public string Template_Key
        {
            // Every getter turns a null backing field into an empty string, so readers never see
            // null; ConvertDataTableToEntityList relies on this for the DBNull columns it skips.
            get { if (_Template_Key == null) return string.Empty; return this._Template_Key; }
            set { this._Template_Key = value; }
        }
        private string _Template_Value;
        public string Template_Value
        {
            get { if (_Template_Value == null) return string.Empty; return this._Template_Value; }
            set { this._Template_Value = value; }
        }
        private string _Template_Desc;
        public string Template_Desc
        {
            get { if (_Template_Desc == null) return string.Empty; return this._Template_Desc; }
            set { this._Template_Desc = value; }
        }
        private string _Template_ID;
        public string Template_ID
        {
            get { if (_Template_ID == null) return string.Empty; return this._Template_ID; }
            set { this._Template_ID = value; }
        }

        /// <summary>
        /// 克隆本实例
        /// </summary>
        public SMSTemplateInfo Clone()
        {
            // Copies through the getters, so a null field in the source becomes an empty string in
            // the copy rather than null.
            SMSTemplateInfo objNew = new SMSTemplateInfo();
            objNew.Template_Key = this.Template_Key;
            objNew.Template_Value = this.Template_Value;
            objNew.Template_Desc = this.Template_Desc;
            objNew.Template_ID = this.Template_ID;
            return objNew;
        }
    }
}
