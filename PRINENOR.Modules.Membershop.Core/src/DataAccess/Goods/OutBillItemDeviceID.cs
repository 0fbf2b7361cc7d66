/*
 * Reads and writes rows of the prefixed ChargeItem_Out_Items_DeviceIDs table, each linking an
 * ItemID to a DeviceID string under the integer key RID. Insert runs on a caller-supplied
 * transaction, and one GetDataList overload does too; the other members open their own connection.
 * The SQL texts are instance fields built from the static table prefix. Entities become
 * SqlParameter arrays through GetParameters on the way in, and DataRows become entities through
 * ConvertDataRowToEntity on the way out. Every database failure is rethrown as a plain Exception
 * whose message is a method tag plus the original message.
 */
using System;
using PRINENOR.Utils;
using System.Data.SqlClient;
using System.Data;

using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Goods;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Goods
{
    /// <summary>
    /// Derives from DAOBase, which is where the unqualified ConnectionString used by the paged and
    /// count queries must come from, since this class does not declare one.
    /// </summary>
    public class OutBillItemDeviceID : DAOBase
    {
        private const string CODE_PATH = "DAL.In\"illItemDeviceID.";
        /// <summary>
        /// Holds the parameter array last built by Insert or Update, so those two calls share this
        /// instance state.
        /// </summary>
        private SqlParameter[] parms;

        #region 方法：增加一 数据

        /// <summary>
        ///  增加一 数据
        /// </summary>
        /// <returns>增加是否成功</returns>
        public bool Insert(BillItemDeviceIDInfo entity,            SqlTransaction trans)
        {
            try
            {
                // GetParameters also binds @RID, but SQL_INSERT names only ItemID and DeviceID, so
                // the insert never sets RID.
                parms = GetParameters(entity);

                int affectedRowCnt = SQLHelper.ExecuteNonQuery(trans,
                    CommandType.Text, SQL_INSERT, parms);
                return affectedRowCnt > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // Only the original message is carried into the new exception; the original
                // exception object is not attached as the inner exception.
                throw new Exception("DAL.InBillItemDeviceID.Insert(...):" + ex.Message);
            }
        }

        #endregion

        #region 方法：删除一 数据

        /// <summary>
        ///  删除一 数据。
        /// </summary>
        /// <returns>删除是否成功</returns>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] Key_parms = GetKeyParameter(rID);

                int affectedRowCnt = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,
                    CommandType.Text, SQL_DELETE, Key_parms);

                return affectedRowCnt > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.InBillItemDeviceID.Delete(...):" + ex.Message);
            }
        }
        #endregion

        #region 方法：更新一 数据

        /// <summary>
        ///  更新一 数据
        /// </summary>
        /// <returns>更新是否成功</returns>
        public bool Update(BillItemDeviceIDInfo entity)
        {
            try
            {
                parms = GetParameters(entity);

                int affectedRowCnt = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,
                    CommandType.Text, SQL_UPDATE, parms);
                return affectedRowCnt > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.InBillItemDeviceID.Update(...):" + ex.Message);
            }
        }
        #endregion

        #region 方法：判断是否存在该记录

        /// <summary>
        /// 判断是否存在该记录
        /// </summary>
        /// <returns></returns>
        public bool ExistsByID(int rID)
        {
            bool returnValue = false;
            try
            {
                SqlParameter[] Key_parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString,
                    CommandType.Text, SQL_EXISTS_BY_ID, Key_parms);

                if (dr.Read())
                {
                    returnValue = true;
                }
                dr.Close();

                return returnValue;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.InBillItemDeviceID.ExistsByID(...):" + ex.Message);
            }
        }
        #endregion

        #region 方法：获取数据列表

        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="sqlFilter">查询过滤条件(sql语句中where后面的部分)</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns>返回获取的数据集</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter becomes an empty string, so the checks below and the IsNullOrEmpty
            // test can run without null checks.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The method adds its own "WHERE 1=1 AND", so a filter that began with WHERE or AND
            // would produce invalid SQL. The check ignores case and leading or trailing spaces.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string strSql = SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // For example, a filter of "ItemID=5" with orderBy "RID DESC" gives "SELECT * FROM
                // <prefix>ChargeItem_Out_Items_DeviceIDs WHERE 1=1 AND ItemID=5 ORDER BY RID
                // DESC".
                strSql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet newDs = SQLHelper.ExecuteDataset(DBConfig.ConnectionString,
                    CommandType.Text, strSql);
                // Only the first table of the returned DataSet is used.
                return newDs.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.InBillItemDeviceID.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表（在事务中）
        /// </summary>
        /// <param name="sqlFilter">查询过滤条件(sql语句中where后面的部分)</param>
        /// <param name="orderBy">排序字段</param>
        /// <param name="trans">事务</param>
        /// <returns>返回获取的数据集</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy, SqlTransaction trans)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string strSql = SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                strSql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet newDs = SQLHelper.ExecuteDataset(trans, CommandType.Text, strSql);
                return newDs.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.InBillItemDeviceID.GetDataList(...):" + ex.Message);
            }
        }

        #region 方法：分页获取数据列表

        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">查询过滤条件(sql语句中where后面的部分)</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns>返回获取的数据集</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            SqlParameter[] Pager_parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar, Tb_Prefix + "ChargeItem_Out_Items_DeviceIDs"),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar, sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar, "RID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar, orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int, currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int, pageSize)
            };

            try
            {
                // Unlike the text queries, this uses the inherited ConnectionString rather than
                // DBConfig.ConnectionString.
                DataSet newDs = SQLHelper.ExecuteDataset(ConnectionString,
                    CommandType.StoredProcedure, PRO_GETLIST, Pager_parms);

                return newDs.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.InBillItemDeviceID.GetDataList(...):" + ex.Message);
            }
        }

        #endregion

        #region 方法：获取特定查询条件下数据列表的总数量

        /// <summary>
        /// 获取特定查询条件下数据列表的总数量
        /// </summary>
        /// <param name="sqlFilter">查询过滤条件(sql语句中where后面的部分)</param>
        /// <returns>满足查询条件的数据总数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            // The filter checks here sit inside the try, so their messages come back wrapped with
            // the GetDataListCnt tag, unlike in the list methods.
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");

                }
                else if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

                }

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // This adds WHERE directly, without 1=1. A filter of "ItemID=5" gives "SELECT
                    // COUNT(*) FROM <prefix>ChargeItem_Out_Items_DeviceIDs WHERE ItemID=5", and an
                    // empty filter counts every row.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                string strSql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) returns a SQL int, so the scalar unboxes straight to int.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.InBillItemDeviceID.GetDataListCnt(...):" + ex.Message);
            }
        }

        #endregion

        #region 方法：获取前N条数据

        /// <summary>
        /// 获取前N条数据
        /// </summary>
        /// <param name="topNum">获取前N条数据</param>
        /// <param name="sqlFilter">查询过滤条件(sql语句中where后面的部分)</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns>返回数据集</returns>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");


            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");


            }

            // topNum is formatted into the TOP clause, so 10 gives "SELECT TOP 10 * FROM
            // <prefix>ChargeItem_Out_Items_DeviceIDs". Filter and order are then appended as in
            // GetDataList.
            string strSql = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                strSql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet newDs = SQLHelper.ExecuteDataset(DBConfig.ConnectionString,
                    CommandType.Text, strSql);

                return newDs.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.InBillItemDeviceID.GetTopXDataList(...):" + ex.Message);
            }
        }

        #endregion

        #endregion

        #region 私有方法：获取 SqlParameter 数组

        /// <summary>
        /// 获取 SqlParameter 数组
        /// </summary>
        /// <param name="entity"> 对象。</param>
        /// <returns></returns>
        private SqlParameter[] GetParameters(BillItemDeviceIDInfo entity)
        {
            return new SqlParameter[]{
                SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
                SQLHelper.MakeInParam("@ItemID", SqlDbType.Int, entity.ItemID),
                SQLHelper.MakeInParam("@DeviceID", SqlDbType.VarChar, entity.DeviceID)
            };
        }

        private SqlParameter[] GetKeyParameter(int rID)
        {
            return new SqlParameter[]{
                SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
            };
        }

        #endregion

        #region 方法：将DataRow转换为 对象

        /// <summary>
        ///  将DataRow转换为 对象
        /// </summary>
        public BillItemDeviceIDInfo ConvertDataRowToEntity(DataRow row)
        {
            BillItemDeviceIDInfo entity = new BillItemDeviceIDInfo();

            if (row["RID"] != DBNull.Value)
                entity.RID = Convert.ToInt32(row["RID"]);

            if (row["ItemID"] != DBNull.Value)
                entity.ItemID = Convert.ToInt32(row["ItemID"]);

            if (row["DeviceID"] != DBNull.Value)
                entity.DeviceID = row["DeviceID"].ToString();

            return entity;
        }

        #endregion

        #region SQL语句

        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "ChargeItem_Out_Items_DeviceIDs" +
                    "(" +
                        "ItemID," +
                        "DeviceID" +
                    ")VALUES(" +
                        "@ItemID," +
                        "@DeviceID" +
                    ")";

        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "ChargeItem_Out_Items_DeviceIDs WHERE RID=@RID";

        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "ChargeItem_Out_Items_DeviceIDs SET " +
                   "RID=@RID," +
                   "ItemID=@ItemID," +
                   "DeviceID=@DeviceID" +
                   " WHERE RID=@RID";

        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Out_Items_DeviceIDs WHERE RID=@RID";

        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Out_Items_DeviceIDs WHERE RID=@RID";

        /// <summary>
        /// Ends in "WHERE ", so any use must append a condition.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Out_Items_DeviceIDs WHERE ";

        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Out_Items_DeviceIDs";

        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "ChargeItem_Out_Items_DeviceIDs";

        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "ChargeItem_Out_Items_DeviceIDs";

        /// <summary>
        /// Names the paging stored procedure with the same table prefix.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        /// <summary>
        /// Static fields are initialized before instance fields, so the prefix is already read from
        /// DBConfig when the SQL strings above are built for each new instance.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
    }
}
