/*
 * Maps rows of the prefixed ChargeItem_Stocktaking_Items table to StocktakingBillItemInfo objects
 * and back, running the SQL text held in its fields through SQLHelper. Each write builds a
 * parameter array from an entity or a key, runs one statement and reports success as "at least one
 * row affected". Only Insert joins a caller's transaction; every other method opens its own
 * connection from a connection string. Reads fill one entity from a reader, test for any matching
 * row, or return DataTables that ConvertDataRowToEntity can turn into entities. Every list method
 * takes a raw SQL condition with no leading WHERE or AND and appends it to its query, and failures
 * are rethrown as a plain Exception whose message starts with CODE_PATH and the method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.Goods;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Goods
{
    /// <summary>
    /// 库存盘点单商品数据访问层
    /// </summary>
    public class StocktakingBillItem : DAOBase
    {
        #region SQL/存储过程命令文本

        /// <summary>
        /// Prefix for every rethrown error message, giving text such as
        /// "DAL.StocktakingBillItem.Update(...):" followed by the original message; only the
        /// message text is carried over, not the original exception object.
        /// </summary>
        private const string CODE_PATH = "DAL.StocktakingBillItem.";

        /// <summary>
        /// 对象名称：表[U_ChargeItem_Stocktaking_Items]插入操作
        /// </summary>
        private string SQL_INSERT =
            "INSERT INTO " + Tb_Prefix + "ChargeItem_Stocktaking_Items(" +
            "MasterID,Item_Code,Item_Name,Item_SpecCode,Item_Spec,Unit,Account_Quantity" +
            ")VALUES(" +
            "@MasterID,@Item_Code,@Item_Name,@Item_SpecCode,@Item_Spec,@Unit,@Account_Quantity" +
            ")";

        /// <summary>
        /// 对象名称：表[U_ChargeItem_Stocktaking_Items]删除操作
        /// </summary>
        private string SQL_DELETE =
            "DELETE FROM " + Tb_Prefix + "ChargeItem_Stocktaking_Items WHERE " +
            "RID=@RID";

        /// <summary>
        /// 对象名称：表[U_ChargeItem_Stocktaking_Items]更新操作
        /// </summary>
        private string SQL_UPDATE =
            "UPDATE " + Tb_Prefix + "ChargeItem_Stocktaking_Items SET " +
            "MasterID=@MasterID,Item_Code=@Item_Code,Item_Name=@Item_Name,Unit=@Unit,Account_Quantity=@Account_Quantity,Real_Quantity=@Real_Quantity " +
            "WHERE " +
            "RID=@RID";

        /// <summary>
        /// 对象名称：表[U_ChargeItem_Stocktaking_Items]更新操作
        /// </summary>
        private string SQL_UPDATE_REALQUANTITY =
            "UPDATE " + Tb_Prefix + "ChargeItem_Stocktaking_Items SET " +
            "Real_Quantity=@Real_Quantity " +
            "WHERE " +
            "RID=@RID";

        /// <summary>
        /// 对象名称：表[U_ChargeItem_Stocktaking_Items]获取一行记录信息
        /// </summary>
        private string SQL_GETENTITY =
            "SELECT * FROM " + Tb_Prefix + "ChargeItem_Stocktaking_Items WHERE " +
            "RID=@RID";

        /// <summary>
        /// 对象名称：表[U_ChargeItem_Stocktaking_Items]判断一行记录是否存在(使用主键)
        /// </summary>
        private string SQL_EXISTS_BY_ID =
            "SELECT * FROM " + Tb_Prefix + "ChargeItem_Stocktaking_Items WHERE " +
            "RID=@RID";

        /// <summary>
        /// Matches Item_Name exactly across the whole table with no MasterID condition, so a name
        /// on any bill counts as a match.
        /// </summary>
        private string SQL_EXISTS_BY_NAME =
            "SELECT * FROM " + Tb_Prefix + "ChargeItem_Stocktaking_Items WHERE " +
            "Item_Name=@Item_Name";

        /// <summary>
        /// 对象名称：表[U_ChargeItem_Stocktaking_Items]获取数据列表
        /// </summary>
        private string SQL_GETLIST =
            "SELECT * FROM " + Tb_Prefix + "ChargeItem_Stocktaking_Items";

        /// <summary>
        /// 对象名称：表[U_ChargeItem_Stocktaking_Items]获取数据记录数
        /// </summary>
        private string SQL_GETLIST_CNT =
            "SELECT COUNT(*) FROM " + Tb_Prefix + "ChargeItem_Stocktaking_Items";

        /// <summary>
        /// 对象名称：表[U_ChargeItem_Stocktaking_Items]获取前几名的数据列表
        /// </summary>
        private string SQL_GET_TOPX_LIST =
            "SELECT TOP {0} * FROM " + Tb_Prefix + "ChargeItem_Stocktaking_Items";

        /// <summary>
        /// Name of the stored procedure used for paging, also built with the table prefix; the
        /// paged GetDataList passes it the table name, filter, key column, order and page values.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";


        /// <summary>
        /// Static, so it is read from DBConfig once when the class is first used and is already set
        /// when the instance SQL string fields above are built; every table and procedure name here
        /// depends on it.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        #endregion

        /// <summary>
        /// Shared by Insert, Update and UpdateRealQuantity, which overwrite it on each call; the
        /// other methods build their own local array instead.
        /// </summary>
        private SqlParameter[] parms;

        #region 新增

        /// <summary>
        /// 新增
        /// </summary>
        public bool Insert(StocktakingBillItemInfo entity,SqlTransaction trans)
        {
            try
            {
                // GetParameters supplies all nine parameters, but the INSERT text names only seven
                // and leaves out RID and Real_Quantity, so neither value is written here.
                parms = GetParameters(entity) as SqlParameter[];
                // Runs on the caller's transaction, so the row is committed or rolled back with
                // the rest of the caller's work; the transaction and its connection must still be
                // open.
                int rows = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                return rows > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // The caller sees only this wrapped message, and nothing here rolls back the
                // transaction the caller passed in.
                throw new Exception(CODE_PATH + "Insert(...):" + ex.Message);
            }
        }

        #endregion

        #region 删除

        /// <summary>
        /// 删除
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID) as SqlParameter[];
                // Uses its own connection from DBConfig, so a delete is never part of a
                // transaction that Insert was given.
                int rows = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // Returns false when no row has that RID, for example when the item was already
                // removed.
                return rows > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
            }
        }

        #endregion

        #region 更新

        /// <summary>
        /// 更新
        /// </summary>
        public bool Update(StocktakingBillItemInfo entity)
        {
            try
            {
                // All nine values are passed, but SQL_UPDATE sets only MasterID, Item_Code,
                // Item_Name, Unit and both quantities; Item_SpecCode and Item_Spec keep their
                // stored values, and @RID selects the row.
                parms = GetParameters(entity) as SqlParameter[];
                int rows = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // Returns false when entity.RID matches no row.
                return rows > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Writes only the counted quantity of one item and leaves Account_Quantity and every other
        /// column as stored; keyID is the item's RID, not the bill's MasterID.
        /// </summary>
        public bool UpdateRealQuantity(int keyID, decimal realQuantity)
        {
            try
            {
                parms = new SqlParameter[] { SQLHelper.MakeInParam("@RID", SqlDbType.Int, keyID),
                                             SQLHelper.MakeInParam("@Real_Quantity",SqlDbType.Decimal,realQuantity)};

                int rows = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_REALQUANTITY, parms);
                // Returns false when no item has that RID.
                return rows > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateRealQuantity(...):" + ex.Message);
            }
        }

        #endregion

        #region 判断是否已经存在(ID)

        /// <summary>
        /// 判断是否已经存在(ID)
        /// </summary>
        public bool ExistsByID(int rID)
        {
            bool exists = false;

            try
            {
                SqlParameter[] parms = GetKeyParameter(rID) as SqlParameter[];
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // Any returned row means the RID exists; none of the row's columns are read.
                if (dr.Read()) exists = true;
                dr.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByID(...):" + ex.Message);
            }
        }

        #endregion

        #region 判断是否已经存在(Name,可选)

        /// <summary>
        /// 判断是否已经存在(Name)
        /// </summary>
        public bool ExistsByName(string item_Name)
        {
            bool exists = false;

            try
            {
                SqlParameter[] parms = new SqlParameter[] 
                    {
                        SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,item_Name)
                       
                    };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                // Same pattern as ExistsByID: the first row alone decides the result, however many
                // items share the name.
                if (dr.Read()) exists = true;
                dr.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByName(...):" + ex.Message);
            }
        }

        #endregion

        #region 根据主键,返回数据实体

        /// <summary>
        /// 根据主键,返回数据实体
        /// </summary>
        public StocktakingBillItemInfo GetEntity(int rID)
        {
            // The entity is created before the query and returned even when no row matches, so a
            // miss yields a default-filled object rather than null and callers must inspect its
            // fields to detect it.
            StocktakingBillItemInfo entity = new StocktakingBillItemInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID) as SqlParameter[];
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    // Only the current row is copied; with RID as the key, at most one row is
                    // expected.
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

        #endregion

        #region FillEntity

        /// <summary>
        /// Copies every column of the reader's current row without DBNull checks, unlike
        /// ConvertDataRowToEntity. A NULL in RID, MasterID or either quantity makes Convert throw,
        /// and GetEntity rewraps that error with its own prefix. NULL text columns become empty
        /// strings through DBNull's ToString.
        /// </summary>
        private void FillEntity(StocktakingBillItemInfo entity, SqlDataReader dr)
        {
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.MasterID = Convert.ToInt32(dr["MasterID"]);
            entity.Item_Code = dr["Item_Code"].ToString();
            entity.Item_Name = dr["Item_Name"].ToString();
            entity.Item_SpecCode = dr["Item_SpecCode"].ToString();
            entity.Item_Spec = dr["Item_Spec"].ToString();
            entity.Unit = dr["Unit"].ToString();
            entity.Account_Quantity = Convert.ToDecimal(dr["Account_Quantity"]);
            entity.Real_Quantity = Convert.ToDecimal(dr["Real_Quantity"]);
        }

        #endregion

        #region 获取数据列表

        /// <summary>
        /// 获取数据列表
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter becomes empty so the prefix checks can run and no WHERE clause is
            // added.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();

            // Plain prefix test on the trimmed upper-case text, so both "where x=1" and " and x=1"
            // throw; it runs before the try, so these messages reach the caller without CODE_PATH.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string sqlText = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // "1=1 AND" gives the filter a place to follow; filter "MasterID=3" with orderBy
                // "RID DESC" gives "SELECT * FROM <prefix>ChargeItem_Stocktaking_Items WHERE 1=1
                // AND MasterID=3 ORDER BY RID DESC".
                sqlText = sqlText + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is appended exactly as written, so it must be valid ORDER BY text such
                // as "RID DESC".
                sqlText = sqlText + " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlText);
                // Only the first result table is returned.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        #endregion

        #region 获取分页数据列表

        /// <summary>
        /// 获取分页数据列表
        /// </summary>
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
            // Here the filter and order are not spliced into SQL text; they go to the procedure as
            // parameters, along with "RID" as the key field name and the page index and size
            // exactly as the caller gave them.
            SqlParameter[] parms = new SqlParameter[] { 
					SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "ChargeItem_Stocktaking_Items"),
                    SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                    SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
					SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
					SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
					SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
			};

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        #endregion

        #region 获取数据记录数

        /// <summary>
        /// 获取数据记录数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The checks sit inside the try here, so a rejected filter reaches the caller as
                // "DAL.StocktakingBillItem.GetDataListCnt(...):" followed by the WHERE or AND
                // message.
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
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // The filter follows a bare WHERE, without 1=1; "MasterID=3" gives "SELECT
                    // COUNT(*) FROM <prefix>ChargeItem_Stocktaking_Items WHERE MasterID=3", and an
                    // empty filter leaves only a trailing space.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sqlText = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back from SQL Server as an int, which is what the direct cast
                // expects.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlText);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        #endregion

        #region 获取前X的数据列表

        /// <summary>
        /// 获取前X的数据列表
        /// </summary>
        public DataTable GetTopXDataList(int topNum,string sqlFilter, string orderBy)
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

            // topNum is formatted straight into the TOP clause, so 10 gives "SELECT TOP 10 * FROM
            // ..."; the filter and order are then added as in GetDataList, and with an orderBy the
            // first rows in that order are returned.
            string sqlText = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlText = sqlText + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sqlText = sqlText + " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlText);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }

        #endregion

        #region 构造数据库参数（insert,update)

        /// <summary>
        /// 构造数据库参数(insert,update)
        /// </summary>
        private SqlParameter[] GetParameters(StocktakingBillItemInfo entity)
        {
            // One array serves both Insert and Update, and each statement uses only the names it
            // mentions; that is why @RID and @Real_Quantity are present though INSERT ignores
            // them, and @Item_SpecCode and @Item_Spec though UPDATE ignores them.
            SqlParameter[] param = new SqlParameter[]{
                        SQLHelper.MakeInParam("@RID",SqlDbType.Int ,entity.RID),                        
                        SQLHelper.MakeInParam("@MasterID",SqlDbType.Int ,entity.MasterID),
                        SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar ,entity.Item_Code),
                        SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar ,entity.Item_Name),
                        SQLHelper.MakeInParam("@Item_SpecCode",SqlDbType.VarChar ,entity.Item_SpecCode),
                        SQLHelper.MakeInParam("@Item_Spec",SqlDbType.VarChar ,entity.Item_Spec),
                        SQLHelper.MakeInParam("@Unit",SqlDbType.VarChar ,entity.Unit),
                        SQLHelper.MakeInParam("@Account_Quantity",SqlDbType.Decimal ,entity.Account_Quantity),
                        SQLHelper.MakeInParam("@Real_Quantity",SqlDbType.Decimal ,entity.Real_Quantity)
              };
            return param;
        }

        #endregion

        #region 构造数据库参数(用于判断存在/删除)

        /// <summary>
        /// 构造数据库参数(用于判断存在/删除)
        /// </summary>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Single @RID parameter used by Delete, ExistsByID and GetEntity, whose statements all
            // filter on RID alone.
            SqlParameter[] parms = new SqlParameter[]{
                        SQLHelper.MakeInParam("@RID",SqlDbType.Int ,rID),                        
                };
            return parms;
        }

        #endregion

        #region 实体赋值

        /// <summary>
        /// Turns one row of a list DataTable into an entity. Each column is copied only when it is
        /// not DBNull, so NULL columns keep the entity's defaults instead of throwing as they would
        /// in FillEntity. A row whose table lacks any of the named columns makes the indexer throw.
        /// </summary>
        public StocktakingBillItemInfo ConvertDataRowToEntity(DataRow row)
        {
            StocktakingBillItemInfo entity = new StocktakingBillItemInfo();

            if (row["RID"] != DBNull.Value)
            entity.RID = Convert.ToInt32(row["RID"]);
            if (row["MasterID"] != DBNull.Value)
            entity.MasterID = Convert.ToInt32(row["MasterID"]);
            if (row["Item_Code"] != DBNull.Value)
            entity.Item_Code = row["Item_Code"].ToString();
            if (row["Item_Name"] != DBNull.Value)
            entity.Item_Name = row["Item_Name"].ToString();
            if (row["Item_Spec"] != DBNull.Value)
                entity.Item_Spec = row["Item_Spec"].ToString();
            if (row["Item_SpecCode"] != DBNull.Value)
                entity.Item_SpecCode = row["Item_SpecCode"].ToString();
            if (row["Unit"] != DBNull.Value)
            entity.Unit = row["Unit"].ToString();
            if (row["Account_Quantity"] != DBNull.Value)
                entity.Account_Quantity = Convert.ToDecimal(row["Account_Quantity"]);
            if (row["Real_Quantity"] != DBNull.Value)
                entity.Real_Quantity = Convert.ToDecimal(row["Real_Quantity"]);
            return entity;
        }

        #endregion
    }
}
