/*
 * Records one view of an announcement: which announcement, by its integer id, when it was viewed,
 * and who viewed it together with their shop. It follows the same pattern as the announcement
 * entity, with string getters that turn null into string.Empty and a Clone that copies each
 * property into a new instance.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.CorporateAffairs
{
    /// <summary>
    /// 资讯浏览日志表
    /// </summary>
    [Serializable]
    public class AnnouncementViewLogInfo
    {
        /// <summary>
        /// RID
        /// </summary>
        private int _RID;
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }
        /// <summary>
        /// 公告资讯表ID
        /// </summary>
        private int _Announcement_ID;
        /// <summary>
        /// Links to an announcement's RID by value only; nothing here checks that the id exists,
        /// and an unset link reads as 0.
        /// </summary>
        public int Announcement_ID
        {
            get { return _Announcement_ID; }
            set { _Announcement_ID = value; }
        }
        /// <summary>
        /// 浏览时间
        /// </summary>
        private DateTime _View_Date;
        /// <summary>
        /// Unset, this reads as DateTime.MinValue, since DateTime cannot be null.
        /// </summary>
        public DateTime View_Date
        {
            get { return _View_Date; }
            set { _View_Date = value; }
        }
        /// <summary>
        /// 浏览人编码
        /// </summary>
        private string _Operator_Code;
        public string Operator_Code
        {
            get { if (_Operator_Code == null) return string.Empty; return _Operator_Code; }
            set { _Operator_Code = value; }
        }
        /// <summary>
        /// 浏览人姓名
        /// </summary>
        private string _Operator_Name;
        public string Operator_Name
        {
            get { if (_Operator_Name == null) return string.Empty; return _Operator_Name; }
            set { _Operator_Name = value; }
        }
        /// <summary>
        /// 浏览人所属门店编码
        /// </summary>
        private string _Operator_Shop_Code;
        public string Operator_Shop_Code
        {
            get { if (_Operator_Shop_Code == null) return string.Empty; return _Operator_Shop_Code; }
            set { _Operator_Shop_Code = value; }
        }
        /// <summary>
        /// 浏览人所属门店名称
        /// </summary>
        private string _Operator_Shop_Name;
        public string Operator_Shop_Name
        {
            get { if (_Operator_Shop_Name == null) return string.Empty; return _Operator_Shop_Name; }
            set { _Operator_Shop_Name = value; }
        }

        /// <summary>
        /// All members are value types or strings, so the copy shares no mutable state with the
        /// source; null strings become empty strings on the copy.
        /// </summary>
        public AnnouncementViewLogInfo Clone()
        {
            AnnouncementViewLogInfo cloneObj = new AnnouncementViewLogInfo();
            cloneObj.RID = this.RID;
            cloneObj.Announcement_ID = this.Announcement_ID;
            cloneObj.View_Date = this.View_Date;
            cloneObj.Operator_Code = this.Operator_Code;
            cloneObj.Operator_Name = this.Operator_Name;
            cloneObj.Operator_Shop_Code = this.Operator_Shop_Code;
            cloneObj.Operator_Shop_Name = this.Operator_Shop_Name;
            return cloneObj;
        }
    }
}
