/*
 * Holds the Aliyun SMS credentials, AccessKeyId and AccessKeySecret, and the signature text. Each
 * getter returns an empty string in place of null, and Clone copies all three values into a new
 * object.
 */
using System;

namespace PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary.Models
{
    /// <summary>
    /// 设置对象实体类
    /// </summary>
    [Serializable]
	public class SettingInfo
	{        
		#region Model

        /// <summary>
        /// AccessKeyId
        /// </summary>
        private string _AccessKeyId;
        public string AccessKeyId
        {
            get
            {
                // Returns an empty string instead of null, so a key that was never assigned reads
                // as "" and needs no null check; the other two properties work the same way.
                if (_AccessKeyId == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _AccessKeyId; 
                }
            }
            set
            {
                // Null is stored unchanged; the conversion to an empty string happens only on
                // read.
                _AccessKeyId = value; 
            }
        }
        /// <summary>
        /// AccessKeySecret
        /// </summary>
        private string _AccessKeySecret;
        public string AccessKeySecret
        {
            get
            {
                if (_AccessKeySecret == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _AccessKeySecret; 
                }
            }
            set
            {
                _AccessKeySecret = value; 
            }
        }
        /// <summary>
        /// 签名
        /// </summary>
        private string _Signature;
        public string Signature
        {
            get
            {
                if (_Signature == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Signature; 
                }
            }
            set
            {
                _Signature = value; 
            }
        }

		#endregion Model
        
			
        /// <summary>
        /// 克隆
        /// </summary>
		public SettingInfo Clone()
		{
			SettingInfo tempInfo = new SettingInfo();
            // Copies through the getters, so null fields become empty strings in the copy; the
            // secret is copied too, so the clone carries the full credentials.
            tempInfo.AccessKeyId = this.AccessKeyId;
            tempInfo.AccessKeySecret = this.AccessKeySecret;
            tempInfo.Signature = this.Signature;

			return tempInfo;
		}

	}
}
