/*
 * Serializable holder for a message signature and its position, both kept as free strings. The
 * getters map null to an empty string, and Clone copies values through them into a fresh instance.
 */
namespace PRINENOR.Modules.Plugins.SMS.Smscat.ClassLibrary.Model
{
	using System;

	/// <summary>
    /// 短信
	/// </summary>
	[Serializable]
	public class SettingInfo
	{
        #region 成员变量
        private string _Signature;
        private string _Signature_Position;
        #endregion

		#region 公共属性

		/// <summary>
		/// 消息签名
		/// </summary>
        public string Signature
		{
			set 
			{
                _Signature = value;
			}
			get 
			{ 
                // Returning empty instead of null lets callers concatenate or compare the
                // signature without a null check.
                if( _Signature == null )
                {
                    return string.Empty;
                }
                return _Signature; 
			}
		}
        /// <summary>
        /// 签名位置
        /// </summary>
        public string Signature_Position
        {
            set
            {
                _Signature_Position = value;
            }
            get
            {
                // The position is not validated, so any stored string, known or not, is returned
                // unchanged.
                if (_Signature_Position == null)
                {
                    return string.Empty;
                }
                return _Signature_Position;
            }
        }
		#endregion
	

		#region 复制一个新实体对象
		/// <summary>
		/// 克隆（复制）一个新实体对象
		/// </summary>
		/// <returns>新实体对象</returns>
		public SettingInfo Clone()
		{
            SettingInfo entity = new SettingInfo();
			// Copies through the getters, so the clone holds empty strings where the source held
			// null and is not an exact field copy.
			entity.Signature = Signature;
            entity.Signature_Position = Signature_Position;
			return entity;
		}
		#endregion
	}
}
