/*
 * Reads and writes the Gift_Dict table of gift items, keyed by the integer RID and also looked up
 * by Item_Code and Item_Name. Each call runs through SQLHelper on its own connection, except the
 * list overload that takes the caller's SqlTransaction. Writes bind all seventeen columns plus RID
 * from the entity through GetParameters, and reads map a row back through FillEntity. Lists either
 * concatenate a raw condition into the SQL, cap it with TOP, or hand it to the paging procedure.
 * Failures inside the try blocks are rethrown as a new Exception prefixed with CODE_PATH.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Gift
{
    /// <summary>
    /// The ConnectionString inherited from DAOBase is used only by the paged list and the count.
    /// Every other query uses DBConfig.ConnectionString or a transaction.
    /// </summary>
    public class GiftDict : DAOBase
    {
        /// <summary>
        /// Static so the SQL field initializers below can read it. It is taken from DBConfig once,
        /// when the type initialises.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;


        #region Common

        /// <summary>
        /// Message prefix; a rethrown Insert error starts 'DAL.GiftDict.GiftDict.Insert(...):'
        /// followed by the original message.
        /// </summary>
        private const string CODE_PATH = "DAL.GiftDict.";

        /// <summary>
        /// Overwritten by Insert, Update, UpdateStatus and ConvertToGlobal. Delete, the Exists and
        /// GetEntity methods, the paged list and GetParameters declare locals of the same name that
        /// hide it.
        /// </summary>
        private SqlParameter[] parms;

        private string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + "Gift_Dict" +
                                           @"(Item_Type,Item_Code,Item_Name,Input_Code,Unit,Purchase_Price,Create_Date,Operator_Code,Operator_Name,Category_Code,Cost_Points,Item_Pic,Is_Auto_StockManage,Remark,Status,Item_Desc,Shop_Code)" +
                                    @"VALUES(@Item_Type,@Item_Code,@Item_Name,@Input_Code,@Unit,@Purchase_Price,@Create_Date,@Operator_Code,@Operator_Name,@Category_Code,@Cost_Points,@Item_Pic,@Is_Auto_StockManage,@Remark,@Status,@Item_Desc,@Shop_Code)";

        /// <summary>
        /// Deletes by RID alone, with no check on Status or Shop_Code.
        /// </summary>
        private string SQL_DELETE = @"DELETE FROM " + Tb_Prefix + "Gift_Dict WHERE RID=@RID";

        /// <summary>
        /// Overwrites every column, Create_Date and Shop_Code included, with the entity's values.
        /// An entity that was not loaded from the row first replaces the stored values with
        /// whatever it holds.
        /// </summary>
        private string SQL_UPDATE = @"UPDATE " + Tb_Prefix + "Gift_Dict" +
                                     @" SET Item_Type=@Item_Type,Item_Code=@Item_Code,Item_Name=@Item_Name,Input_Code=@Input_Code,Unit=@Unit,Purchase_Price=@Purchase_Price,Create_Date=@Create_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Category_Code=@Category_Code,Cost_Points=@Cost_Points,Item_Pic=@Item_Pic,Is_Auto_StockManage=@Is_Auto_StockManage,Remark=@Remark,Status=@Status,Item_Desc=@Item_Desc,Shop_Code=@Shop_Code WHERE RID=@RID";

        private string SQL_UPDATE_STATUS = @"UPDATE " + Tb_Prefix + "Gift_Dict SET Status=@Status WHERE RID=@RID";

        /// <summary>
        /// Writes only Shop_Code. What value marks an item as shared across shops is up to the
        /// caller of ConvertToGlobal.
        /// </summary>
        private string SQL_CONVERT_TO_GLOBAL = @"UPDATE " + Tb_Prefix + "Gift_Dict SET Shop_Code=@Shop_Code WHERE RID=@RID";

        private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + "Gift_Dict WHERE RID=@RID";

        /// <summary>
        /// Identical to SQL_EXISTS_BY_CODE: one result is mapped into an entity, the other is only
        /// tested for a first row.
        /// </summary>
        private string SQL_GETENTITY_BY_CODE = @"SELECT * FROM " + Tb_Prefix + "Gift_Dict WHERE Item_Code=@Item_Code";

        private string SQL_EXISTS_BY_CODE = @"SELECT * FROM " + Tb_Prefix + "Gift_Dict WHERE Item_Code=@Item_Code";
        private string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + "Gift_Dict WHERE Item_Name=@Item_Name";

        private string SQL_GETLIST = @"SELECT * FROM " + Tb_Prefix + "Gift_Dict";

        /// <summary>
        /// string.Format fills {0} in GetTopXDataList; e.g. 20 gives SELECT TOP 20 * FROM
        /// &lt;prefix&gt;Gift_Dict, before the filter and order are appended.
        /// </summary>
        private string SQL_GET_TOPX_LIST = @"SELECT TOP {0} * FROM " + Tb_Prefix + "Gift_Dict";

        private string SQL_GETLIST_CNT= @"SELECT COUNT(*) FROM " + Tb_Prefix + "Gift_Dict";

        /// <summary>
        /// Paging procedure name, prefixed like the tables and shared with the other dictionaries
        /// that pass their own table and key names.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";


        #endregion


        #region Add-Update-Delete-Convert

        /// <summary>
        /// 增加一条数据
        /// </summary>
        /// <param name="entity">Entity</param>
        /// <returns>true-成功|false-失败</returns>
        public bool Insert(GiftDictInfo entity)
        {
            // Returns true when the INSERT affects a row. The new RID is not read back, so
            // entity.RID is unchanged after the call.
            try
            {
                parms = GetParameters(entity);

                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        /// <param name="id">RID</param>
        /// <returns>true-成功|false-失败</returns>
        public bool Delete(int rID)
        {
            // False means no row had that RID, so deleting a missing item is not an error.
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        /// <param name="entity">Entity</param>
        /// <returns>true-成功|false-失败</returns>
        public bool Update(GiftDictInfo entity)
        {
            // The row is found by entity.RID, so the entity must carry the RID of an existing row;
            // otherwise nothing is updated and false is returned.
            try
            {
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool UpdateStatus(string key, string value)
        {
            // key is the RID as text. int.Parse throws on text such as "abc" or on null, and that
            // exception is rethrown wrapped just like a database error.
            try
            {
                parms = new SqlParameter[]{
                        SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,value)
                      ,SQLHelper.MakeInParam("@RID",SqlDbType.Int,int.Parse(key))
                };

                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STATUS, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.UpdateStatus(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 是否存在指定编码的数据
        /// </summary>
        /// <param name="itemCode"></param>
        /// <returns></returns>
        public bool ExistsByCode(string itemCode)
        {
            // The using block disposes the reader even if Read throws; the explicit Close before
            // it is harmless. Only the first row is tested, so a code held by several items still
            // gives true.
            bool result = false;
            try
            {
                SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,itemCode)
                };
                using (SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_CODE, parms))
                {
                    if (dr.Read())
                    {
                        result = true;
                    }
                    dr.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.ExistsByCode(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 是否存在指定名称的数据
        /// </summary>
        /// <param name="item_Name"></param>
        /// <returns></returns>
        public bool ExistsByName(string item_Name)
        {
            // Exact match on Item_Name under the database collation. The name is not trimmed
            // before comparing.
            bool result = false;
            try
            {
                SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,item_Name)
                };
                using (SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms))
                {
                    if (dr.Read())
                    {
                        result = true;
                    }
                    dr.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.ExistsByName(...):" + ex.Message);
            }
        }
        #endregion


        #region GetEntity

        /// <summary>
        /// 根据主键获得一个实体
        /// </summary>
        /// <param name="id">RID</param>
        /// <returns>GiftDictInfo实体</returns>
        public GiftDictInfo GetEntity(int rID)
        {
            // An unknown RID returns a new GiftDictInfo with nothing filled from the database, not
            // null. Callers have to test a field such as RID to tell.
            GiftDictInfo entity = new GiftDictInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                using (SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms))
                {
                    if (dr.Read())
                    {
                        FillEntity(entity, dr);
                    }
                    dr.Close();
                }

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条码获得一个实体
        /// </summary>
        /// <param name="id">条码</param>
        /// <returns>GiftDictInfo实体</returns>
        public GiftDictInfo GetEntityByCode(string itemCode)
        {
            // If several rows share the code, only the first one read is mapped. The query has no
            // ORDER BY, so which row that is depends on the database.
            GiftDictInfo entity = new GiftDictInfo();
            try
            {
                SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,itemCode)
                };
                using (SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY_BY_CODE, parms))
                {
                    if (dr.Read())
                    {
                        FillEntity(entity, dr);                        
                    }
                    dr.Close();
                }

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetEntityByCode(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 填充对象
        /// </summary>
        /// <param name="item"></param>
        /// <param name="dr"></param>
        private void FillEntity(GiftDictInfo entity, SqlDataReader dr)
        {
            // Every column named here must exist, or the reader indexer throws
            // IndexOutOfRangeException. The ToString reads turn SQL NULL into an empty string, but
            // the Convert calls for RID, Purchase_Price, Create_Date and Cost_Points throw
            // InvalidCastException on NULL, which the callers then wrap.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.Item_Type = dr["Item_Type"].ToString();
            entity.Item_Code = dr["Item_Code"].ToString();
            entity.Item_Name = dr["Item_Name"].ToString();
            entity.Input_Code = dr["Input_Code"].ToString();
            entity.Unit = dr["Unit"].ToString();
            entity.Purchase_Price = Convert.ToDecimal(dr["Purchase_Price"]);
            entity.Create_Date = Convert.ToDateTime(dr["Create_Date"]);
            entity.Operator_Code = dr["Operator_Code"].ToString();
            entity.Operator_Name = dr["Operator_Name"].ToString();
            entity.Category_Code = dr["Category_Code"].ToString();
            entity.Cost_Points = Convert.ToInt32(dr["Cost_Points"]);
            entity.Item_Pic = dr["Item_Pic"].ToString();
            entity.Is_Auto_StockManage = dr["Is_Auto_StockManage"].ToString();
            entity.Remark = dr["Remark"].ToString();
            entity.Status = dr["Status"].ToString();
            entity.Item_Desc = dr["Item_Desc"].ToString();
            entity.Shop_Code = dr["Shop_Code"].ToString();
        }
        #endregion


        #region DataList

        #region not recommended

        /// <summary>
        /// 根据条件与排序取得一个数据集
        /// </summary>
        /// <param name="sqlFilter">(可选)一个不包括where关键字的SQL语句。如:name like '%扬州%'</param>
        /// <param name="orderBy">(可选)需要排序的字段名称。(如果传空，则采用主键倒序)</param>
        /// <returns>datatable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // These checks run before the try, so a rejected filter throws with the bare message
            // and no CODE_PATH prefix. Null is treated as empty, and the test is on leading
            // letters, so a condition starting with a column such as 'Andxx' is refused too.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

            // e.g. filter "Status='1'" and orderBy "RID DESC" give SELECT * FROM <prefix>Gift_Dict
            // WHERE 1=1 AND Status='1' ORDER BY RID DESC. An empty orderBy adds no ORDER BY at
            // all, so row order is left to the database.
            string cmdText = SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                cmdText += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
                cmdText +=  " ORDER BY " + orderBy;

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetDataList(...):" + ex.Message);
            }
        }



        /// <summary>
        /// Same SQL as the overload above, but run on the caller's transaction, so it sees rows
        /// that transaction has written before commit. The caller keeps ownership: nothing here
        /// commits, rolls back or disposes it.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy, SqlTransaction trans)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

            string cmdText = SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                cmdText += " WHERE 1=1 AND " + sqlFilter;
            }
            if(!string.IsNullOrEmpty(orderBy))
                cmdText += " ORDER BY " + orderBy;
 
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(trans, CommandType.Text, cmdText, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetDataList(...):" + ex.Message);
            }
        }
        #endregion


        /// <summary>
        /// 依据条件取得数据集
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页显示记录数量</param>
        /// <param name="sqlFilter">不带Where关键字的SQL条件</param>
        /// <param name="orderBy">用于排序的字段名</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter,string orderBy)
        {
            // Same leading WHERE/AND check, but the filter is sent as the @SqlFilter value rather
            // than concatenated. RID is named as the key field, and page index and size go through
            // unchecked.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

            SqlParameter[] parms = {
                                    SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"Gift_Dict")
                                    ,SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter)
                                    ,SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID")
                                    ,SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy/*设置按哪个字段进行排序*/)
                                    ,SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage)
                                    ,SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
                                   };

            try
            {
                // Uses the inherited ConnectionString, unlike the text queries that use
                // DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetDataList(...):" + ex.Message);
            }
        }
 

        /// <summary>
        /// 由传入的条件获取符合条件的记录个数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            // Validation sits inside the try here, so a rejected filter comes back wrapped with
            // CODE_PATH. A filter gets a plain 'WHERE ' prefix; e.g. "Status='1'" gives SELECT
            // COUNT(*) FROM <prefix>Gift_Dict WHERE Status='1'. The (int) cast works because
            // COUNT(*) is an int in SQL Server.
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                if (sqlFilterUpper.StartsWith("AND"))
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

                if (!string.IsNullOrEmpty(sqlFilter))
                    sqlFilter = "WHERE " + sqlFilter;
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetDataListCnt(...):" + ex.Message);
            }
        }

        #endregion


        #region Private

        /// <summary>
        /// 构造一个参数列表，以用作执行语句中所需的Parameters
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private SqlParameter[] GetParameters(GiftDictInfo entity)
        {
            // Includes @RID so one array serves both Insert, where it is unused, and Update, where
            // it selects the row. Purchase_Price goes as Decimal, Create_Date as DateTime, RID and
            // Cost_Points as Int, and the rest as VarChar.
            SqlParameter[] parms = new SqlParameter[]{
                        SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID)
                        ,SQLHelper.MakeInParam("@Item_Type",SqlDbType.VarChar,entity.Item_Type)
                        ,SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,entity.Item_Code)
                        ,SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,entity.Item_Name)
                        ,SQLHelper.MakeInParam("@Input_Code",SqlDbType.VarChar,entity.Input_Code)
                        ,SQLHelper.MakeInParam("@Unit",SqlDbType.VarChar,entity.Unit)
                        ,SQLHelper.MakeInParam("@Purchase_Price",SqlDbType.Decimal,entity.Purchase_Price)
                        ,SQLHelper.MakeInParam("@Create_Date",SqlDbType.DateTime,entity.Create_Date)
                        ,SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code)
                        ,SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name)
                        ,SQLHelper.MakeInParam("@Category_Code",SqlDbType.VarChar,entity.Category_Code)
                        ,SQLHelper.MakeInParam("@Cost_Points",SqlDbType.Int,entity.Cost_Points)
                        ,SQLHelper.MakeInParam("@Item_Pic",SqlDbType.VarChar,entity.Item_Pic)
                        ,SQLHelper.MakeInParam("@Is_Auto_StockManage",SqlDbType.VarChar,entity.Is_Auto_StockManage)
                        ,SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,entity.Remark)
                        ,SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status)
                        ,SQLHelper.MakeInParam("@Item_Desc",SqlDbType.VarChar,entity.Item_Desc)
                        ,SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code)
                  };
            return parms;
        }


        /// <summary>
        /// Key parameter shared by Delete and GetEntity.
        /// </summary>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            return new SqlParameter[]{
                        SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
                  };
        }
        #endregion

        #region 根据设置单数设置TOP单数 Added 2013年1月3日

        /// <summary>
        /// 按TOP获取列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetTopXDataList(int topNumber, string sqlFilter, string orderBy)
        {
            // Same leading WHERE/AND check as GetDataList, also outside the try.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            // topNumber is formatted straight into TOP: 0 returns no rows, and a negative number
            // makes SQL Server reject the statement, which is rethrown wrapped.
            string cmdText = string.Format(SQL_GET_TOPX_LIST, topNumber.ToString());

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                cmdText += " WHERE 1=1 AND " + sqlFilter;
            }
            // With an ORDER BY, the TOP rows are the first ones in that order; without one, which
            // rows come back depends on the database.
            if (!string.IsNullOrEmpty(orderBy))
                cmdText +=  " ORDER BY " + orderBy;
	
	
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetTopXDataList(...):" + ex.Message);
            }
        }

        #endregion


        /// <summary>
        /// 转化为公共类型的
        /// </summary>
        /// <param name="key"></param>
        /// <param name="shop_Code"></param>
        /// <returns></returns>
        public bool ConvertToGlobal(string key, string shopCode)
        {
            // Same key parsing as UpdateStatus, so key must be the RID as numeric text. Shop_Code
            // is set to whatever shopCode is passed, and false means no row has that RID.
            try
            {
                parms = new SqlParameter[]{
                        SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode)
                      ,SQLHelper.MakeInParam("@RID",SqlDbType.Int,int.Parse(key))
                };

                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_CONVERT_TO_GLOBAL, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.ConvertToGlobal(...):" + ex.Message);
            }
        }

    }
}
