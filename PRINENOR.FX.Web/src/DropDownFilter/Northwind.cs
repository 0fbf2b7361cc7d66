/*
 * Runs raw SQL text against the Northwind tables through SqlHelper. Each query appends a condition
 * built by the caller after its SELECT, and the paged queries also pass a row offset and a page
 * size.
 */
using System.Data;
using System.Configuration;
using System.Data.SqlClient;

namespace DropDownFilter
{
    /// <summary>
    /// Summary description for Northwind
    /// </summary>
    public class Northwind
    {
        private string connStr;
        public Northwind()
        {
            // Reads the named connection string once per instance; if that entry is absent, the
            // indexer returns null and this line throws.
            connStr = ConfigurationManager.ConnectionStrings["NorthwindConnectionString"].ConnectionString;
        }

        /// <summary>
        /// 查询结果行数
        /// </summary>
        /// <param name="sqlCondition"></param>
        /// <returns></returns>
        public int GetCustomerCount(string sqlCondition)
        {
             string SQL = "";
             SQL += "SELECT COUNT(*) FROM Customers ";
             // The condition follows the table name directly, so it must be empty or begin with a
             // clause such as WHERE.
             SQL += sqlCondition;
            return (int)SqlHelper.ExecuteScalar(connStr, CommandType.Text, SQL);
        }

        public DataTable GetCustomers(int currPage, int pageSize, string sqlCondition)
        {
            string SQL = "";
            SQL += "SELECT * FROM Customers ";
            SQL += sqlCondition;
            // Offset of the page's first row: page 3 with a size of 50 gives (3 - 1) * 50 = 100.
            int size = (currPage - 1) * pageSize;
            return SqlHelper.ExecuteDataset(connStr, CommandType.Text, SQL, size, pageSize).Tables[0];
        }

        public DataTable GetCategories(int currPage, int pageSize, string sqlCondition)
        {
            string SQL = "";
            SQL += "SELECT * FROM Categories ";
            SQL += sqlCondition;
            int size = (currPage - 1) * pageSize;
            return SqlHelper.ExecuteDataset(connStr, CommandType.Text, SQL, size, pageSize).Tables[0];
        }
    }
}
