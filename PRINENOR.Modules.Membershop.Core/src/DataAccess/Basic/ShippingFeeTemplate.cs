/*
 * Stores and reads shipping fee templates (name, weight, price, added weight, added price and
 * ordering) in the prefixed ShippingFeeTemplates table through SQLHelper. Single-row operations
 * bind values as parameters built by GetParameters and GetKeyParameter, and GetEntity maps the one
 * matching row into ShippingFeeTemplateInfo. The list and count methods splice caller-supplied
 * filter and sort text into fixed SELECT statements, or pass it to the va_Pager201301 stored
 * procedure for paging. Each database call is wrapped so failures surface as a plain Exception
 * carrying a method path and the original message.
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
    /// 数据访问类:ShippingFeeTemplate
    /// </summary>
    public class ShippingFeeTemplate : DAOBase
    {
        /// <summary>
        /// TbPrefix 表前缀
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// CODE_PATH
        /// </summary>
	    private const string CODE_PATH = "DAL.ShippingFeeTemplate.";
        /// <summary>
        /// SQL_INSERT
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "ShippingFeeTemplates(Template_ID,Template_Name,Weight,Price,AddWeight,AddPrice,Order_Index)VALUES(@Template_ID,@Template_Name,@Weight,@Price,@AddWeight,@AddPrice,@Order_Index)";
        /// <summary>
        /// SQL_DELETE
        /// </summary>
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "ShippingFeeTemplates WHERE Template_ID=@Template_ID";
        /// <summary>
        /// SQL_UPDATE
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "ShippingFeeTemplates SET Template_ID=@Template_ID,Template_Name=@Template_Name,Weight=@Weight,Price=@Price,AddWeight=@AddWeight,AddPrice=@AddPrice,Order_Index=@Order_Index WHERE Template_ID=@Template_ID";
        /// <summary>
        /// SQL_GETENTITY
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ShippingFeeTemplates WHERE Template_ID=@Template_ID";
	    /// <summary>
	    /// SQL_EXISTS_BY_ID
	    /// </summary>
	    private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "ShippingFeeTemplates WHERE Template_ID=@Template_ID";
        /// <summary>
        /// SQL_EXISTS_BY_NAME
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "ShippingFeeTemplates WHERE Template_Name=@Template_Name";
        /// <summary>
        /// SQL_GETLIST
        /// </summary>
		private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "ShippingFeeTemplates";
        /// <summary>
        /// SQL_GETLIST_CNT
        /// </summary>
		private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "ShippingFeeTemplates";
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
        public ShippingFeeTemplate()
        { }

        #region Insert
        /// <summary>
        /// 插入数据
        /// </summary>
        /// <returns>是否成功</returns>
        public bool Insert(ShippingFeeTemplateInfo entity)
        {
            // A row-count result above zero is the only success signal. Database errors come back
            // as the rewrapped exception.
            try
            {
                // Stored in the shared parms field, which each Insert and Update call replaces.
                parms = GetParameters(entity);
                // Template_ID is taken from the entity and written as given.
                int rowsAffected = Utility.SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception e)
            {
                // CODE_PATH already ends in "ShippingFeeTemplate.", so the message reads
                // DAL.ShippingFeeTemplate.ShippingFeeTemplate.Insert(...): followed by the
                // original message. The other methods here follow the same pattern.
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.Insert(...):" + e.Message);
            }
        }
        #endregion

        #region Delete
        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="template_ID">模板编号</param>
        /// <returns>是否成功</returns>
        public bool Delete(int template_ID)
        {
            try
            {
                // This local array hides the parms field, so Delete leaves the field unchanged.
                SqlParameter[] parms = GetKeyParameter(template_ID);
                int rowsAffected = Utility.SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // For example, deleting an ID that has no row affects 0 rows and returns false.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.Delete(...):" + e.Message);
            }
        }
        #endregion

        #region Update
        /// <summary>
        /// 更新数据
        /// </summary>
        /// <returns>是否成功</returns>
        public bool Update(ShippingFeeTemplateInfo entity)
        {
            try
            {
                // GetParameters supplies @Template_ID for both the SET list and the WHERE clause,
                // so the key itself is never changed.
                parms = GetParameters(entity);
                int rowsAffected = Utility.SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // False means no row carried the entity's Template_ID.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.Update(...):" + e.Message);
            }
        }
        #endregion

        #region Exists
        /// <summary>
        /// 判断模板是否存在
        /// </summary>
        /// <param name="template_ID">模板编号</param>
        /// <returns>是否成功</returns>
        public bool ExistsByID(int template_ID)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(template_ID);
                SqlDataReader reader = Utility.SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // One row read is enough to prove existence. The rest of the result is ignored.
                if (reader.Read())
                {
                    exists = true;
                }
                // The reader is closed before returning.
                reader.Close();
                return exists;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.ExistsByID(...):" + e.Message);
            }
        }

        /// <summary>
        /// 判断模板名称是否存在
        /// </summary>
        /// <param name="template_Name">模板名称</param>
        /// <returns>是否成功</returns>
        public bool ExistsByName(string template_Name)
        {
            bool exists = false;
            try
            {
                // The name is matched by equality in SQL_EXISTS_BY_NAME, bound as a VarChar
                // parameter.
                SqlParameter[] parms = 
				{ 
				 Utility.SQLHelper.MakeInParam("@Template_Name",SqlDbType.VarChar,template_Name)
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
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.ExistsByName(...):" + e.Message);
            }
        }
        #endregion

        #region GetEntity
        /// <summary>
        /// 得到实体
        /// </summary>
        /// <param name="template_ID">模板编号</param>
        /// <returns>Entity.ShippingFeeTemplate</returns>
        public ShippingFeeTemplateInfo GetEntity(int template_ID)
        {
            // Created before the query, so a missing row still yields an entity with its
            // constructor defaults instead of null.
            ShippingFeeTemplateInfo entity = new ShippingFeeTemplateInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(template_ID);
                SqlDataReader reader = Utility.SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (reader.Read())
                {
                    // Every column must be non-null here, because Convert.ToInt32 and
                    // Convert.ToDecimal throw on DBNull.
                    entity.Template_ID = Convert.ToInt32(reader["Template_ID"]);
                    entity.Template_Name = reader["Template_Name"].ToString();
                    entity.Weight = Convert.ToInt32(reader["Weight"]);
                    // Price and AddPrice are read as decimal, while the weights and Order_Index
                    // are read as int. This matches the SqlDbType choices in GetParameters.
                    entity.Price = Convert.ToDecimal(reader["Price"]);
                    entity.AddWeight = Convert.ToInt32(reader["AddWeight"]);
                    entity.AddPrice = Convert.ToDecimal(reader["AddPrice"]);
                    entity.Order_Index = Convert.ToInt32(reader["Order_Index"]);
                }
                reader.Close();
                return entity;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.GetEntity(...):" + e.Message);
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
            // A null filter becomes empty and adds no WHERE clause.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string filter = sqlFilter.ToUpper().Trim();
            // Tested after trimming and upper-casing, so "  And Price>0" is rejected. The
            // exception is thrown outside the try block, so it carries no DAL prefix.
            if (filter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (filter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // For example, filter Weight>500 and orderBy Order_Index give SELECT * FROM
                // <prefix>ShippingFeeTemplates WHERE 1=1 AND Weight>500 ORDER BY Order_Index.
                sql = sql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql = sql + " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = Utility.SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
                // Only the first table of the DataSet is returned.
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.GetDataList(...):" + e.Message);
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


            // The procedure receives the prefixed table name, the filter without any WHERE, the
            // key column Template_ID, the sort text, and the page index and page size as given.
            SqlParameter[] parms = {
				    Utility.SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "ShippingFeeTemplates"),
				    Utility.SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
				    Utility.SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Template_ID"),
				    Utility.SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
				    Utility.SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                    Utility.SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
				    };
            try
            {
                // Uses the inherited ConnectionString from DAOBase, not DBConfig.ConnectionString.
                DataSet ds = Utility.SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.GetDataList(...):" + e.Message);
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
                    // Plain WHERE is added here because the count statement has no 1=1 condition
                    // to follow.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // For example, filter Price>10 gives SELECT COUNT(*) FROM
                // <prefix>ShippingFeeTemplates WHERE Price>10. An empty filter leaves a trailing
                // space, which SQL Server accepts.
                string textCmd = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) returns an SQL int, which the unboxing cast expects.
                return (int)Utility.SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, textCmd);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.GetDataListCnt(...):" + e.Message);
            }
        }
        #endregion

        #region GetParameters
        /// <summary>
        /// 得到参数集合
        /// </summary>
        private SqlParameter[] GetParameters(ShippingFeeTemplateInfo entity)
        {
            // One array serves both SQL_INSERT and SQL_UPDATE, and every placeholder in them is
            // present. SqlClient matches the parameters by name, so their order here does not
            // matter.
            SqlParameter[] parms = 
            {
			    Utility.SQLHelper.MakeInParam("@Template_ID",SqlDbType.Int,entity.Template_ID),
                Utility.SQLHelper.MakeInParam("@Template_Name",SqlDbType.VarChar,entity.Template_Name),
                Utility.SQLHelper.MakeInParam("@Weight",SqlDbType.Int,entity.Weight),
                Utility.SQLHelper.MakeInParam("@Price",SqlDbType.Decimal,entity.Price),
                Utility.SQLHelper.MakeInParam("@AddWeight",SqlDbType.Int,entity.AddWeight),
                Utility.SQLHelper.MakeInParam("@AddPrice",SqlDbType.Decimal,entity.AddPrice),
			    Utility.SQLHelper.MakeInParam("@Order_Index",SqlDbType.Int,entity.Order_Index)
            };
            return parms;
        }

        /// <summary>
        /// 得到参数集合(带键值)
        /// </summary>
        private SqlParameter[] GetKeyParameter(int template_ID)
        {
            // The key parameter shared by Delete, ExistsByID and GetEntity.
            SqlParameter[] parms = 
            {
			    Utility.SQLHelper.MakeInParam("@Template_ID",SqlDbType.Int,template_ID)
            };
            return parms;
        }
        #endregion
    }
}
