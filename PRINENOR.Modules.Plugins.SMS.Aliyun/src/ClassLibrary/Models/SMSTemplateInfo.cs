/*
 * Holds one SMS template row as four strings (key, value, description and ID) whose getters never
 * return null, plus a Clone that copies all four into a new instance.
 */
using System;

namespace PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary.Models
{
    /// <summary>
    /// SMSTemplate对象实体类
    /// </summary>
    [Serializable]
	public class SMSTemplateInfo
	{        
        #region Model
		/// <summary>
		/// Template_Key
		/// </summary>
		private string _Template_Key;
		public string Template_Key
		{
		    get
		    {
                // A null backing field reads as an empty string, so callers can use the value
                // without a null check; the other three properties follow the same pattern.
                if (_Template_Key == null)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return _Template_Key;
                    }
            }
            set
            { 
                // Null is stored as given; only the getter turns it into an empty string.
                _Template_Key=value; 
            }
		}
		/// <summary>
		/// Template_Value
		/// </summary>
		private string _Template_Value;
		public string Template_Value
		{
		    get
		    {
                if (_Template_Value == null)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return _Template_Value;
                    }
            }
            set
            { 
                _Template_Value=value; 
            }
		}
		/// <summary>
		/// Template_Desc
		/// </summary>
		private string _Template_Desc;
		public string Template_Desc
		{
		    get
		    {
                if (_Template_Desc == null)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return _Template_Desc;
                    }
            }
            set
            { 
                _Template_Desc=value; 
            }
		}
		/// <summary>
		/// Template_ID
		/// </summary>
		private string _Template_ID;
		public string Template_ID
		{
		    get
		    {
                if (_Template_ID == null)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return _Template_ID;
                    }
            }
            set
            { 
                _Template_ID=value; 
            }
		}
		#endregion Model
        
			
        /// <summary>
        /// 克隆
        /// </summary>
		public SMSTemplateInfo Clone()
		{
			SMSTemplateInfo tempInfo = new SMSTemplateInfo();
			// Copies through the getters, so a null field in the source becomes an empty string in
			// the clone. For example, cloning a new instance gives four fields that hold "" rather
			// than null, which read the same but serialize differently.
			tempInfo.Template_Key = this.Template_Key;
			tempInfo.Template_Value = this.Template_Value;
			tempInfo.Template_Desc = this.Template_Desc;
			tempInfo.Template_ID = this.Template_ID;

			return tempInfo;
		}
				
	}
}
