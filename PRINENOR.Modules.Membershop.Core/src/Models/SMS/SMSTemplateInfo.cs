/*
 * Models an SMS template record: shop, title, category code, text body, creator and status, plus
 * an int RID and a creation DateTime. String getters turn a null field into string.Empty and
 * setters store values as given. A template with nothing assigned reads as empty strings, RID 0
 * and DateTime.MinValue. Clone copies every member through those getters into a new instance, so
 * the copy shares no mutable state with the original.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.SMS
{
    /// <summary>
    /// 短信模板
    /// </summary>
    [Serializable]
    public class SMSTemplateInfo
    {
        //RID	Identity	
        //Shop_Code	门店代码	Varchar(20)
        //Shop_Name	门店名称	Varchar(200)
        //Title	模板名称	Varchar(200)
        //Category_Code	类别代码	Varchar(20)
        //Content	模板内容	Varchar(2000)
        //Create_Date	Bigint	DateTime
        //Operator_Code	操作者编号	Varchar(50)
        //Operator_Name	操作者姓名	Varchar(200)
        //Status	状态	Char(1)

        /// <summary>
        /// RID
        /// </summary>
        private int _RID;

        /// <summary>
        /// Shop_Code
        /// </summary>
        private string _Shop_Code;

        /// <summary>
        /// Shop_Name
        /// </summary>
        private string _Shop_Name;

        /// <summary>
        /// Title
        /// </summary>
        private string _Title;

        /// <summary>
        /// Category_Code
        /// </summary>
        private string _Category_Code;

        /// <summary>
        /// Content
        /// </summary>
        private string _Content;

        /// <summary>
        /// Create_Date
        /// </summary>
        private DateTime _Create_Date;

        /// <summary>
        /// Operator_Code
        /// </summary>
        private string _Operator_Code;

        /// <summary>
        /// Operator_Name
        /// </summary>
        private string _Operator_Name;

        /// <summary>
        /// Status
        /// </summary>
        private string _Status;



        /// <summary>
        /// RID
        /// </summary>
        public int RID
        {
            // Starts at 0. Nothing in this class assigns, increments or validates it.
            get { return this._RID; }
            set { this._RID = value; }
        }

        /// <summary>
        /// Shop_Code
        /// </summary>
        public string Shop_Code
        {
            // Shop code and shop name are independent strings, and changing one does not update
            // the other.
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
        /// Shop_Name
        /// </summary>
        public string Shop_Name
        {
            get
            {
                if (null == this._Shop_Name)
                {
                    return string.Empty;
                }
                return this._Shop_Name;
            }
            set { this._Shop_Name = value; }
        }

        /// <summary>
        /// Title
        /// </summary>
        public string Title
        {
            get
            {
                if (null == this._Title)
                {
                    return string.Empty;
                }
                return this._Title;
            }
            set { this._Title = value; }
        }

        /// <summary>
        /// Category_Code
        /// </summary>
        public string Category_Code
        {
            // Only the code string is kept. No SMSTemplateCategoryInfo object is referenced or
            // checked, so a template can name a code that matches no category.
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
        /// Content
        /// </summary>
        public string Content
        {
            // Returned exactly as stored, with no length limit or text substitution in this class.
            // A null body reads as string.Empty.
            get
            {
                if (null == this._Content)
                {
                    return string.Empty;
                }
                return this._Content;
            }
            set { this._Content = value; }
        }

        /// <summary>
        /// Create_Date
        /// </summary>
        public DateTime Create_Date
        {
            // Not set automatically when the object is built. An unassigned value is
            // DateTime.MinValue.
            get { return this._Create_Date; }
            set { this._Create_Date = value; }
        }

        /// <summary>
        /// Operator_Code
        /// </summary>
        public string Operator_Code
        {
            get
            {
                if (null == this._Operator_Code)
                {
                    return string.Empty;
                }
                return this._Operator_Code;
            }
            set { this._Operator_Code = value; }
        }

        /// <summary>
        /// Operator_Name
        /// </summary>
        public string Operator_Name
        {
            get
            {
                if (null == this._Operator_Name)
                {
                    return string.Empty;
                }
                return this._Operator_Name;
            }
            set { this._Operator_Name = value; }
        }

        /// <summary>
        /// Status
        /// </summary>
        public string Status
        {
            // Free-form string with no checked set of values. An unset status reads as
            // string.Empty.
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
        public SMSTemplateInfo Clone()
        {
            // Null strings in the original arrive in the copy as string.Empty, because each value
            // is read through its getter.
            return new SMSTemplateInfo
            {
                RID = this.RID,
                Shop_Code = this.Shop_Code,
                Shop_Name = this.Shop_Name,
                Title = this.Title,
                Category_Code = this.Category_Code,
                Content = this.Content,
                Create_Date = this.Create_Date,
                Operator_Code = this.Operator_Code,
                Operator_Name = this.Operator_Name,
                Status = this.Status
            };
        }
    }
}
