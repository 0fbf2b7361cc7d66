/*
 * Stores and reads shipping ways in the prefixed ShippingWays table, each linked by Template_ID to
 * a row of ShippingFeeTemplates. Single-row operations bind values through GetParameters or
 * GetKeyParameter and touch only ShippingWays. The list, paging and count methods instead query a
 * derived table that inner-joins each way to its fee template, so filters and sorts can name
 * template columns such as Template_Name or Price. Each database call is wrapped so failures
 * surface as a plain Exception with a method path and the original message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using DataInterface = PRINENOR.BizComponents.SystemBasic.DataInterface;
using Utility = PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Basic
{
    /// <summary>
    /// 数据访问类:ShippingWay
    /// </summary>
    public class ShippingWay : DAOBase
    {
        /// <summary>
        /// TbPrefix 表前缀
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// CODE_PATH
        /// </summary>
	    private const string CODE_PATH = "DAL.ShippingWay.";
        /// <summary>
        /// SQL_INSERT
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "ShippingWays(Way_ID,Way_Name,Order_Index,Template_ID,ExpressCompany_Code,Way_Remark,Status)VALUES(@Way_ID,@Way_Name,@Order_Index,@Template_ID,@ExpressCompany_Code,@Way_Remark,@Status)";
        /// <summary>
        /// SQL_DELETE
        /// </summary>
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "ShippingWays WHERE Way_ID=@Way_ID";
        /// <summary>
        /// SQL_UPDATE
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "ShippingWays SET Way_ID=@Way_ID,Way_Name=@Way_Name,Order_Index=@Order_Index,Template_ID=@Template_ID,ExpressCompany_Code=@ExpressCompany_Code,Way_Remark=@Way_Remark,Status=@Status WHERE Way_ID=@Way_ID";
        /// <summary>
        /// SQL_GETENTITY
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ShippingWays WHERE Way_ID=@Way_ID";
	    /// <summary>
	    /// SQL_EXISTS_BY_ID
	    /// </summary>
	    private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "ShippingWays WHERE Way_ID=@Way_ID";
        /// <summary>
        /// SQL_EXISTS_BY_NAME
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "ShippingWays WHERE Way_Name=@Way_Name";
        /// <summary>
        /// SQL_GETLIST
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM (SELECT way.*,template.Template_Name,template.Weight,template.AddWeight,template.Price,template.AddPrice FROM " + Tb_Prefix + "ShippingWays way INNER JOIN " + Tb_Prefix + "ShippingFeeTemplates template ON way.Template_ID=template.Template_ID) AS T";
        /// <summary>
        /// SQL_GETLIST_CNT
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM {0}";
        /// <summary>
        /// PRO_GETLIST
        /// </summary>
        private string PRO_GETLIST = "va_Pager201301";
        /// <summary>
        /// parms
        /// </summary>
        SqlParameter[] parms;
        /// <summary>
        /// 构造函数
        /// </summary>
        public ShippingWay()
        { }

        #region Insert
        /// <summary>
        /// 插入数据
        /// </summary>
        /// <returns>是否成功</returns>
        public bool Insert(ShippingWayInfo entity)
        {
            // Success means at least one row was inserted. Way_ID comes from the caller's entity.
            try
            {
                // Replaces the shared parms field, as Update also does.
                parms = GetParameters(entity);
                int rowsAffected = Utility.SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception e)
            {
                // CODE_PATH ends in "ShippingWay.", so messages read
                // DAL.ShippingWay.ShippingWay.Insert(...): followed by the original message.
                throw new Exception(CODE_PATH + "ShippingWay.Insert(...):" + e.Message);
            }
        }
        #endregion

        #region Delete
        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="way_ID">Way编号</param>
        /// <returns>是否成功</returns>
        public bool Delete(int way_ID)
        {
            try
            {
                // This local array hides the parms field, which keeps its previous value.
                SqlParameter[] parms = GetKeyParameter(way_ID);
                int rowsAffected = Utility.SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // Deleting an ID with no row affects 0 rows and returns false. This method does
                // not touch the linked fee template.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShippingWay.Delete(...):" + e.Message);
            }
        }
        #endregion

        #region Update
        /// <summary>
        /// 更新数据
        /// </summary>
        /// <returns>是否成功</returns>
        public bool Update(ShippingWayInfo entity)
        {
            try
            {
                // The key is both set and matched from @Way_ID, so Update never changes Way_ID. It
                // can, however, point the way at a different Template_ID.
                parms = GetParameters(entity);
                int rowsAffected = Utility.SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShippingWay.Update(...):" + e.Message);
            }
        }
        #endregion

        #region Exists
        /// <summary>
        /// 判断配送方式是否存在
        /// </summary>
        /// <param name="way_ID">Way编号</param>
        /// <returns>是否成功</returns>
        public bool ExistsByID(int way_ID)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(way_ID);
                SqlDataReader reader = Utility.SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // One row read proves existence. This query reads only ShippingWays, so a way
                // whose template is missing still counts as existing.
                if (reader.Read())
                {
                    exists = true;
                }
                // The reader is closed before the result is returned.
                reader.Close();
                return exists;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShippingWay.ExistsByID(...):" + e.Message);
            }
        }

        /// <summary>
        /// 判断配送方式名称是否存在
        /// </summary>
        /// <param name="way_Name">配送方式名称</param>
        /// <returns>是否成功</returns>
        public bool ExistsByName(string way_Name)
        {
            bool exists = false;
            try
            {
                // Exact-equality lookup on Way_Name, bound as a VarChar parameter.
                SqlParameter[] parms = 
				{ 
				 Utility.SQLHelper.MakeInParam("@Way_Name",SqlDbType.VarChar,way_Name)
				};
                SqlDataReader reader = Utility.SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (reader.Read())
                {
                    exists = true;
                }
                reader.Close();
                return exists;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShippingWay.ExistsByName(...):" + e.Message);
            }
        }

        #endregion

        #region GetEntity
        /// <summary>
        /// 得到实体
        /// </summary>
        /// <param name="way_ID">Way编号</param>
        /// <returns>Entity.ShippingWay</returns>
        public ShippingWayInfo GetEntity(int way_ID)
        {
            // Created up front, so an unknown ID returns a default entity instead of null.
            ShippingWayInfo entity = new ShippingWayInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(way_ID);
                SqlDataReader reader = Utility.SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (reader.Read())
                {
                    // Reads ShippingWays alone, so no template columns are filled here.
                    // Convert.ToInt32 throws if Way_ID, Order_Index or Template_ID is DBNull.
                    entity.Way_ID = Convert.ToInt32(reader["Way_ID"]);
                    entity.Way_Name = reader["Way_Name"].ToString();
                    entity.Order_Index = Convert.ToInt32(reader["Order_Index"]);
                    entity.Template_ID = Convert.ToInt32(reader["Template_ID"]);
                    // String columns tolerate DBNull, which becomes an empty string through
                    // ToString().
                    entity.ExpressCompany_Code = reader["ExpressCompany_Code"].ToString();
                    entity.Way_Remark = reader["Way_Remark"].ToString();
                    entity.Status = reader["Status"].ToString();
                }
                reader.Close();
                return entity;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShippingWay.GetEntity(...):" + e.Message);
            }
        }
        #endregion

        #region GetDataList
        /// <summary>
        /// 得到数据集合
        /// </summary>
        /// <returns>数据集</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter becomes empty, which adds no WHERE clause.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string filter = sqlFilter.ToUpper().Trim();
            // Tested on the trimmed, upper-cased copy. Because the test runs before the try block,
            // the thrown exception has no DAL prefix.
            if (filter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (filter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // SQL_GETLIST already wraps the join as derived table T, so the WHERE and ORDER BY
            // added below apply to joined columns. The inner join leaves out ways whose
            // Template_ID matches no template.
            string sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // For example, filter Price>10 gives SELECT * FROM (SELECT way.*, ... ) AS T WHERE
                // 1=1 AND Price>10.
                sql = sql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // The sort text may name template columns too, such as Order_Index or
                // Template_Name.
                sql = sql + " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = Utility.SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShippingWay.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 得到数据集合
        /// </summary>
        /// <param name="currPage">当前页数</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <returns>数据集</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string filter = sqlFilter.ToUpper().Trim();
            if (filter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (filter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The whole join query is passed in parentheses as @TableName, so the paging procedure
            // reads from a subquery rather than from a plain table.
            string TableNames = "(" + SQL_GETLIST + ")";

            // The key column Way_ID, the filter without WHERE, the sort text, and the page index
            // and page size go to the procedure as given.
            SqlParameter[] parms = {
				    Utility.SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, TableNames),
				    Utility.SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
				    Utility.SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Way_ID"),
				    Utility.SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
				    Utility.SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                    Utility.SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
				    };
            try
            {
                // Uses the inherited ConnectionString from DAOBase rather than
                // DBConfig.ConnectionString.
                DataSet ds = Utility.SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShippingWay.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 得到数据集合(带记录数)
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <returns>数据集</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string filter = sqlFilter.ToUpper().Trim();
                // These checks sit inside the try block, so a rejected filter is rethrown with the
                // GetDataListCnt path in front of the validation message.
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
                    // Plain WHERE is used because nothing precedes it in the count statement.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // The join query is wrapped once more as t, so the count uses the same rows and
                // columns as the list. For example, filter Price>10 gives SELECT COUNT(*) FROM
                // (SELECT * FROM (...) AS T) as t WHERE Price>10.
                string textCmd = string.Format(SQL_GETLIST_CNT, "(" + SQL_GETLIST + ") as t") + " " + sqlFilter;

                // COUNT(*) yields an SQL int, matching the unboxing cast.
                return (int)Utility.SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, textCmd);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShippingWay.GetDataListCnt(...):" + e.Message);
            }
        }
        #endregion

        #region GetParameters
        /// <summary>
        /// 得到参数集合
        /// </summary>
        private SqlParameter[] GetParameters(ShippingWayInfo entity)
        {
            // Covers every placeholder in SQL_INSERT and SQL_UPDATE. Template_ID is bound as an
            // int and links the way to a fee template.
            SqlParameter[] parms = 
            {
			    Utility.SQLHelper.MakeInParam("@Way_ID",SqlDbType.Int,entity.Way_ID),
			    Utility.SQLHelper.MakeInParam("@Way_Name",SqlDbType.VarChar,entity.Way_Name),
			    Utility.SQLHelper.MakeInParam("@Order_Index",SqlDbType.Int,entity.Order_Index),
			    Utility.SQLHelper.MakeInParam("@Template_ID",SqlDbType.Int,entity.Template_ID),
			    Utility.SQLHelper.MakeInParam("@ExpressCompany_Code",SqlDbType.VarChar,entity.ExpressCompany_Code),
			    Utility.SQLHelper.MakeInParam("@Way_Remark",SqlDbType.VarChar,entity.Way_Remark),
			    Utility.SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status)
            };
            return parms;
        }

        /// <summary>
        /// 得到参数集合(带键值)
        /// </summary>
        private SqlParameter[] GetKeyParameter(int way_ID)
        {
            // The key parameter shared by Delete, ExistsByID and GetEntity.
            SqlParameter[] parms = 
            {
			    Utility.SQLHelper.MakeInParam("@Way_ID",SqlDbType.Int,way_ID)
            };
            return parms;
        }
        #endregion

    }
}
