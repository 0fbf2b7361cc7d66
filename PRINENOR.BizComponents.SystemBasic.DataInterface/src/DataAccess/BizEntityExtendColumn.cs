/*
 * Reads and writes rows of the prefixed BizEntity_Extend_Columns table. Each row describes one
 * extra column attached to an entity table: its title, data type, default, list display settings
 * and data-source SQL. Insert and Delete run on a caller-supplied SqlTransaction, while Update,
 * ExistsByName, GetEntity and the list queries open their own connection through SQLHelper.
 * Single-row reads are mapped by FillEntity from a SqlDataReader, and rows of the returned
 * DataTables can be mapped with ConvertDataRowToEntity. Database errors are rethrown as a new
 * Exception whose message starts with the method path.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess
{
    /// <summary>
    /// 表[Membershop_BizEntity_Extend_Columns]的数据访问层(BizEntityExtendColumn)
    /// </summary>
    public class BizEntityExtendColumn:DAOBase 
    {
                #region 自定义变量

        /// <summary>
        /// 表前缀
        /// </summary>
        private static string Tb_Prefix=DBConfig.Tb_Prefix;
        /// <summary>
        /// 与当前类相关的代码文件编号
        /// </summary>
        private const string CODE_PATH = "DAL.BizEntityExtendColumn.";
        /// <summary>
        /// SQL语句参数
        /// </summary>
        private SqlParameter[] parms;

        #endregion
        
        #region SQL语句
          /// <summary>
          /// Lists every column except RID, so Insert never writes RID. The table name is built
          /// from the static prefix each time an instance is created.
          /// </summary>
          private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + @"BizEntity_Extend_Columns(
        Entity_Table_Name,
        Entity_Name,
        Col_Name,
        Col_Title,
        Col_Desc,
        Col_DataType,
        Col_MaxCharacters,
        Col_Value_Options,
        Col_DefaultValue,
        Col_CanBeNull,
        Col_ShowInList,
        Col_Width,
        Col_DataTextAlign,
        Col_DataSourceSQL
        )VALUES(
        @Entity_Table_Name,
        @Entity_Name,
        @Col_Name,
        @Col_Title,
        @Col_Desc,
        @Col_DataType,
        @Col_MaxCharacters,
        @Col_Value_Options,
        @Col_DefaultValue,
        @Col_CanBeNull,
        @Col_ShowInList,
        @Col_Width,
        @Col_DataTextAlign,
        @Col_DataSourceSQL
        )";
  
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + @"BizEntity_Extend_Columns WHERE RID=@RID";
        
        /// <summary>
        /// Only the title, description, value and display settings can change here.
        /// Entity_Table_Name, Entity_Name, Col_Name, Col_DataType and Col_MaxCharacters keep the
        /// values they were given at insert.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + @"BizEntity_Extend_Columns SET
								Col_Title=@Col_Title,
								Col_Desc=@Col_Desc,
								Col_Value_Options=@Col_Value_Options,
								Col_DefaultValue=@Col_DefaultValue,
								Col_CanBeNull=@Col_CanBeNull,
								Col_ShowInList=@Col_ShowInList,
								Col_Width=@Col_Width,
								Col_DataTextAlign=@Col_DataTextAlign,
								Col_DataSourceSQL=@Col_DataSourceSQL
							 WHERE RID=@RID";
       
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + @"BizEntity_Extend_Columns WHERE RID=@RID";
        
        /// <summary>
        /// Matches on the pair of table name and column name, so the same Col_Name may appear under
        /// different entity tables without counting as a match.
        /// </summary>
        private string SQL_EXISTS_BY_COL_NAME = "SELECT * FROM " + Tb_Prefix + @"BizEntity_Extend_Columns WHERE Entity_Table_Name=@Entity_Table_Name AND Col_Name=@Col_Name";
        
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + @"BizEntity_Extend_Columns";
        
        /// <summary>
        /// Used by GetDataListCnt, which appends "WHERE " and the caller's filter directly, without
        /// the "1=1 AND" used by the list query.
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + @"BizEntity_Extend_Columns";
        
        /// <summary>
        /// Name of the paging stored procedure used by the paged GetDataList, built with the same
        /// table prefix.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion
 
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public BizEntityExtendColumn()
        {
        }

        #endregion

        #region 操作数据库方法
         
        /// <summary>
        /// 把对象持久化到数据库中
        /// </summary>
        public bool Insert(BizEntityExtendColumnInfo entity,SqlTransaction trans)
        {
            // The parameters are stored in the instance field parms, which is shared with later
            // calls on the same object. Running on the caller's transaction means the insert
            // commits or rolls back together with the caller's other work.
            try
            {
                //构建SQL语句参数
     		    parms = GetParameters(entity);
     		    //执行SQL语句
		        int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
		        // Returns true when at least one row was written. A failing insert surfaces as the
		        // wrapped exception below rather than as false.
		        return rowsAffected>0 ? true : false;
            }
            catch (Exception ex)
            {
                // Only the original message is carried over, prefixed with the method path so the
                // caller can see which call failed.
                throw new Exception("DAL.BizEntityExtendColumn.BizEntityExtendColumn.Insert(...):" + ex.Message);
            }
        }
        
        /// <summary>
        /// 根据record id删除一条数据
        /// </summary>
        public bool Delete(int rID,SqlTransaction trans)
        {
            try
            {
                //构造SQL语句参数
   		        SqlParameter[] parms = GetKeyParameter(rID);
		        // Runs on the caller's transaction, like Insert.
		        int rowsAffected = SQLHelper.ExecuteNonQuery(trans,CommandType.Text,SQL_DELETE, parms);
		        // A false result means no row had that RID; it is not an error.
		        return  rowsAffected>0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.BizEntityExtendColumn.BizEntityExtendColumn.Delete(...):" + ex.Message);
            }
        }
        
        /// <summary>
        /// 将对象实体中值改变的属性持久化到数据库中
        /// </summary>
        public bool Update(BizEntityExtendColumnInfo entity)
        {
            // Builds its own parameter list instead of using GetParameters, because the UPDATE
            // text sets only the changeable columns; @RID selects the row.
            try
            {
			    //构建SQL语句参数
			    parms = new SqlParameter[] {
						SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
						SQLHelper.MakeInParam("@Col_Title",SqlDbType.VarChar,entity.Col_Title),
						SQLHelper.MakeInParam("@Col_Desc",SqlDbType.VarChar,entity.Col_Desc),
						SQLHelper.MakeInParam("@Col_Value_Options",SqlDbType.VarChar,entity.Col_Value_Options),
						SQLHelper.MakeInParam("@Col_DefaultValue",SqlDbType.VarChar,entity.Col_DefaultValue),
						SQLHelper.MakeInParam("@Col_CanBeNull",SqlDbType.VarChar,entity.Col_CanBeNull),
						SQLHelper.MakeInParam("@Col_ShowInList",SqlDbType.VarChar,entity.Col_ShowInList),
						SQLHelper.MakeInParam("@Col_Width",SqlDbType.VarChar,entity.Col_Width),
						SQLHelper.MakeInParam("@Col_DataTextAlign",SqlDbType.VarChar,entity.Col_DataTextAlign),
						SQLHelper.MakeInParam("@Col_DataSourceSQL",SqlDbType.VarChar,entity.Col_DataSourceSQL)					
			    };
			    //执行SQL语句
			    int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
			    // Returns false when no row carries entity.RID. This call runs on its own
			    // connection, outside any transaction.
			    return rowsAffected>0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.BizEntityExtendColumn.BizEntityExtendColumn.Update(...):" + ex.Message);
            }
        }
         /// <summary>
        /// 根据列名判断是否存在
        /// </summary>
        public bool ExistsByName(string  entity_Table_Name,string colName)
        {
            bool result = false;
            try
            {
                //构建SQL语句参数
                SqlParameter[] prams = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Entity_Table_Name",SqlDbType.VarChar,entity_Table_Name),
                    SQLHelper.MakeInParam("@Col_Name",SqlDbType.VarChar,colName) 					
                };
                //执行SQL语句
                using (SqlDataReader dr=SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_COL_NAME,prams))
                {
                    // Any matching row is enough. Only the first row is read, and the using block
                    // closes the reader before the result is returned.
                    if(dr.Read()){
                        result = true;
                    }
                }  
                return result;
            }
             catch (Exception ex)
             {
                 throw new Exception("DAL.BizEntityExtendColumn.BizEntityExtendColumn.ExistsByName(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据record id获取一条数据
        /// </summary>
        /// <param name="rID">记录ID</param>
        /// <returns></returns>
        public BizEntityExtendColumnInfo GetEntity(int rID)
        {
            // Created before the query, so a RID with no matching row yields a new, unfilled
            // entity rather than null; callers must inspect its fields to tell the two cases
            // apart.
            BizEntityExtendColumnInfo entity = new BizEntityExtendColumnInfo();
            try
            {
                //构造SQL语句参数
                SqlParameter[] parms = GetKeyParameter(rID);
               
                //执行SQL语句
                using (SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms))
                {
                    if (dr.Read())
                    {
                        // Columns are read by name from SELECT *, so the table must keep these
                        // column names.
                        FillEntity(entity,dr);
                    }
                }
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.BizEntityExtendColumn.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 把SqlDataReader中的值填充到实体模型中
        /// </summary>
        private void FillEntity(BizEntityExtendColumnInfo entity,SqlDataReader dr)
        {
				// String columns that are NULL become empty strings through ToString. A NULL RID
				// or Col_MaxCharacters makes Convert.ToInt32 throw, because DBNull cannot convert
				// to Int32; GetEntity then wraps that error.
				entity.RID=Convert.ToInt32(dr["RID"]);
				entity.Entity_Table_Name=dr["Entity_Table_Name"].ToString();
				entity.Entity_Name=dr["Entity_Name"].ToString();
				entity.Col_Name=dr["Col_Name"].ToString();
				entity.Col_Title=dr["Col_Title"].ToString();
				entity.Col_Desc=dr["Col_Desc"].ToString();
				entity.Col_DataType=dr["Col_DataType"].ToString();
				entity.Col_MaxCharacters=Convert.ToInt32(dr["Col_MaxCharacters"]);
				entity.Col_Value_Options=dr["Col_Value_Options"].ToString();
				entity.Col_DefaultValue=dr["Col_DefaultValue"].ToString();
				entity.Col_CanBeNull=dr["Col_CanBeNull"].ToString();
				entity.Col_ShowInList=dr["Col_ShowInList"].ToString();
				entity.Col_Width=dr["Col_Width"].ToString();
				entity.Col_DataTextAlign=dr["Col_DataTextAlign"].ToString();
				entity.Col_DataSourceSQL=dr["Col_DataSourceSQL"].ToString();
        }
        
        /// <summary>
        /// 得到数据表(BizEntityExtendColumn)的数据列表
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The check runs on the trimmed, upper-cased filter because the method adds " WHERE
            // 1=1 AND " itself. A filter whose first word merely starts with those letters, such
            // as a column named Andxxx, is rejected too.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string SQL = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Example: the filter "Entity_Table_Name='Orders'" with orderBy "Col_Name" gives
                // SELECT * FROM <prefix>BizEntity_Extend_Columns WHERE 1=1 AND
                // Entity_Table_Name='Orders' ORDER BY Col_Name. An empty filter or an empty
                // orderBy simply leaves out that clause.
                SQL = SQL + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                SQL = SQL + " ORDER BY " + orderBy;
            }
            // The validation exceptions above are thrown before this try, so they reach the caller
            // unwrapped; only execution errors get the method prefix.
            try
            {
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, SQL).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.BizEntityExtendColumn.BizEntityExtendColumn.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 得到数据表(BizEntityExtendColumn)的数据列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录条数</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns></returns>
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

            // The filter goes to the paging procedure without a leading WHERE, with RID named as
            // the key field. The procedure interprets the page index and page size.
            SqlParameter[] parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + @"BizEntity_Extend_Columns"),
				SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar,sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar,"RID"),
				SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar,orderBy), 
				SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
				SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
    		};
            try
            {
                // Runs as a stored procedure and returns the first table of the resulting DataSet.
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.BizEntityExtendColumn.BizEntityExtendColumn.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到数据表(BizEntityExtendColumn)的总记录数
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            // Unlike the list methods, the validation here sits inside the try, so its exceptions
            // are caught and rethrown with this method's prefix.
            try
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

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Example: the filter "Col_ShowInList='1'" gives SELECT COUNT(*) FROM
                    // <prefix>BizEntity_Extend_Columns WHERE Col_ShowInList='1'. An empty filter
                    // leaves only a trailing space, which counts every row.
                    sqlFilter = "WHERE "+ sqlFilter;
                }
                string SQL = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) returns an int in SQL Server, so unboxing the scalar to int matches its
                // type.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, SQL);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.BizEntityExtendColumn.BizEntityExtendColumn.GetDataListCnt(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 得到Sql参数
        /// </summary>
        private SqlParameter[] GetParameters(BizEntityExtendColumnInfo entity)
        {
            // Parameter names must match the placeholders in SQL_INSERT. @RID is included even
            // though the insert text never references it.
            return new SqlParameter[]{
						SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
						SQLHelper.MakeInParam("@Entity_Table_Name",SqlDbType.VarChar,entity.Entity_Table_Name),
						SQLHelper.MakeInParam("@Entity_Name",SqlDbType.VarChar,entity.Entity_Name),
						SQLHelper.MakeInParam("@Col_Name",SqlDbType.VarChar,entity.Col_Name),
						SQLHelper.MakeInParam("@Col_Title",SqlDbType.VarChar,entity.Col_Title),
						SQLHelper.MakeInParam("@Col_Desc",SqlDbType.VarChar,entity.Col_Desc),
						SQLHelper.MakeInParam("@Col_DataType",SqlDbType.VarChar,entity.Col_DataType),
						SQLHelper.MakeInParam("@Col_MaxCharacters",SqlDbType.Int,entity.Col_MaxCharacters),
						SQLHelper.MakeInParam("@Col_Value_Options",SqlDbType.VarChar,entity.Col_Value_Options),
						SQLHelper.MakeInParam("@Col_DefaultValue",SqlDbType.VarChar,entity.Col_DefaultValue),
						SQLHelper.MakeInParam("@Col_CanBeNull",SqlDbType.VarChar,entity.Col_CanBeNull),
						SQLHelper.MakeInParam("@Col_ShowInList",SqlDbType.VarChar,entity.Col_ShowInList),
						SQLHelper.MakeInParam("@Col_Width",SqlDbType.VarChar,entity.Col_Width),
						SQLHelper.MakeInParam("@Col_DataTextAlign",SqlDbType.VarChar,entity.Col_DataTextAlign),
						SQLHelper.MakeInParam("@Col_DataSourceSQL",SqlDbType.VarChar,entity.Col_DataSourceSQL)					
			};
        }
        /// <summary>
        /// 得到表的主键的Sql参数
        /// </summary>
        /// <param name="rID">记录ID</param>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Shared by Delete and GetEntity; both statements select the row by @RID.
            return new SqlParameter[]{
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
			};
        }
        /// <summary>
        /// 把一个数据行转换为一个BizEntityExtendColumn对象
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public BizEntityExtendColumnInfo ConvertDataRowToEntity(DataRow row)
        {
            // Each column is checked for DBNull, so NULL values leave the property at its
            // constructor default instead of throwing as FillEntity can. The row must still
            // contain every named column, or the DataRow indexer throws.
            BizEntityExtendColumnInfo entity = new BizEntityExtendColumnInfo();
		    if(row["RID"]!=DBNull.Value)
		    {
		        entity.RID=Convert.ToInt32(row["RID"]);
		    }
		    if(row["Entity_Table_Name"]!=DBNull.Value)
		    {
		        entity.Entity_Table_Name=row["Entity_Table_Name"].ToString();
		    }
		    if(row["Entity_Name"]!=DBNull.Value)
		    {
		        entity.Entity_Name=row["Entity_Name"].ToString();
		    }
		    if(row["Col_Name"]!=DBNull.Value)
		    {
		        entity.Col_Name=row["Col_Name"].ToString();
		    }
		    if(row["Col_Title"]!=DBNull.Value)
		    {
		        entity.Col_Title=row["Col_Title"].ToString();
		    }
		    if(row["Col_Desc"]!=DBNull.Value)
		    {
		        entity.Col_Desc=row["Col_Desc"].ToString();
		    }
		    if(row["Col_DataType"]!=DBNull.Value)
		    {
		        entity.Col_DataType=row["Col_DataType"].ToString();
		    }
		    if(row["Col_MaxCharacters"]!=DBNull.Value)
		    {
		        entity.Col_MaxCharacters=Convert.ToInt32(row["Col_MaxCharacters"]);
		    }
		    if(row["Col_Value_Options"]!=DBNull.Value)
		    {
		        entity.Col_Value_Options=row["Col_Value_Options"].ToString();
		    }
		    if(row["Col_DefaultValue"]!=DBNull.Value)
		    {
		        entity.Col_DefaultValue=row["Col_DefaultValue"].ToString();
		    }
		    if(row["Col_CanBeNull"]!=DBNull.Value)
		    {
		        entity.Col_CanBeNull=row["Col_CanBeNull"].ToString();
		    }
		    if(row["Col_ShowInList"]!=DBNull.Value)
		    {
		        entity.Col_ShowInList=row["Col_ShowInList"].ToString();
		    }
		    if(row["Col_Width"]!=DBNull.Value)
		    {
		        entity.Col_Width=row["Col_Width"].ToString();
		    }
		    if(row["Col_DataTextAlign"]!=DBNull.Value)
		    {
		        entity.Col_DataTextAlign=row["Col_DataTextAlign"].ToString();
		    }
		    if(row["Col_DataSourceSQL"]!=DBNull.Value)
		    {
		        entity.Col_DataSourceSQL=row["Col_DataSourceSQL"].ToString();
		    }
            return entity;
        }

        #endregion
    }
}
