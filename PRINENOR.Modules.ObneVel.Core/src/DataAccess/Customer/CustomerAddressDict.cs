/*
 * Gives SQL Server access to CustomerAddress_Dict, where each row holds a shop code and name, an
 * address and its Input_Code. It inserts, updates and hard-deletes by RID, checks whether a shop
 * code plus address already exists, loads one row, and returns top-N, full, paged and counted
 * lists. SQL strings are built per instance from the static table prefix and run through SQLHelper
 * with named parameters. Each call passes only a connection string, so nothing shares a
 * transaction. The list and count methods take a bare condition and reject one that starts with
 * WHERE or AND. Database errors inside each try are rethrown as a plain Exception whose message
 * starts with CODE_PATH.
 */
using System;
using System.Data;
using PRINENOR.Utils;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.Customer;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Customer
{
    /// <summary>
    /// 客户地址库(CustomerAddressDict)数据访问层
    /// </summary>
    public class CustomerAddressDict : DAOBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CustomerAddressDict()
		{
			
		}

        /// <summary>
        /// Each method appends its own name to this prefix. Insert, for example, produces
        /// "DAL.CustomerAddressDict.CustomerAddressDict.Insert(...):" followed by the original
        /// message.
        /// </summary>
        private const string CODE_PATH = "DAL.CustomerAddressDict.";

        /// <summary>
        /// Insert and Update overwrite this array. Delete, Exists, GetEntity and the paged
        /// GetDataList declare a local array of the same name instead.
        /// </summary>
        private SqlParameter[] parms;

        /// <summary>
        /// The field is static, so it holds DBConfig's prefix by the time the instance SQL strings
        /// below read it.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;


		#region SQL语句定义区


		//增
		private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "CustomerAddress_Dict(Shop_Code,Shop_Name,Address,Input_Code)VALUES(@Shop_Code,@Shop_Name,@Address,@Input_Code)";
		//删
		private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "CustomerAddress_Dict WHERE RID=@RID";
		//改
		private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "CustomerAddress_Dict SET Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Address=@Address,Input_Code=@Input_Code WHERE RID=@RID";
		//查
		private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "CustomerAddress_Dict WHERE RID=@RID";

        /// <summary>
        /// The row must match on both shop code and address. The same address stored under a
        /// different shop does not count as existing.
        /// </summary>
        private string SQL_EXISTS = "SELECT * FROM " + Tb_Prefix + "CustomerAddress_Dict WHERE Shop_Code=@Shop_Code AND Address=@Address";

		/// <summary>
		/// GetTopXDataList fills {0} through string.Format before it appends any WHERE or ORDER BY.
		/// </summary>
		private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix +  "CustomerAddress_Dict";

		private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "CustomerAddress_Dict";
		private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "CustomerAddress_Dict";

        /// <summary>
        /// Same paging procedure as used for announcements, called by the paged GetDataList.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

		#region 操作方法
		
        /// <summary>
        /// 向表CustomerAddress_Dict插入一条记录
        /// </summary>
		/// <param name="entity">CustomerAddressDictInfo实体</param>
        /// <returns>成功时返回true,否则返回false</returns>
        public bool Insert(CustomerAddressDictInfo entity)
        {
            try
            {
                // GetParameters also supplies @RID, which SQL_INSERT never references.
                parms = GetParameters(entity);
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                return (rowsAffected > 0 ? true : false);
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.Insert(...):" + exp.Message);
            }
        }


        /// <summary>
        /// 删除表CustomerAddress_Dict的记录
        /// </summary>
        /// <param name="rID"></param>
        /// <returns>成功时返回true,否则返回false</returns>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID); 
                // This is a hard DELETE, so the row is gone, unlike the Row_State marking in
                // Announcement. The method returns false when no row has this RID.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return (rowsAffected > 0 ? true : false);
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.Delete(...):" + exp.Message);
            }
        }


        /// <summary>
        /// 修改表CustomerAddress_Dict中的记录
        /// </summary>
		/// <param name="entity">CustomerAddressDictInfo实体</param>
        /// <returns>成功时返回true,否则返回false</returns>
        public bool Update(CustomerAddressDictInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
				// entity.RID selects the row. All four data columns are overwritten, so pass a
				// fully loaded entity.
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return (rowsAffected > 0 ? true : false);
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.Update(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 检测指定门店编号及地址在CustomerAddress_Dict表中是否已存在
        /// </summary>
        public bool Exists(string shopCode,string address)
        {

            bool exists = false;
            try
            {
                // Both values are compared with plain SQL equality, so the result follows the
                // column collation for case and trailing spaces.
                SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode),
                    SQLHelper.MakeInParam("@Address",SqlDbType.VarChar,address)
                };

                SqlDataReader objDR = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS, parms);
                // One returned row is enough to return true; no column is read.
                if (objDR.Read())
                {
                    exists = true;
                }
                objDR.Close();
                return exists;
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.ExistsByName(...):" + exp.Message);
            }
        }

		
		/// <summary>
        /// 从表CustomerAddress_Dict中取出实体对象
        /// </summary>
		/// <param name="rID"></param>
        /// <returns>CustomerAddressDictInfo实体</returns>
        public CustomerAddressDictInfo GetEntity(int rID)
        {
            // The entity is created before the query, so an unknown rID returns this blank
            // instance, not null.
            CustomerAddressDictInfo entity = new CustomerAddressDictInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader objDR = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (objDR.Read())
                {
                    // Convert.ToInt32 throws if RID is NULL. The string columns use ToString,
                    // which turns NULL into an empty string.
                    entity.RID = Convert.ToInt32(objDR["RID"]);
                    entity.Shop_Code = objDR["Shop_Code"].ToString();
                    entity.Shop_Name = objDR["Shop_Name"].ToString();
                    entity.Address = objDR["Address"].ToString();
                    entity.Input_Code = objDR["Input_Code"].ToString();
                }
                objDR.Close();
                return entity;
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.GetEntity(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取指定记录条数的数据列表
        /// </summary>
        /// <param name="topNum">指定前N条记录</param>
        /// <param name="sqlFilter">查询过滤字符串</param>
        /// <param name="orderBy">排序字符串</param>
        /// <returns>返回前N条记录</returns>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {

            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

            // Trimming and upper-casing make the check ignore case and leading spaces. " and
            // Address like '%x%'" is rejected.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();

            // These checks run before the try, so their messages reach the caller without the
            // CODE_PATH prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }

            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The local variable shadows the field, and this. reads the unformatted template.
            // Example: topNum 5 gives SELECT TOP 5 * FROM <prefix>CustomerAddress_Dict. 0 returns
            // no rows, and SQL Server rejects a negative number.
            string SQL_GET_TOPX_LIST = string.Format(this.SQL_GET_TOPX_LIST, topNum.ToString());

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // TOP is applied after WHERE and ORDER BY. With topNum 5 and orderBy "RID DESC",
                // the five highest matching RIDs come back.
                SQL_GET_TOPX_LIST += " WHERE 1=1 AND " + sqlFilter;
            }

            if (!string.IsNullOrEmpty(orderBy))
            {
                SQL_GET_TOPX_LIST += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet objDs = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, SQL_GET_TOPX_LIST, parms);
                return objDs.Tables[0];
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetTopXDataList(...):" + exp.Message);
            }
        }


        /// <summary>
        /// 返回CustomerAddress_Dict表中按指定条件、排序方式SQL过滤的记录列表
        /// </summary>
		/// <param name="sqlFilter">SQL过滤条件</param>
        /// <param name="orderBy">排序方式</param>
		/// <returns>返回过滤后的数据集</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

            string sqlFilterUpper = sqlFilter.ToUpper().Trim();

            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }

            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The local variable shadows the field; this. reads the plain SELECT text.
            string SQL_GETLIST = this.SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Example: "Shop_Code='S01'" gives SELECT * FROM <prefix>CustomerAddress_Dict
                // WHERE 1=1 AND Shop_Code='S01'. An empty filter returns every row.
                SQL_GETLIST += " WHERE 1=1 AND " + sqlFilter;
            }

            if (!string.IsNullOrEmpty(orderBy))
            {
                SQL_GETLIST += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet objDs = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, SQL_GETLIST, parms);
                return objDs.Tables[0];
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.GetDataList(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 按指定条件获取分页数据集
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">SQL过滤条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>返回过滤后的数据集</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

			string sqlFilterUpper = sqlFilter.ToUpper().Trim();

            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }

            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The procedure gets the prefixed table name, RID as the key column, and the bare
            // filter. The page numbers pass through unchanged, so their numbering is whatever
            // Pager201301 expects.
            SqlParameter[] parms = new SqlParameter[]{
                                                      SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "CustomerAddress_Dict"),
                                                      SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                                                      SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                                                      SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                                                      SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                                                      SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
                                                      };

            try
            {
                // This call uses the inherited ConnectionString property, where most methods here
                // use DBConfig.ConnectionString.
                DataSet objDs = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return objDs.Tables[0];
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.GetDataList(...):" + exp.Message);
            }
        }


        /// <summary>
        /// 按指定排序方式SQL过滤的记录数
        /// </summary>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {

                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

                string sqlFilterUpper = sqlFilter.ToUpper().Trim();

                // Here the prefix check runs inside the try, so its message reaches the caller
                // wrapped with CODE_PATH.
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }

                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                // No 1=1 is added here. "Shop_Code='S01'" becomes "WHERE Shop_Code='S01'", and an
                // empty filter counts every row.
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }

                string SQL_GETLIST_CNT = this.SQL_GETLIST_CNT + " " + sqlFilter;

                // SQL Server returns COUNT(*) as an int, so the unboxing cast holds. No parameters
                // are sent.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, SQL_GETLIST_CNT);
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.GetDataListCnt(...):" + exp.Message);
            }
        }
        
        #endregion

        #region 参数集合
  
		/// <summary>
        /// 生成操作字段的参数集合
        /// </summary>
		/// <param name="entity">CustomerAddressDictInfo实体</param>
        /// <returns>SqlParameter数组</returns>
        private SqlParameter[] GetParameters(CustomerAddressDictInfo entity)
        {
            // Builds five named parameters. UPDATE uses @RID in its WHERE clause, and INSERT
            // leaves it unused.
            return new SqlParameter[]{
										   SQLHelper.MakeInParam("@RID",  SqlDbType.Int,entity.RID),
										   SQLHelper.MakeInParam("@Shop_Code",  SqlDbType.VarChar,entity.Shop_Code),
										   SQLHelper.MakeInParam("@Shop_Name",  SqlDbType.VarChar,entity.Shop_Name),
										   SQLHelper.MakeInParam("@Address",  SqlDbType.VarChar,entity.Address),
										   SQLHelper.MakeInParam("@Input_Code",  SqlDbType.VarChar,entity.Input_Code)			
										 };

        }
        
		/// <summary>
        /// 生成操作关键字字段的参数集合
        /// </summary>
        /// <param name="rID"></param>
        /// <returns>SqlParameter数组</returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Delete and GetEntity share this single @RID parameter.
            return new SqlParameter[]{
										  SQLHelper.MakeInParam("@RID",  SqlDbType.Int,rID)
									  };
        }

        #endregion
        

    }
}
