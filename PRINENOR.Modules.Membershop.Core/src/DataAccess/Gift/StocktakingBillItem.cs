/*
 * Reads and writes rows of the prefixed Gift_Stocktaking_Items table, where each row belongs to a
 * master record through MasterID and holds Account_Quantity and Real_Quantity. Writes build their
 * parameters with GetParameters or GetKeyParameter and run through SQLHelper. Insert only runs
 * inside a transaction the caller supplies, while Delete, Update and UpdateRealQuantity each run
 * on DBConfig.ConnectionString outside any transaction. List reads add caller-supplied filter and
 * order text to fixed SELECT strings. ConvertDataRowToEntity turns the returned rows back into
 * StocktakingBillItemInfo objects. Every failure is rethrown as a plain Exception whose message
 * starts with CODE_PATH and the method name.
 */
using System;
using System.Web;
using System.Data;
using PRINENOR.Utils;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
namespace PRINENOR.Modules.Membershop.Core.DataAccess.Gift
{   
	/// <summary>
	/// StocktakingBillItem数据访问层
	/// </summary>
	public class StocktakingBillItem : DAOBase
    {
        #region Private Fileds
        /// <summary>
        /// Start of every rethrown message, followed by the method name and the inner message, e.g.
        /// "DAL.StocktakingBillItem.Delete(...):" plus the server's text.
        /// </summary>
        private const string CODE_PATH = "DAL.StocktakingBillItem.";
        /// <summary>
        /// Read once when the type is initialised; every SQL string below is built from it, so a
        /// later change in DBConfig.Tb_Prefix is not seen by this class.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// Shared by Insert, Update and UpdateRealQuantity, and each call replaces it; the read and
        /// delete methods use local arrays of the same name instead.
        /// </summary>
        private SqlParameter[] parms;
        #endregion

        #region SQL
        /// <summary>
        /// RID and Real_Quantity are not in the column list, so an insert never writes them, even
        /// though GetParameters supplies both.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Gift_Stocktaking_Items(MasterID,Item_Code,Item_Name,Unit,Account_Quantity)VALUES(@MasterID,@Item_Code,@Item_Name,@Unit,@Account_Quantity)";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Gift_Stocktaking_Items WHERE RID=@RID";
        /// <summary>
        /// Overwrites every column, Real_Quantity included, so the entity must carry the current
        /// Real_Quantity; SQL_UPDATE_REALQUANTITY changes that one column alone.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Gift_Stocktaking_Items SET MasterID=@MasterID,Item_Code=@Item_Code,Item_Name=@Item_Name,Unit=@Unit,Account_Quantity=@Account_Quantity,Real_Quantity=@Real_Quantity WHERE RID=@RID";
        private string SQL_UPDATE_REALQUANTITY = "UPDATE " + Tb_Prefix + "Gift_Stocktaking_Items SET Real_Quantity=@Real_Quantity WHERE RID=@RID";

        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Gift_Stocktaking_Items WHERE RID=@RID";
        /// <summary>
        /// Same text as SQL_GETENTITY; ExistsByID only looks at whether a first row comes back.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Gift_Stocktaking_Items WHERE RID=@RID";
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Gift_Stocktaking_Items WHERE Item_Name=@Item_Name";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Gift_Stocktaking_Items";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Gift_Stocktaking_Items";
        /// <summary>
        /// GetTopXDataList fills {0} with String.Format, e.g. 20 gives "SELECT TOP 20 * FROM
        /// &lt;prefix&gt;Gift_Stocktaking_Items".
        /// </summary>
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "Gift_Stocktaking_Items";

        /// <summary>
        /// Stored procedure that the paged GetDataList calls with the table name, filter, key
        /// field, order and page values.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        /// <summary>
		/// 带事务
		/// </summary>
		public bool Insert(StocktakingBillItemInfo entity, SqlTransaction trans)
        {
            try
            {
                // GetParameters builds all seven parameters, but the INSERT text references only
                // five of them.
                parms = GetParameters(entity);
                // Runs on the transaction's connection, so the row stays only if the caller later
                // commits.
                int retVal = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                // True when at least one row was affected. A statement that writes nothing gives
                // false rather than an exception.
                return retVal > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // Only the inner exception's message is kept, behind CODE_PATH and the method
                // name; its type and stack trace are not carried.
                throw new Exception(CODE_PATH + "Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                int retVal = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // A RID with no row deletes nothing and returns false.
                return retVal > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
            }
        }

        /// <summary>
		/// 无事务
		/// </summary>
		public bool Update(StocktakingBillItemInfo entity)
        {
            try
            {
                // The entity's RID selects the row, so an entity with an unknown RID updates
                // nothing and returns false.
                parms = GetParameters(entity);
                int retVal = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return retVal > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新实存数
        /// </summary>
        public bool UpdateRealQuantity(int keyID, decimal realQuantity)
        {
            try
            {
                // Only RID and Real_Quantity are sent, so the other columns keep their stored
                // values.
                parms = new SqlParameter[]{
                                          SQLHelper.MakeInParam("@RID",SqlDbType.Int,keyID),
                                          SQLHelper.MakeInParam("@Real_Quantity",SqlDbType.Decimal,realQuantity),
									     };
                int retVal = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_REALQUANTITY, parms);
                return retVal > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateRealQuantity(...):" + ex.Message);
            }
        }

        /// <summary>
		/// 判断记录是否存在
		/// </summary>
		public bool ExistsByID(int rID)
        {
            bool isExists = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // One Read is enough, because any row returned for the RID means the record
                // exists.
                if (dr.Read())
                {
                    isExists = true;
                }
                dr.Close();
                return isExists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByID(...):" + ex.Message);
            }
        }

        public bool ExistsByName(string item_Name)
        {
            bool isExists = false;
            try
            {
                SqlParameter[] parms ={
                                          SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,item_Name)				                            
									     };
                // Matches Item_Name exactly through the parameter. If several items share the
                // name, the result is still true.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (dr.Read())
                {
                    isExists = true;
                }
                dr.Close();
                return isExists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 功能：返回实体类
        /// 日期：2008-05-04
        /// </summary>
        public StocktakingBillItemInfo GetEntity(int rID)
        {
            // Created before the query, so a missing RID returns an entity with only its
            // constructor defaults, never null; ExistsByID tells the two cases apart.
            StocktakingBillItemInfo entity = new StocktakingBillItemInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 功能：填充实体类
        /// 日期：2008-05-04
        /// </summary>
        private void FillEntity(StocktakingBillItemInfo entity, SqlDataReader dr)
        {
            // There are no DBNull checks here: a NULL in a numeric column makes Convert throw,
            // which GetEntity rethrows with its prefix. NULL text columns come out as empty
            // strings.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.MasterID = Convert.ToInt32(dr["MasterID"]);
            entity.Item_Code = dr["Item_Code"].ToString();
            entity.Item_Name = dr["Item_Name"].ToString();
            entity.Unit = dr["Unit"].ToString();
            entity.Account_Quantity = Convert.ToDecimal(dr["Account_Quantity"]);
            entity.Real_Quantity = Convert.ToDecimal(dr["Real_Quantity"]);
        }

        /// <summary>
        /// 功能：返回全部记录
        /// 日期：2008-06-02
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, which later leaves the WHERE clause out entirely.
            sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;

            // Upper-cased and trimmed only for the two checks; the untouched sqlFilter is what
            // gets appended.
            string filter = sqlFilter.ToUpper().Trim();
            // A leading WHERE or AND is refused because the code adds "WHERE 1=1 AND" itself; e.g.
            // " where MasterID=5" throws, while "MasterID=5" is accepted.
            if (filter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (filter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string SQL_TEMP = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Example: filter "MasterID=5" with orderBy "RID DESC" gives "SELECT * FROM
                // <prefix>Gift_Stocktaking_Items WHERE 1=1 AND MasterID=5 ORDER BY RID DESC".
                SQL_TEMP += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                SQL_TEMP += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, SQL_TEMP);
                // Only the first table of the DataSet is returned.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 功能：返回分页记录
        /// 日期：2008-06-02
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;

            // These checks run before the try, so their messages reach the caller without the
            // CODE_PATH prefix.
            string filter = sqlFilter.ToUpper().Trim();
            if (filter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (filter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The filter is sent bare, without the "WHERE 1=1 AND" that the text queries add. RID
            // is named as the key field.
            SqlParameter[] parms ={
                                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar, Tb_Prefix+"Gift_Stocktaking_Items"),
			                    SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
			                    SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
			                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
			                    SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)					                            
			                };
            try
            {
                // Uses the ConnectionString inherited from DAOBase, while the unpaged queries use
                // DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录行数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;

                string filter = sqlFilter.ToUpper().Trim();
                // Here the checks sit inside the try, so a rejected filter comes back wrapped with
                // the "GetDataListCnt(...):" prefix.
                if (filter.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (filter.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Only WHERE is prepended, with no 1=1 AND; an empty filter leaves "SELECT
                    // COUNT(*) FROM <prefix>Gift_Stocktaking_Items " with a trailing space.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string SQL_TEMP = SQL_GETLIST_CNT + " " + sqlFilter;

                // SQL Server returns COUNT(*) as int, which matches the direct cast.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, SQL_TEMP);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 功能：返回指定条数的列表
        /// 日期：2008-08-27
        /// </summary>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;

            string filter = sqlFilter.ToUpper().Trim();
            if (filter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (filter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // topNum is formatted straight into the TOP clause; e.g. 5 gives "SELECT TOP 5 *", and
            // 0 returns an empty table.
            string SQL_TEMP = String.Format(SQL_GET_TOPX_LIST, topNum.ToString());

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                SQL_TEMP += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // ORDER BY comes after TOP in one statement, so the rows kept are the first ones
                // in that order.
                SQL_TEMP += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, SQL_TEMP);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }

        #region Private Methods
        private SqlParameter[] GetParameters(StocktakingBillItemInfo entity)
        {
            // One array shape serves Insert and Update. Update uses all seven parameters; the
            // INSERT text leaves @RID and @Real_Quantity unused.
            SqlParameter[] parms ={
                                          SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
                                          SQLHelper.MakeInParam("@MasterID",SqlDbType.Int,entity.MasterID),
                                          SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,entity.Item_Code),
                                          SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,entity.Item_Name),
                                          SQLHelper.MakeInParam("@Unit",SqlDbType.VarChar,entity.Unit),
                                          SQLHelper.MakeInParam("@Account_Quantity",SqlDbType.Decimal,entity.Account_Quantity),
                                          SQLHelper.MakeInParam("@Real_Quantity",SqlDbType.Decimal,entity.Real_Quantity)
									 };
            return parms;
        }

        private SqlParameter[] GetKeyParameter(int rID)
        {
            // The single @RID parameter used by Delete, ExistsByID and GetEntity.
            SqlParameter[] parms ={SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)};
            return parms;
        }
        #endregion

        #region 用于从DataRow初始化实体类
        /// <summary>
        /// 从DataRow初始实体类
        /// </summary>
        /// <param name="row">DataRow</param>
        /// <returns>实体类</returns>
        public StocktakingBillItemInfo ConvertDataRowToEntity(DataRow row)
        {
            // Intended for rows from GetDataList or GetTopXDataList. A column is copied only when
            // it is not DBNull, so NULLs keep the entity's defaults instead of throwing as in
            // FillEntity. A row lacking one of these columns makes the indexer throw.
            StocktakingBillItemInfo entity = new StocktakingBillItemInfo();

            if (row["RID"] != System.DBNull.Value)
            {
                entity.RID = Convert.ToInt32(row["RID"]);
            }
            if (row["MasterID"] != System.DBNull.Value)
            {
                entity.MasterID = Convert.ToInt32(row["MasterID"]);
            }
            if (row["Item_Code"] != System.DBNull.Value)
            {
                entity.Item_Code = row["Item_Code"].ToString();
            }
            if (row["Item_Name"] != System.DBNull.Value)
            {
                entity.Item_Name = row["Item_Name"].ToString();
            }
            if (row["Unit"] != System.DBNull.Value)
            {
                entity.Unit = row["Unit"].ToString();
            }
            if (row["Account_Quantity"] != System.DBNull.Value)
            {
                entity.Account_Quantity = Convert.ToDecimal(row["Account_Quantity"]);
            }
            if (row["Real_Quantity"] != System.DBNull.Value)
            {
                entity.Real_Quantity = Convert.ToDecimal(row["Real_Quantity"]);
            }

            return entity;
        }
        #endregion
    }
}
