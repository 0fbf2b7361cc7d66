/*
 * Serializable description of one payment interface: the factory it belongs to, its identifier and
 * name, three URLs for configuration, payment and refund handling, a status and a description.
 * Every property is a string whose getter returns string.Empty when its backing field is null,
 * while setters store whatever they are given. Clone creates a new instance and copies all eight
 * properties through those getters.
 */
using System;

namespace PRINENOR.Modules.Payonline.Core.Models
{
    /// <summary>
    /// 类:可用支付接口定义
    /// </summary>
    [Serializable]
    public class PaymentInterfaceInfo
    {        
        #region 私有变量
        /// <summary>
        /// Backing fields stay null until set, and the null-to-empty mapping happens only on read.
        /// A freshly constructed instance therefore reports empty strings for all eight properties.
        /// </summary>
        private string _Factory_Code;
        private string _Interface_ID;
        private string _Interface_Name;
        private string _Interface_ConfigPage_URL;
        private string _Interface_OrderPay_URL;
        private string _Interface_Refund_URL;
        private string _Interface_Status;
        private string _Interface_Desc;
        #endregion

        #region 接口属性
        /// <summary>
        /// 支付厂商编码
        /// </summary>
        public string Factory_Code
        {
            // Factory_Code carries the same name as PaymentFactoryInfo.Factory_Code, but nothing
            // in this class checks that the code exists there.
            get 
            {
                if (_Factory_Code == null)
                {
                    return string.Empty;
                }
                return _Factory_Code;
            }
            set { _Factory_Code = value;}
        }
        
        /// <summary>
        /// 支付接口标识
        /// </summary>
        public string Interface_ID
        {
            get 
            {
                if (_Interface_ID == null)
                {
                    return string.Empty;
                }
                return _Interface_ID;
            }
            set { _Interface_ID = value;}
        }
        
        /// <summary>
        /// 支付接口名称
        /// </summary>
        public string Interface_Name
        {
            get 
            {
                if (_Interface_Name == null)
                {
                    return string.Empty;
                }
                return _Interface_Name;
            }
            set { _Interface_Name = value;}
        }
        
        /// <summary>
        /// 接口参数配置页面url
        /// </summary>
        public string Interface_ConfigPage_URL
        {
            // The URL properties are plain strings with no format check. An unset URL reads as an
            // empty string rather than null, so a caller checking for null never sees it.
            get 
            {
                if (_Interface_ConfigPage_URL == null)
                {
                    return string.Empty;
                }
                return _Interface_ConfigPage_URL;
            }
            set { _Interface_ConfigPage_URL = value;}
        }
        
        /// <summary>
        /// 支付请求处理url
        /// </summary>
        public string Interface_OrderPay_URL
        {
            get 
            {
                if (_Interface_OrderPay_URL == null)
                {
                    return string.Empty;
                }
                return _Interface_OrderPay_URL;
            }
            set { _Interface_OrderPay_URL = value;}
        }

        /// <summary>
        /// 退款请求处理url
        /// </summary>
        public string Interface_Refund_URL
        {
            get 
            {
                if (_Interface_Refund_URL == null)
                {
                    return string.Empty;
                }
                return _Interface_Refund_URL;
            }
            set { _Interface_Refund_URL = value;}
        }

        /// <summary>
        /// 接口状态
        /// 正常/维护
        /// </summary>
        public string Interface_Status
        {
            // No check limits the status to the two values named above. Any string is accepted,
            // and an unset status reads as empty.
            get 
            {
                if (_Interface_Status == null)
                {
                    return string.Empty;
                }
                return _Interface_Status;
            }
            set { _Interface_Status = value;}
        }
        
        /// <summary>
        /// 描述
        /// </summary>
        public string Interface_Desc
        {
            get 
            {
                if (_Interface_Desc == null)
                {
                    return string.Empty;
                }
                return _Interface_Desc;
            }
            set { _Interface_Desc = value;}
        }
        #endregion
        
        #region 实体克隆
        /// <summary>
        /// 实体克隆
        /// </summary>
        public PaymentInterfaceInfo Clone()
        {
            // The clone reads every value through the getters, so nulls in the source become
            // string.Empty in the copy. Strings are immutable, so sharing them between source and
            // copy cannot let one change the other.
            PaymentInterfaceInfo info = new PaymentInterfaceInfo();
            
            info.Factory_Code = Factory_Code;
            info.Interface_ID = Interface_ID;
            info.Interface_Name = Interface_Name;
            info.Interface_ConfigPage_URL = Interface_ConfigPage_URL;
            info.Interface_OrderPay_URL = Interface_OrderPay_URL;
            info.Interface_Refund_URL = Interface_Refund_URL;
            info.Interface_Status = Interface_Status;
            info.Interface_Desc = Interface_Desc;
            
            return info;
        }
        #endregion
    }
}
