using System;
using System.Data;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Shop.Core.DataAccess;

namespace PRINENOR.Modules.Shop.Core.Business.Sale
{
    /// <summary>
    /// 配送方式（系统的配送方式表 va_ShippingWays）
    /// </summary>
    public partial class ShippingWay
    {
        private static readonly TableGateway<ShippingWayInfo> ways = new TableGateway<ShippingWayInfo>("ShippingWays", "Way_ID", false);

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            return ways.GetDataList(sqlFilter, orderBy);
        }
    }
}
