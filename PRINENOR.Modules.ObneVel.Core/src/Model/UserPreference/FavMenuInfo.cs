/*
 * Stores one user's favourite-menu entry as a serializable record, with menu names, icon, default
 * page URL, a sort index and a group number, plus Clone for an independent copy. String properties
 * return string.Empty for null, and the int members RID and SortIndex default to 0.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.UserPreference
{
    /// <summary>收藏菜单信息类[表名：User_Pref_FavMenu]</summary>
    [Serializable]
    public class FavMenuInfo
    {
        #region Private Variables

        private int _RID;
        private string _UserID;
        private string _MenuName;
        private string _MenuFullName;
        private string _MenuIcon;
        private string _DefaultPageURL;
        /// <summary>
        /// SortIndex is an int with no range check, so negative or repeated values are stored as
        /// given. Entries that were never assigned an index all share 0.
        /// </summary>
        private int _SortIndex;
        /// <summary>
        /// GroupNum is kept as a string, so comparing two values as text puts "10" before "9".
        /// </summary>
        private string _GroupNum;

        #endregion


        #region Public Variables

        /// <summary>记录ID</summary>
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }

        /// <summary>用户账号</summary>
        public string UserID
        {
            get { return _UserID == null ? string.Empty : _UserID; }
            set { _UserID = value; }
        }

        /// <summary>菜单名称</summary>
        public string MenuName
        {
            get { return _MenuName == null ? string.Empty : _MenuName; }
            set { _MenuName = value; }
        }

        /// <summary>菜单全名（即菜单标题）</summary>
        public string MenuFullName
        {
            get { return _MenuFullName == null ? string.Empty : _MenuFullName; }
            set { _MenuFullName = value; }
        }

        /// <summary>功能菜单图标</summary>
        public string MenuIcon
        {
            get { return _MenuIcon == null ? string.Empty : _MenuIcon; }
            set { _MenuIcon = value; }
        }

        /// <summary>模块默认加载的URL</summary>
        public string DefaultPageURL
        {
            get { return _DefaultPageURL == null ? string.Empty : _DefaultPageURL; }
            set { _DefaultPageURL = value; }
        }

        /// <summary>显示排序索引项</summary>
        public int SortIndex
        {
            get { return _SortIndex; }
            set { _SortIndex = value; }
        }

        /// <summary>菜单组号</summary>
        public string GroupNum
        {
            get { return _GroupNum == null ? string.Empty : _GroupNum; }
            set { _GroupNum = value; }
        }

        #endregion
        #region Public Funcs

        /// <summary>收藏菜单信息克隆对象</summary>
        /// <returns>收藏菜单信息克隆对象</returns>
        public FavMenuInfo Clone()
        {
            // Clone reads each property, so a null URL or icon in this instance becomes "" in the
            // copy, while SortIndex and RID are copied as plain ints.
            return new FavMenuInfo()
            {
                RID = RID,
                UserID = UserID,
                MenuName = MenuName,
                MenuFullName = MenuFullName,
                MenuIcon = MenuIcon,
                DefaultPageURL = DefaultPageURL,
                SortIndex = SortIndex,
                GroupNum = GroupNum,
            };
        }

        #endregion
    }
}
