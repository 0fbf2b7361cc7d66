using System.Data;

namespace PRINENOR.Modules.Shop.Core.Business.Sale
{
    /// <summary>
    /// 退单(服务)申请
    /// </summary>
    public class OrderRefund
    {
        private DataAccess.Sale.OrderRefund dalObj = new DataAccess.Sale.OrderRefund();

        /// <summary>
        /// 退单申请列表（不分页）
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            return dalObj.GetDataList(sqlFilter, orderBy);
        }
    }
}
