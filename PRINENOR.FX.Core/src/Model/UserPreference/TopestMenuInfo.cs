/*
 * Holds one top-menu entry for a user, with names, icon, default page, sort position and group,
 * each stored in a private field behind a property. String getters turn null into string.Empty,
 * and RID and SortIndex read 0 until assigned. It matches FavMenuInfo field for field, but the two
 * types are unrelated, so converting one to the other means copying each property. Clone returns a
 * fresh instance built from the property values.
 */
#region System
using System;
#endregion

namespace PRINENOR.FX.Core.Model.UserPreference
{
    /// <summary>
    /// Description：[Tb_UserPre_TopestMenus]
    /// WritenDate：2014-05-19 13:49:04
    /// </summary>
    [Serializable]
    public class TopestMenuInfo
    {
        #region 内部变量
        private int _RID;
        private string _UserID;
        private string _MenuName;
        private string _MenuFullName;
        private string _MenuIcon;
        private string _DefaultPageURL;
        private int _SortIndex;
        private string _GroupNum;
        #endregion

        #region 公共属性

        public int RID
        {
            get { return this._RID; }
            set { this._RID = value; }
        }

        public string UserID
        {
            get { return this._UserID == null ? string.Empty : this._UserID; }
            set { this._UserID = value; }
        }

        public string MenuName
        {
            get { return this._MenuName == null ? string.Empty : this._MenuName; }
            set { this._MenuName = value; }
        }

        public string MenuFullName
        {
            get { return this._MenuFullName == null ? string.Empty : this._MenuFullName; }
            set { this._MenuFullName = value; }
        }

        public string MenuIcon
        {
            get { return this._MenuIcon == null ? string.Empty : this._MenuIcon; }
            set { this._MenuIcon = value; }
        }

        public string DefaultPageURL
        {
            // A null page URL reads as string.Empty, so a caller that navigates must check for
            // empty text, not null, to detect a missing page.
            get { return this._DefaultPageURL == null ? string.Empty : this._DefaultPageURL; }
            set { this._DefaultPageURL = value; }
        }

        public int SortIndex
        {
            get { return this._SortIndex; }
            set { this._SortIndex = value; }
        }

        public string GroupNum
        {
            get { return this._GroupNum == null ? string.Empty : this._GroupNum; }
            set { this._GroupNum = value; }
        }
        #endregion

        /// <summary>
        /// 深度复制：复制一个全新的对象
        /// </summary>
        public TopestMenuInfo Clone()
        {
            // Every copied member is an int or an immutable string, so the clone and the source
            // can be changed independently.
            TopestMenuInfo entity = new TopestMenuInfo();

            entity.RID = this.RID;
            entity.UserID = this.UserID;
            entity.MenuName = this.MenuName;
            entity.MenuFullName = this.MenuFullName;
            entity.MenuIcon = this.MenuIcon;
            entity.DefaultPageURL = this.DefaultPageURL;
            entity.SortIndex = this.SortIndex;
            entity.GroupNum = this.GroupNum;

            return entity;
        }
    }
}
