/*
 * Serializable holder for an SMS template's key, value and description. Each getter turns a null
 * field into an empty string, so readers never see null. Clone builds a new instance by copying
 * through those getters.
 */
namespace PRINENOR.Modules.Plugins.SMS.Smscat.ClassLibrary.Model
{
	using System;

	/// <summary>
    /// 短信模板
	/// </summary>
	[Serializable]
    public class SMSTemplateInfo
	{
		#region 成员变量
		private string _Template_Key;
		private string _Template_Value;
		private string _Template_Desc; 
		#endregion

		#region 公共属性

		/// <summary>
		/// Template_Key
		/// </summary>
		public string Template_Key
		{
			set 
			{
				_Template_Key = value;
			}
			get 
			{ 
				// Null and an explicitly stored empty string both read back as empty, so callers
				// cannot tell them apart.
				if( _Template_Key == null )
				{
					return string.Empty;
				}
				return _Template_Key; 
			}
		}

		/// <summary>
		/// Template_Value
		/// </summary>
		public string Template_Value
		{
			set 
			{
				_Template_Value = value;
			}
			get 
			{ 
				if( _Template_Value == null )
				{
					return string.Empty;
				}
				return _Template_Value; 
			}
		}

		/// <summary>
		/// Template_Desc
		/// </summary>
		public string Template_Desc
		{
			set 
			{
				_Template_Desc = value;
			}
			get 
			{ 
				if( _Template_Desc == null )
				{
					return string.Empty;
				}
				return _Template_Desc; 
			}
		}
        #endregion
	
		#region 复制一个新实体对象
		/// <summary>
		/// 克隆（复制）一个新实体对象
		/// </summary>
		/// <returns>新实体对象</returns>
        public SMSTemplateInfo Clone()
		{
            // Copies through the getters, so a null field in the source becomes an empty string in
            // the clone. The strings are immutable, so sharing them gives the copy no link to the
            // source.
            SMSTemplateInfo entity = new SMSTemplateInfo();
			entity.Template_Key = Template_Key;
			entity.Template_Value = Template_Value;
			entity.Template_Desc = Template_Desc;
			return entity;
		}
		#endregion
	}
}
