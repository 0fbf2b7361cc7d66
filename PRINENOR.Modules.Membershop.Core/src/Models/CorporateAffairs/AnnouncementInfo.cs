/*
 * Holds one announcement: its type, title and content; who created and who released it, from which
 * shop and when; how often it was viewed; highlight and pin flags; publication status; the last
 * edit log; and a row state marker. Every string property reads as string.Empty when its field is
 * null, and the two DateTime properties read as DateTime.MinValue until set. Clone copies all
 * eighteen properties through an object initializer. Each one is a string or a value type, so the
 * copy can be edited without affecting the original.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.CorporateAffairs
{
    /// <summary>
    /// 公告模型
    /// </summary>
    [Serializable]
    public class AnnouncementInfo
    {
        private int _RID;
        private string _Announcement_Type;
        private string _Title;
        private string _Content;
        private DateTime _Create_Date;
        private string _Create_Operator_Code;
        private string _Create_Operator_Name;
        /// <summary>
        /// _Release_Date is a non-nullable DateTime, so an announcement that was never released
        /// still holds DateTime.MinValue rather than no value. _Create_Date behaves the same way.
        /// </summary>
        private DateTime _Release_Date;
        private string _Release_Operator_Code;
        private string _Release_Operator_Name;
        private string _Release_Shop_Code;
        private string _Release_Shop_Name;
        /// <summary>
        /// _Hits is a plain int, and this class has no method that increments it, so the count only
        /// changes through the Hits setter.
        /// </summary>
        private int _Hits;
        private string _Is_Highlight;
        private string _Is_SetTop;
        private string _Status;
        private string _Last_Edit_Log;
        private string _Row_State;
        
        /// <summary>
        /// 编号
        /// </summary>
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }

        /// <summary>
        /// 公告类型
        /// </summary>
        public string Announcement_Type
        {
            // Null maps to string.Empty without writing back to the field. Each string property
            // below repeats this check.
            get
            {
                if (_Announcement_Type == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Announcement_Type;
                }
            }
            set { _Announcement_Type = value; }
        }

        /// <summary>
        /// 公告标题
        /// </summary>
        public string Title
        {
            get
            {
                if (_Title == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Title;
                }
            }
            set { _Title = value; }
        }

        /// <summary>
        /// 公告内容
        /// </summary>
        public string Content
        {
            get
            {
                if (_Content == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Content;
                }
            }
            set { _Content = value; }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime Create_Date
        {
            get { return _Create_Date; }
            set { _Create_Date = value; }
        }

        /// <summary>
        /// 创建人工号
        /// </summary>
        public string Create_Operator_Code
        {
            get
            {
                if (_Create_Operator_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Create_Operator_Code;
                }
            }
            set { _Create_Operator_Code = value; }
        }

        /// <summary>
        /// 创建人姓名
        /// </summary>
        public string Create_Operator_Name
        {
            get
            {
                if (_Create_Operator_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Create_Operator_Name;
                }
            }
            set { _Create_Operator_Name = value; }
        }

        /// <summary>
        /// 发布时间
        /// </summary>
        public DateTime Release_Date
        {
            get { return _Release_Date; }
            set { _Release_Date = value; }
        }

        /// <summary>
        /// 发布人工号
        /// </summary>
        public string Release_Operator_Code
        {
            get
            {
                if (_Release_Operator_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Release_Operator_Code;
                }
            }
            set { _Release_Operator_Code = value; }
        }

        /// <summary>
        /// 发布人姓名
        /// </summary>
        public string Release_Operator_Name
        {
            get
            {
                if (_Release_Operator_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Release_Operator_Name;
                }
            }
            set { _Release_Operator_Name = value; }
        }

        /// <summary>
        /// 发布门店代码
        /// </summary>
        public string Release_Shop_Code
        {
            // Release_Shop_Code and Release_Shop_Name are stored separately, and nothing here
            // keeps the name in step with the code when one of them changes.
            get
            {
                if (_Release_Shop_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Release_Shop_Code;
                }
            }
            set { _Release_Shop_Code = value; }
        }

        /// <summary>
        /// 发布门店名称
        /// </summary>
        public string Release_Shop_Name
        {
            get
            {
                if (_Release_Shop_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Release_Shop_Name;
                }
            }
            set { _Release_Shop_Name = value; }
        }

        /// <summary>
        /// 查看次数
        /// </summary>
        public int Hits
        {
            get { return _Hits; }
            set { _Hits = value; }
        }

        /// <summary>
        /// 是否高亮标记
        /// </summary>
        public string Is_Highlight
        {
            // Is_Highlight and Is_SetTop are flags held as strings. Any text is accepted and an
            // unset flag reads as "", so callers have to decide how to treat an empty value.
            get
            {
                if (_Is_Highlight == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Is_Highlight;
                }
            }
            set { _Is_Highlight = value; }
        }

        /// <summary>
        /// 是否置顶
        /// </summary>
        public string Is_SetTop
        {
            get
            {
                if (_Is_SetTop == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Is_SetTop;
                }
            }
            set { _Is_SetTop = value; }
        }

        /// <summary>
        /// 状态 0未发布 1已发布 2已下线
        /// </summary>
        public string Status
        {
            // The setter accepts any string, so values outside the three listed in the summary are
            // not rejected. A status that was never set reads as "", not "0".
            get
            {
                if (_Status == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Status;
                }
            }
            set { _Status = value; }
        }

        /// <summary>
        /// 最后编辑日志
        /// </summary>
        public string Last_Edit_Log
        {
            // Last_Edit_Log is a single string, so each assignment replaces the previous text
            // rather than appending to it.
            get
            {
                if (_Last_Edit_Log == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Last_Edit_Log;
                }
            }
            set { _Last_Edit_Log = value; }
        }

        /// <summary>
        /// 新增标记 默认为空
        /// </summary>
        public string Row_State
        {
            // The getter maps null to "", so reading the property cannot tell an unset Row_State
            // from one explicitly set to string.Empty. This matches the summary's default of
            // empty.
            get
            {
                if (_Row_State == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Row_State;
                }
            }
            set { _Row_State = value; }
        }        

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public AnnouncementInfo Clone()
        {
            // The object initializer reads through the getters, so a null source field becomes
            // string.Empty in the clone. For example, a source whose Title was never set yields a
            // clone whose Title field holds "" rather than null.
            return new AnnouncementInfo()
            {
                RID = this.RID,
                Announcement_Type = this.Announcement_Type,
                Title = this.Title,
                Content = this.Content,
                Create_Date = this.Create_Date,
                Create_Operator_Code = this.Create_Operator_Code,
                Create_Operator_Name = this.Create_Operator_Name,
                Release_Date = this.Release_Date,
                Release_Operator_Code = this.Release_Operator_Code,
                Release_Operator_Name = this.Release_Operator_Name,
                Release_Shop_Code = this.Release_Shop_Code,
                Release_Shop_Name = this.Release_Shop_Name,
                Hits = this.Hits,
                Is_Highlight = this.Is_Highlight,
                Is_SetTop = this.Is_SetTop,
                Status = this.Status,
                Last_Edit_Log = this.Last_Edit_Log,
                Row_State = this.Row_State
            };
        }

    }
}
