/*
 * Stores one user setting as a key and value pair tied to a UserID, each kept in a private field
 * behind a property. String getters return string.Empty in place of null, so a missing value and
 * an empty one read the same. Clone copies the four properties into a new instance.
 */
#region System
using System;
#endregion

namespace PRINENOR.FX.Core.Model.UserPreference
{
    /// <summary>
    /// Description：[Tb_UserPre_GeneralSettings]
    /// WritenDate：2014-05-05 11:03:00
    /// </summary>
    [Serializable]
    public class GeneralSettingInfo
    {
        #region 内部变量
        private int _RID;
        private string _UserID;
        private string _Item_Key;
        private string _Item_Value;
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

        public string Item_Key
        {
            get { return this._Item_Key == null ? string.Empty : this._Item_Key; }
            set { this._Item_Key = value; }
        }

        public string Item_Value
        {
            // The value is plain text, so a typed setting has to be parsed by whoever reads it.
            get { return this._Item_Value == null ? string.Empty : this._Item_Value; }
            set { this._Item_Value = value; }
        }
        #endregion

        /// <summary>
        /// 深度复制：复制一个全新的对象
        /// </summary>
        public GeneralSettingInfo Clone()
        {
            GeneralSettingInfo entity = new GeneralSettingInfo();

            entity.RID = this.RID;
            entity.UserID = this.UserID;
            entity.Item_Key = this.Item_Key;
            entity.Item_Value = this.Item_Value;

            return entity;
        }
    }
}
