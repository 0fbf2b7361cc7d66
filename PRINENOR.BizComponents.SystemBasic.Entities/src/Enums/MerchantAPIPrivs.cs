using System.Data.Common;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Enums
{
    /// <summary>
    /// 商家API权限
    /// </summary>
    public class MerchantAPIPrivs
    {

        /// <summary>
        /// 只读
        /// </summary>
        public const string READ = "1";

        /// <summary>
        /// 可读可写
        /// </summary>
        public const string WRITE = "2";
    }
}
