/*
 * Records one viewing of an announcement: which announcement, by its number; when it was viewed;
 * and the viewer's code, name, shop code and shop name. String properties never return null and
 * read string.Empty for a null field. Clone returns a copy built property by property, whose
 * strings and values are independent of the original.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.CorporateAffairs
{
    /// <summary>
    /// 公告查阅日志模型
    /// </summary>
    [Serializable]
    public class AnnouncementViewLogInfo
    {
        private int _RID;
        /// <summary>
        /// Refers to the announcement by number as an int. Nothing here checks that such an
        /// announcement exists, and an unset value stays 0.
        /// </summary>
        private int _Announcement_ID;
        /// <summary>
        /// A non-nullable DateTime, so a log created without a view time holds DateTime.MinValue.
        /// </summary>
        private DateTime _View_Date;
        private string _Operator_Code;
        private string _Operator_Name;
        private string _Operator_Shop_Code;
        private string _Operator_Shop_Name;
        
        /// <summary>
        /// 编号
        /// </summary>
        public int RID
        {
            get
            {
                return _RID;
            }
            set
            {
                _RID = value;
            }
        }

        /// <summary>
        /// 公告编号
        /// </summary>
        public int Announcement_ID
        {
            get
            {
                return _Announcement_ID;
            }
            set
            {
                _Announcement_ID = value;
            }
        }

        /// <summary>
        /// 查阅时间
        /// </summary>
        public DateTime View_Date
        {
            get
            {
                return _View_Date;
            }
            set
            {
                _View_Date = value;
            }
        }

        /// <summary>
        /// 查阅人工号
        /// </summary>
        public string Operator_Code
        {
            get
            {
                // Null is reported as string.Empty but not stored. The three other string
                // properties below repeat this.
                if (_Operator_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Operator_Code;
                }
            }
            set
            {
                _Operator_Code = value;
            }
        }

        /// <summary>
        /// 查阅人姓名
        /// </summary>
        public string Operator_Name
        {
            get
            {
                if (_Operator_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Operator_Name;
                }
            }
            set
            {
                _Operator_Name = value;
            }
        }

        /// <summary>
        /// 查阅人门店代码
        /// </summary>
        public string Operator_Shop_Code
        {
            get
            {
                if (_Operator_Shop_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Operator_Shop_Code;
                }
            }
            set
            {
                _Operator_Shop_Code = value;
            }
        }

        /// <summary>
        /// 查阅人门店名称
        /// </summary>
        public string Operator_Shop_Name
        {
            get
            {
                if (_Operator_Shop_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Operator_Shop_Name;
                }
            }
            set
            {
                _Operator_Shop_Name = value;
            }
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public AnnouncementViewLogInfo Clone()
        {
            // Copying through the getters means a null source string becomes "" in the copy, while
            // the int and DateTime values are copied as values.
            return new AnnouncementViewLogInfo()
            {
                RID = this.RID,
                Announcement_ID = this.Announcement_ID,
                View_Date = this.View_Date,
                Operator_Code = this.Operator_Code,
                Operator_Name = this.Operator_Name,
                Operator_Shop_Code = this.Operator_Shop_Code,
                Operator_Shop_Name = this.Operator_Shop_Name
            };
        }

    }
}
