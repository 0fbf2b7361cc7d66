/*
 * Serializable record of a payment factory's code and name. Its getters turn a null backing field
 * into string.Empty, so readers never get null. Clone builds a new instance by copying both values
 * through those getters.
 */
using System;

namespace PRINENOR.Modules.Payonline.Core.Models
{
    /// <summary>
    /// 类:支付厂商实体
    /// </summary>
    [Serializable]
    public class PaymentFactoryInfo
    {        
        #region 私有变量
        private string _Factory_Code;
        private string _Factory_Name;
        #endregion

        #region 实体属性
        /// <summary>
        /// 支付厂商编码
        /// </summary>
        public string Factory_Code
        {
            get 
            {
                // Only the getter maps null to empty; the setter stores null as given. Field-based
                // serialization of a [Serializable] type writes the raw null field.
                if (_Factory_Code == null)
                {
                    return string.Empty;
                }
                return _Factory_Code;
            }
            set { _Factory_Code = value;}
        }
        
        /// <summary>
        /// 支付厂商名称
        /// </summary>
        public string Factory_Name
        {
            get 
            {
                if (_Factory_Name == null)
                {
                    return string.Empty;
                }
                return _Factory_Name;
            }
            set { _Factory_Name = value;}
        }
        #endregion
        
        #region 实体克隆
        /// <summary>
        /// 实体克隆
        /// </summary>
        public PaymentFactoryInfo Clone()
        {
            // The copy reads through the getters, so a null code or name becomes string.Empty in
            // the clone, and the clone's fields do not always match the source's.
            PaymentFactoryInfo info = new PaymentFactoryInfo();
            
            info.Factory_Code = Factory_Code;
            info.Factory_Name = Factory_Name;
            
            return info;
        }
        #endregion
    }
}
