/*
 * Holds one per-user setting as a serializable key/value row, with an int RID and a Clone method.
 * Values are kept as strings whatever they mean. Each string getter returns string.Empty for null,
 * so a missing value and an empty one read the same.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.UserPreference
{
    /// <summary>通用设置信息类[表名：User_Pref_GeneralSetting]</summary>
    [Serializable]
    public class GeneralSettingInfo
    {
        #region Private Variables

        private int _RID;
        private string _UserID;
        private string _Item_Key;
        private string _Item_Value;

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

        /// <summary>设置项关键字</summary>
        public string Item_Key
        {
            get { return _Item_Key == null ? string.Empty : _Item_Key; }
            set { _Item_Key = value; }
        }

        /// <summary>用户设置项的值</summary>
        public string Item_Value
        {
            get { return _Item_Value == null ? string.Empty : _Item_Value; }
            set { _Item_Value = value; }
        }

        #endregion

        #region Public Funcs

        /// <summary>通用设置信息克隆对象</summary>
        /// <returns>通用设置信息克隆对象</returns>
        public GeneralSettingInfo Clone()
        {
            // Every member is a string or an int, so the copy is independent of the source; a null
            // Item_Value becomes "" in it.
            return new GeneralSettingInfo()
            {
                RID = RID,
                UserID = UserID,
                Item_Key = Item_Key,
                Item_Value = Item_Value,
            };
        }

        #endregion
    }
}
