using System;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.Core.Config;

namespace PRINENOR.Modules.Shop.Core.DataAccess.Sale
{
    /// <summary>
    /// 退单(服务)申请 数据访问
    /// </summary>
    public class OrderRefund
    {
        private string SQL_GETLIST = "SELECT * FROM " + DBConfig.Tb_Prefix + "Shop_OrderRefund";

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                string sql = SQL_GETLIST + (string.IsNullOrEmpty(sqlFilter) ? "" : " WHERE " + sqlFilter)
                    + (string.IsNullOrEmpty(orderBy) ? "" : " ORDER BY " + orderBy);
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception("DAL.Sale.OrderRefund.GetDataList(...):" + e.Message);
            }
        }
    }
}
