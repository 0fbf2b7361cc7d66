/*
 * Models an SMS template category record made of five strings: code, name, a system-defined
 * marker, shop code and status. Each getter returns string.Empty for a null field, and the setters
 * store values unchanged. Clone copies all five values through those getters into a new instance,
 * so nulls become empty strings in the copy.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.SMS
{
    /// <summary>
    /// 短信模板类别
    /// </summary>
    [Serializable]
    public class SMSTemplateCategoryInfo
    {
        //Category_Code	类别代码	Varchar(20)
        //Category_Name	类别名称	Varchar(200)
        //Is_SysDefine	系统定义	Char(1)
        //Shop_Code	门店代码	Varchar(20)
        //Status	状态	Char(1)

        /// <summary>
        /// Category_Code
        /// </summary>
        private string _Category_Code;

        /// <summary>
        /// Category_Name
        /// </summary>
        private string _Category_Name;

        /// <summary>
        /// Is_SysDefine
        /// </summary>
        private string _Is_SysDefine;

        /// <summary>
        /// Shop_Code
        /// </summary>
        private string _Shop_Code;

        /// <summary>
        /// Status
        /// </summary>
        private string _Status;



        /// <summary>
        /// Category_Code
        /// </summary>
        public string Category_Code
        {
            // Returned as stored, with no trimming or case change. Two codes that differ only in
            // case or spacing stay distinct.
            get
            {
                if (null == this._Category_Code)
                {
                    return string.Empty;
                }
                return this._Category_Code;
            }
            set { this._Category_Code = value; }
        }

        /// <summary>
        /// Category_Name
        /// </summary>
        public string Category_Name
        {
            get
            {
                if (null == this._Category_Name)
                {
                    return string.Empty;
                }
                return this._Category_Name;
            }
            set { this._Category_Name = value; }
        }

        /// <summary>
        /// Is_SysDefine
        /// </summary>
        public string Is_SysDefine
        {
            // Stored as a string rather than a bool, and this class gives its values no meaning.
            // Callers decide which string marks a system-defined category, and an unset marker
            // reads as string.Empty.
            get
            {
                if (null == this._Is_SysDefine)
                {
                    return string.Empty;
                }
                return this._Is_SysDefine;
            }
            set { this._Is_SysDefine = value; }
        }

        /// <summary>
        /// Shop_Code
        /// </summary>
        public string Shop_Code
        {
            // Independent of Is_SysDefine. Nothing here requires a shop code to be present or
            // absent for either kind of category.
            get
            {
                if (null == this._Shop_Code)
                {
                    return string.Empty;
                }
                return this._Shop_Code;
            }
            set { this._Shop_Code = value; }
        }

        /// <summary>
        /// Status
        /// </summary>
        public string Status
        {
            // Any status string is accepted, and no allowed values are checked.
            get
            {
                if (null == this._Status)
                {
                    return string.Empty;
                }
                return this._Status;
            }
            set { this._Status = value; }
        }

        /// <summary>
        /// 创建副本
        /// </summary>
        /// <returns>创建副本</returns>
        public SMSTemplateCategoryInfo Clone()
        {
            // Strings are immutable, so copying the references gives a fully independent copy.
            return new SMSTemplateCategoryInfo
            {
                Category_Code = this.Category_Code,
                Category_Name = this.Category_Name,
                Is_SysDefine = this.Is_SysDefine,
                Shop_Code = this.Shop_Code,
                Status = this.Status
            };
        }
    }
}
