/*
 * Holds one announcement record as a serializable set of values: type, title and body, creation
 * and release details, a hit counter, several string flags and an edit log. Every string property
 * reads back string.Empty instead of null, while int and DateTime properties give their type
 * defaults (0 and DateTime.MinValue) until set. Clone builds a new instance and copies each
 * property through these getters, so a field left null on the source arrives as an empty string on
 * the copy. Runtime serialization enabled by [Serializable] works on the private fields, so a null
 * string stays null there even though its getter shows empty.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.CorporateAffairs
{
    /// <summary>
    /// 公告资讯表实体类
    /// </summary>
    [Serializable]
    public class AnnouncementInfo
    {
        /// <summary>
        /// RID
        /// </summary>
        private int _RID;
        /// <summary>
        /// No range check is made: any int, including 0 or a negative value, is stored as given,
        /// and an unset RID reads as 0.
        /// </summary>
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }
        /// <summary>
        /// 类型
        /// </summary>
        private string _Announcement_Type;
        public string Announcement_Type
        {
            // A null backing field, whether never set or set to null, is reported as string.Empty,
            // so callers can use Length or Trim without a null check but cannot tell an unset
            // value from an explicit empty string.
            get { if (_Announcement_Type == null) return string.Empty; return _Announcement_Type; }
            set { _Announcement_Type = value; }
        }
        /// <summary>
        /// 资讯标题
        /// </summary>
        private string _Title;
        public string Title
        {
            get { if (_Title == null) return string.Empty; return _Title; }
            set { _Title = value; }
        }
        /// <summary>
        /// 内容
        /// </summary>
        private string _Content;
        public string Content
        {
            get { if (_Content == null) return string.Empty; return _Content; }
            set { _Content = value; }
        }
        /// <summary>
        /// 创建日期
        /// </summary>
        private DateTime _Create_Date;
        /// <summary>
        /// Never set, this reads as DateTime.MinValue (0001-01-01 00:00:00), the default of
        /// DateTime, and this class attaches no time zone to it.
        /// </summary>
        public DateTime Create_Date
        {
            get { return _Create_Date; }
            set { _Create_Date = value; }
        }
        /// <summary>
        /// 创建人编码
        /// </summary>
        private string _Create_Operator_Code;
        public string Create_Operator_Code
        {
            get { if (_Create_Operator_Code == null) return string.Empty; return _Create_Operator_Code; }
            set { _Create_Operator_Code = value; }
        }
        /// <summary>
        /// 创建人姓名 
        /// </summary>
        private string _Create_Operator_Name;
        public string Create_Operator_Name
        {
            get { if (_Create_Operator_Name == null) return string.Empty; return _Create_Operator_Name; }
            set { _Create_Operator_Name = value; }
        }
        /// <summary>
        /// 发布时间
        /// </summary>
        private DateTime _Release_Date;
        /// <summary>
        /// Nothing ties this to Create_Date, so a release date earlier than the creation date is
        /// accepted.
        /// </summary>
        public DateTime Release_Date
        {
            get { return _Release_Date; }
            set { _Release_Date = value; }
        }
        /// <summary>
        /// 发布人员编码
        /// </summary>
        private string _Release_Operator_Code;
        public string Release_Operator_Code
        {
            get { if (_Release_Operator_Code == null) return string.Empty; return _Release_Operator_Code; }
            set { _Release_Operator_Code = value; }
        }
        /// <summary>
        /// 发布人员姓名
        /// </summary>
        private string _Release_Operator_Name;
        public string Release_Operator_Name
        {
            get { if (_Release_Operator_Name == null) return string.Empty; return _Release_Operator_Name; }
            set { _Release_Operator_Name = value; }
        }
        /// <summary>
        /// 发布人员机构编码
        /// </summary>
        private string _Release_Shop_Code;
        public string Release_Shop_Code
        {
            get { if (_Release_Shop_Code == null) return string.Empty; return _Release_Shop_Code; }
            set { _Release_Shop_Code = value; }
        }
        /// <summary>
        /// 发布人员机构名称
        /// </summary>
        private string _Release_Shop_Name;
        public string Release_Shop_Name
        {
            get { if (_Release_Shop_Name == null) return string.Empty; return _Release_Shop_Name; }
            set { _Release_Shop_Name = value; }
        }
        /// <summary>
        /// 点击次数
        /// </summary>
        private int _Hits;
        /// <summary>
        /// A plain int with no bounds; this class never increments it, so counting views is left to
        /// whatever code assigns it.
        /// </summary>
        public int Hits
        {
            get { return _Hits; }
            set { _Hits = value; }
        }
        /// <summary>
        /// 是否要标红
        /// </summary>
        private string _Is_Highlight;
        /// <summary>
        /// The flag is kept as a string, not a bool, and its content is never checked; any value,
        /// including empty, is stored as given.
        /// </summary>
        public string Is_Highlight
        {
            get { if (_Is_Highlight == null) return string.Empty; return _Is_Highlight; }
            set { _Is_Highlight = value; }
        }
        /// <summary>
        /// 是否置顶
        /// </summary>
        private string _Is_SetTop;
        public string Is_SetTop
        {
            get { if (_Is_SetTop == null) return string.Empty; return _Is_SetTop; }
            set { _Is_SetTop = value; }
        }
        /// <summary>
        /// 状态
        /// </summary>
        private string _Status;
        /// <summary>
        /// Status and Row_State are separate strings with no link or validation between them.
        /// </summary>
        public string Status
        {
            get { if (_Status == null) return string.Empty; return _Status; }
            set { _Status = value; }
        }
        /// <summary>
        /// 最后一次编辑信息
        /// </summary>
        private string _Last_Edit_Log;
        /// <summary>
        /// A single string; each set replaces the previous value, so no history is kept here.
        /// </summary>
        public string Last_Edit_Log
        {
            get { if (_Last_Edit_Log == null) return string.Empty; return _Last_Edit_Log; }
            set { _Last_Edit_Log = value; }
        }
        /// <summary>
        /// 记录状态
        /// </summary>
        private string _Row_State;
        public string Row_State
        {
            get { if (_Row_State == null) return string.Empty; return _Row_State; }
            set { _Row_State = value; }
        }

        /// <summary>
        /// Every member is a value type or an immutable string, so changing a property on the copy
        /// never shows on the source. Example: with _Title null on the source, Title reads "" and
        /// the copy's _Title holds "" rather than null.
        /// </summary>
        public AnnouncementInfo Clone()
        {
            AnnouncementInfo cloneObj = new AnnouncementInfo();
            // A property added to the class must also be added to this list, or the copy will keep
            // that property's default.
            cloneObj.RID = this.RID;
            cloneObj.Announcement_Type = this.Announcement_Type;
            cloneObj.Title = this.Title;
            cloneObj.Content = this.Content;
            cloneObj.Create_Date = this.Create_Date;
            cloneObj.Create_Operator_Code = this.Create_Operator_Code;
            cloneObj.Create_Operator_Name = this.Create_Operator_Name;
            cloneObj.Release_Date = this.Release_Date;
            cloneObj.Release_Operator_Code = this.Release_Operator_Code;
            cloneObj.Release_Operator_Name = this.Release_Operator_Name;
            cloneObj.Release_Shop_Code = this.Release_Shop_Code;
            cloneObj.Release_Shop_Name = this.Release_Shop_Name;
            cloneObj.Hits = this.Hits;
            cloneObj.Is_Highlight = this.Is_Highlight;
            cloneObj.Is_SetTop = this.Is_SetTop;
            cloneObj.Status = this.Status;
            cloneObj.Last_Edit_Log = this.Last_Edit_Log;
            cloneObj.Row_State = this.Row_State;
            return cloneObj;
        }
    }
}
