/*
 * Wraps the Northwind database for the drop-down demo pages. The constructor reads the connection
 * string once. Each method appends a caller-built clause to a fixed SELECT and runs it through
 * SqlHelper, so callers pass either an empty string or a full clause starting with WHERE.
 */
using System.Configuration;
using System.Data;


namespace DropDownFilter
{
    /// <summary>
    /// 访问数据库
    /// </summary>
    public class Northwind
    {
        string connStr;

        public Northwind()
        {
            // If the named connection string is missing from configuration, ConnectionStrings
            // returns null and this line throws NullReferenceException.
            this.connStr = ConfigurationManager.ConnectionStrings["NorthwindConnectionString"].ConnectionString;
        }


        #region Customers
        /// <summary>
        /// 获取总的记录数目
        /// </summary>
        /// <returns></returns>
        public int GetCustomerCount(string sqlCondition)
        {
            string sql = "SELECT COUNT(*) FROM Customers " + sqlCondition;
            return (int)SqlHelper.ExecuteScalar(this.connStr, CommandType.Text, sql);
        }


        /// <summary>
        /// 获取客户列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetCustomers(int currPage, int pageSize, string sqlCondition)
        {
            string sql = "SELECT * FROM Customers " + sqlCondition;
            // Turns the one-based page into a zero-based start row, which SqlHelper receives with
            // the page size: page 3 with size 50 gives 100, and page 1 gives 0.
            int startIndex = (currPage - 1) * pageSize;
            return SqlHelper.ExecuteDataset(connStr, CommandType.Text, sql, startIndex, pageSize).Tables[0];
        }


        #endregion


        #region Categories

        public DataTable GetCategories(int currPage, int pageSize, string sqlCondition)
        {
            string sql = "SELECT * FROM Categories " + sqlCondition;

            int startIndex = (currPage - 1) * pageSize;

            return SqlHelper.ExecuteDataset(connStr, CommandType.Text, sql, startIndex, pageSize).Tables[0];
        }
        #endregion
    }
}
