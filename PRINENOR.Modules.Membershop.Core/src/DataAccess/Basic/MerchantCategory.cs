/*
 * Reads and writes the prefixed MerchantCategories table for MerchantCategoryInfo entities.
 * Insert, Delete and Update call stored procedures named with DBConfig.Sp_Prefix. Status and order
 * changes, existence checks and lookups run inline SQL keyed on Category_Code. List methods append
 * the caller's filter and order text to fixed SELECT strings, after rejecting filters that begin
 * with WHERE or AND, or they pass that text to a paging procedure. Failures are rethrown as a
 * plain Exception whose message starts with the class and method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Entities = PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Basic
{
    /// <summary>
 	/// VA.Modules.Membershop.Core.DataAccess.MerchantCategory Database Operation class
    /// </summary>
    public class MerchantCategory : DAOBase
    {
    	/// <summary>
    	/// Read once, when the type is first used, then copied into each SQL string when an
    	/// instance is built. With a prefix of "t_", the table becomes t_MerchantCategories.
    	/// </summary>
    	private static string Tb_Prefix=DBConfig.Tb_Prefix;

        private const string CODE_PATH = "DAL.MerchantCategory.";

        #region SQL Statement

        /// <summary>
        /// add sql
        /// </summary>
        private string SQL_INSERT = "INSERT INTO "+Tb_Prefix
                                    + "MerchantCategories(Category_Code,Category_Name,Parent_Code,Category_Path,Category_Level,IsLastNode,Order_Index,Is_SysDefine,Status)"
                                    + "VALUES(@Category_Code,@Category_Name,@Parent_Code,@Category_Path,@Category_Level,@IsLastNode,@Order_Index,@Is_SysDefine,@Status)";

        /// <summary>
        /// delete sql
        /// </summary>
        private string SQL_DELETE = "DELETE FROM "+Tb_Prefix+"MerchantCategories WHERE Category_Code=@Category_Code";

        /// <summary>
        /// update sql
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "MerchantCategories SET Category_Code=@Category_Code,Category_Name=@Category_Name,Parent_Code=@Parent_Code,Category_Path=@Category_Path,Category_Level=@Category_Level,IsLastNode=@IsLastNode,Order_Index=@Order_Index,Is_SysDefine=@Is_SysDefine,Status=@Status WHERE Category_Code=@Category_Code";

        /// <summary>
        /// Used by UpdateStatus. Only Status changes, and every other column keeps its stored
        /// value.
        /// </summary>
        private string SQL_UPDATE_STATUS = "UPDATE " + Tb_Prefix + "MerchantCategories SET Status=@Status WHERE Category_Code=@Category_Code";

        /// <summary>
        /// Used by UpdateOrderIndex. Only Order_Index changes, so giving several categories new
        /// positions takes one call for each.
        /// </summary>
        private string SQL_UPDATE_ORDERINDEX = "Update " + Tb_Prefix + "MerchantCategories SET Order_Index=@Order_Index WHERE Category_Code=@Category_Code";

        /// <summary>
        /// select sql
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM "+Tb_Prefix+"MerchantCategories WHERE Category_Code=@Category_Code";

        /// <summary>
        /// exist by id sql
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM "+Tb_Prefix+"MerchantCategories WHERE Category_Code=@Category_Code";

        /// <summary>
        /// exist by name sql
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM "+Tb_Prefix+"MerchantCategories WHERE Category_Name=@Category_Name";
        /// <summary>
        /// get list sql
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM "+Tb_Prefix+"MerchantCategories";
        /// <summary>
        /// get list count sql
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM "+Tb_Prefix+"MerchantCategories";
        /// <summary>
        /// get top X list sql
        /// </summary>
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "MerchantCategories";
        #endregion

        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        /// <summary>
        /// The three write procedures take DBConfig.Sp_Prefix, while PRO_GETLIST is built from the
        /// table prefix.
        /// </summary>
        private string PRO_INSERT = DBConfig.Sp_Prefix + "MerchantCategory_Add";
        private string PRO_DELETE = DBConfig.Sp_Prefix + "MerchantCategory_DELETE";
        private string PRO_UPDATE = DBConfig.Sp_Prefix + "MerchantCategory_UPDATE";

        /// <summary>
        /// Insert, Update, UpdateStatus and UpdateOrderIndex overwrite this array before executing.
        /// The key and lookup methods declare a local array instead.
        /// </summary>
        private SqlParameter[] parms;

        #region Entity works

        /// <summary>
        /// Insert Data
        /// </summary>
        ///<paramref name="entity">the objects that will be added</paramref>
        /// <returns> Boolean value that show the result</returns>
        public bool Insert(Entities.MerchantCategoryInfo entity)
        {
            // Only five values go to the procedure. Category_Path, Category_Level, IsLastNode and
            // Order_Index are not sent, so whatever is stored for them is decided by the procedure
            // or by the table.
            try
            {
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Category_Code",SqlDbType.VarChar,entity.Category_Code),
                    SQLHelper.MakeInParam("@Category_Name",SqlDbType.VarChar,entity.Category_Name),
                    SQLHelper.MakeInParam("@Parent_Code",SqlDbType.VarChar,entity.Parent_Code),
                    SQLHelper.MakeInParam("@Is_SysDefine",SqlDbType.VarChar,entity.Is_SysDefine), 
                    SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status)
                    };

                // For a stored procedure, ExecuteNonQuery reports the rows its statements
                // affected. It returns -1 when the procedure sets NOCOUNT ON, which this test
                // reads as false.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.StoredProcedure, PRO_INSERT, parms);
                if (rowsAffected > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                // Only the message of the caught exception is kept, for example
                // "DAL.MerchantCategory.Insert(...):" plus that text. The original is not set as
                // the InnerException.
                throw new Exception("DAL.MerchantCategory.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Delete Data
        /// </summary>
        ///<paramref name="Category_Code">the objects that will be deleted</paramref>
        /// <returns> Boolean value that show the result</returns>
        public bool Delete(string category_Code)
        {
            try
            {
                // Only the key is sent to PRO_DELETE. Any further rows touched depend on that
                // procedure.
                SqlParameter[] parms = GetKeyParameter(category_Code);

                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.StoredProcedure, PRO_DELETE, parms);
                if (rowsAffected > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.MerchantCategory.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Update Data
        /// </summary>
        ///<paramref name="entity">the objects that will be updated</paramref>
        /// <returns> Boolean value that show the result</returns>
        public bool Update(Entities.MerchantCategoryInfo entity, string oldParentCode)
        {
            // Sends the entity's new Parent_Code together with the caller's oldParentCode as
            // @Old_Parent_Code. Path, level, leaf flag, order and Is_SysDefine are not passed.
            try
            {
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Category_Code",SqlDbType.VarChar,entity.Category_Code),
                    SQLHelper.MakeInParam("@Category_Name",SqlDbType.VarChar,entity.Category_Name),
                    SQLHelper.MakeInParam("@Parent_Code",SqlDbType.VarChar,entity.Parent_Code),
                    SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status),
                    SQLHelper.MakeInParam("@Old_Parent_Code",SqlDbType.VarChar,oldParentCode)              
                    };

                // True only if the procedure reports affected rows, as with Insert.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.StoredProcedure, PRO_UPDATE, parms);
                if (rowsAffected > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.MerchantCategory.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// key is the Category_Code and value is the new Status. This is inline SQL, so the
        /// rows-affected count is direct: false means no category had that code.
        /// </summary>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Status",SqlDbType.VarChar, value),
                    SQLHelper.MakeInParam("@Category_Code", SqlDbType.VarChar, key)
                    };

                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STATUS, parms);
                if (rowsAffected > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                // The message reads "DAL.MerchantCategory.MerchantCategory.UpdateStatus(...):"
                // plus the original text.
                throw new Exception("DAL.MerchantCategory.MerchantCategory.UpdateStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// orderIndex is bound as Int, unlike the VarChar values used elsewhere. False means no row
        /// matched categoryCode.
        /// </summary>
        public bool UpdateOrderIndex(string categoryCode, int orderIndex)
        {
            try
            {
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Order_Index", SqlDbType.Int, orderIndex),
                    SQLHelper.MakeInParam("@Category_Code", SqlDbType.VarChar, categoryCode)
                    };

                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_ORDERINDEX, parms);
                if (rowsAffected > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                // The message reads "DAL.MerchantCategory.ProductCategory.UpdateOrderIndex(...):"
                // plus the original text.
                throw new Exception("DAL.MerchantCategory.ProductCategory.UpdateOrderIndex(...):" + ex.Message);
            }
        }
        /// <summary>
        /// check the key exists or not
        /// </summary>
        ///<paramref name="Category_Code">the object of key</paramref>
        /// <returns> Boolean value that show the result</returns>
        public bool ExistsByID(string category_Code)
        {
            // Starts as false so an empty result leaves it false. One successful Read is enough,
            // and no column is read.
            bool result = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(category_Code);
                SqlDataReader sdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                if (sdr.Read())
                    result = true;
                // Closed after the single Read and before returning.
                sdr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.MerchantCategory.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// check the Name exists or not
        /// </summary>
        ///<paramref name="category_Name">the object of check</paramref>
        /// <returns> Boolean value that show the result</returns>
        public bool ExistsByName(string category_Name)
        {
            // Same flow as ExistsByID, but matching Category_Name. Several categories with one
            // name still give a single true.
            bool result = false;
            try
            {
                SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Category_Name",SqlDbType.VarChar,category_Name)
                    };
                SqlDataReader sdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (sdr.Read())
                    result = true;
                sdr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.MerchantCategory.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// get an entity
        /// </summary>
        ///<paramref name="Category_Code">the object of querying</paramref>
        /// <returns> entity object</returns>
        public Entities.MerchantCategoryInfo GetEntity(string category_Code)
        {
            // Created before the query, so an unknown code returns an unfilled entity rather than
            // null.
            Entities.MerchantCategoryInfo entity = new Entities.MerchantCategoryInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(category_Code);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    // Only the first row is mapped.
                    FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.MerchantCategory.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// fill entity with the datarow
        /// </summary>
        ///<paramref name="dr"></paramref>
        private void FillEntity(Entities.MerchantCategoryInfo entity, SqlDataReader dr)
        {
            // Text columns go through ToString, so a NULL becomes an empty string. An unknown
            // column name makes the SqlDataReader indexer throw.
            entity.Category_Code = dr["Category_Code"].ToString();
            entity.Category_Name = dr["Category_Name"].ToString();
            entity.Parent_Code = dr["Parent_Code"].ToString();
            entity.Category_Path = dr["Category_Path"].ToString();
            // Convert.ToInt32 throws InvalidCastException on DBNull, so a NULL Category_Level or
            // Order_Index makes GetEntity fail with its wrapped message.
            entity.Category_Level = Convert.ToInt32(dr["Category_Level"]);
            entity.IsLastNode = dr["IsLastNode"].ToString();
            entity.Order_Index = Convert.ToInt32(dr["Order_Index"]);
            entity.Is_SysDefine = dr["Is_SysDefine"].ToString();
            entity.Status = dr["Status"].ToString();
        }
        #endregion

        #region Property works

        /// <summary>
        /// get data list from datatable
        /// </summary>
        ///<paramref name="sqlFilter"> the query condition</paramref>
        ///<paramref name="orderBy"> the field that order by</paramref>
        /// <returns> the object of return datatable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Null becomes an empty string. An empty filter then adds no WHERE clause.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            // The checks use an upper-cased, trimmed copy, so " where x=1" is rejected too, while
            // the original text is what gets appended.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // A leading WHERE or AND would give "WHERE 1=1 AND WHERE ..." or "... AND AND ..."
            // below, so only a bare condition is accepted.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string sqlStr = this.SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // With the filter "Status='1'" and orderBy "Order_Index", the text becomes "SELECT
                // * FROM <prefix>MerchantCategories WHERE 1=1 AND Status='1' ORDER BY
                // Order_Index".
                sqlStr = sqlStr + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sqlStr = sqlStr + " ORDER BY " + orderBy;
            }
            try
            {
                // No parameters are bound. The rows come back in the first table of the DataSet.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlStr);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.MerchantCategory.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// get the List with pagination
        /// </summary>
        ///<paramref name="currPage">current page index></paramref>
        ///<paramref name="pageSize"> the max count that display per page</paramref>
        ///<paramref name="sqlFilter"> the query condition </paramref>
        ///<paramref name="orderBy"> the field that ordered by</paramref>		
        /// <returns> the object of datatable</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Same null handling and WHERE/AND rejection as the unpaged overload. The filter then
            // travels as a parameter value.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // Category_Code is named as the key column. The page numbers and the order text go to
            // the procedure as they are.
            SqlParameter[] parms = new SqlParameter[]{	
										SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "MerchantCategories"),
										SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
										SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Category_Code"),
										SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
										SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
										SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
                    				};
            try
            {
                // Uses the inherited ConnectionString, while the unpaged overload reads
                // DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(this.ConnectionString, System.Data.CommandType.StoredProcedure, this.PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.MerchantCategory.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// get the List count
        /// </summary>
        ///<paramref name="sqlFilter"> the query condition</paramref>
        /// <returns> int value</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            // The checks sit inside the try block, so a rejected filter comes back prefixed with
            // "DAL.MerchantCategory.GetDataListCnt(...):".
            try
            {
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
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
                    // "Status='1'" gives "SELECT COUNT(*) FROM <prefix>MerchantCategories WHERE
                    // Status='1'". An empty filter counts every row.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sqlStr = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) returns a boxed int, which this cast unboxes.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, System.Data.CommandType.Text, sqlStr);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.MerchantCategory.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// get the top X List
        /// </summary>
        ///<paramref name="topNum"> the top number</paramref>
        ///<paramref name="sqlFilter"> the query condition</paramref>
        ///<paramref name="orderBy"> the field that order by</paramref>	
        /// <returns> the object of datatable</returns>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            // Same null handling and WHERE/AND rejection as GetDataList.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // 10 gives "SELECT TOP 10 * FROM <prefix>MerchantCategories". TOP takes the first rows
            // after the filter and the ORDER BY apply.
            string sqlStr =  String.Format(SQL_GET_TOPX_LIST, topNum.ToString());
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlStr = sqlStr + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sqlStr = sqlStr + " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlStr, parms);
                // Returns the first table of the DataSet.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.MerchantCategory.GetTopXDataList(...):" + ex.Message);
            }
        }

        #endregion

        #region SqlParameter works

        /// <summary>
        /// parameters query from the entity
        /// </summary>
        private SqlParameter[] GetParameters(Entities.MerchantCategoryInfo entity)
        {
            // Builds all nine values named in SQL_INSERT and SQL_UPDATE. Category_Level and
            // Order_Index are bound as Int, and the rest as VarChar.
            SqlParameter[] param ={
                                   SQLHelper.MakeInParam("@Category_Code",SqlDbType.VarChar,entity.Category_Code),
                                   SQLHelper.MakeInParam("@Category_Name",SqlDbType.VarChar,entity.Category_Name),
                                   SQLHelper.MakeInParam("@Parent_Code",SqlDbType.VarChar,entity.Parent_Code),
                                   SQLHelper.MakeInParam("@Category_Path",SqlDbType.VarChar,entity.Category_Path),
                                   SQLHelper.MakeInParam("@Category_Level",SqlDbType.Int,entity.Category_Level),
                                   SQLHelper.MakeInParam("@IsLastNode",SqlDbType.VarChar,entity.IsLastNode),
                                   SQLHelper.MakeInParam("@Order_Index",SqlDbType.Int,entity.Order_Index),
                                   SQLHelper.MakeInParam("@Is_SysDefine",SqlDbType.VarChar,entity.Is_SysDefine), 
                                   SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status)
                               };

            return param;
        }

        /// <summary>
        /// key string transform sqlparameter
        /// </summary>
        private SqlParameter[] GetKeyParameter(string category_Code)
        {
            // Builds a new array on each call, because a SqlParameter can belong to only one
            // command's collection at a time.
            SqlParameter[] param ={
                                   SQLHelper.MakeInParam("@Category_Code",SqlDbType.VarChar,category_Code)
                               };

            return param;
        }
        #endregion

        #region Common Method

        /// <summary>
        /// convert datarow to entity
        /// </summary>
        ///<paramref name="row"> the source of datarow</paramref>
        /// <returns> entity object</returns>
        public Entities.MerchantCategoryInfo ConvertDataRowToEntity(DataRow row)
        {
            // Each column is checked for DBNull first, so a NULL leaves the property as the new
            // entity holds it. This also avoids the InvalidCastException that Convert.ToInt32
            // would throw on DBNull.
            Entities.MerchantCategoryInfo entity = new Entities.MerchantCategoryInfo();

            if (row["Category_Code"] != DBNull.Value)
            {
                entity.Category_Code = row["Category_Code"].ToString();
            }
            if (row["Category_Name"] != DBNull.Value)
            {
                entity.Category_Name = row["Category_Name"].ToString();
            }
            if (row["Parent_Code"] != DBNull.Value)
            {
                entity.Parent_Code = row["Parent_Code"].ToString();
            }
            if (row["Category_Path"] != DBNull.Value)
            {
                entity.Category_Path = row["Category_Path"].ToString();
            }
            if (row["Category_Level"] != DBNull.Value)
            {
                // Convert.ToInt32 accepts an integer value or numeric text. Non-numeric text
                // throws FormatException.
                entity.Category_Level = Convert.ToInt32(row["Category_Level"]);
            }
            if (row["IsLastNode"] != DBNull.Value)
            {
                entity.IsLastNode = row["IsLastNode"].ToString();
            }
            if (row["Order_Index"] != DBNull.Value)
            {
                entity.Order_Index = Convert.ToInt32(row["Order_Index"]);
            }
            if (row["Is_SysDefine"] != DBNull.Value)
            {
                entity.Is_SysDefine = row["Is_SysDefine"].ToString();
            }
            if (row["Status"] != DBNull.Value)
            {
                entity.Status = row["Status"].ToString();
            }
            // Columns of the row that are not named above are ignored.
            return entity;
        }
        #endregion

    }

}
