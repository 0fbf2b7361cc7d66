/*
 * Stores entries of the prefixed ChargeItem_Out_Class_Dict table as OutClassInfo objects, keyed by
 * Class_Code, with the same operations and statement shapes as InClass uses for its dictionary.
 * Writes and lookups bind values through GetParameters or GetKeyParameter and run fixed
 * parameterised SQL. The two GetDataList overloads and GetDataListCnt splice a caller's filter
 * into the query text after refusing any filter that starts with WHERE or AND. Insert and Update
 * assign the instance field parms, and the unpaged GetDataList sends it with its SELECT. Failures
 * are rethrown as a plain Exception whose message starts with the method path.
 */
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Utils;
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Goods
{
    public class OutClass:DAOBase
    {
		#region 构造函数
        /// <summary>
        /// The constructor does nothing. All instance state comes from the field initialisers,
        /// which build the SQL text from the static prefix when the object is created.
        /// </summary>
        public OutClass()
        {}
		
		#endregion
	
		#region  数据表对应的SQL语句

        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// The verbatim strings keep line breaks and indentation inside the SQL. SQL Server treats
        /// these as whitespace, so the statements behave like single-line text.
        /// </summary>
        private string SQL_INSERT =
@"INSERT INTO " + Tb_Prefix + @"ChargeItem_Out_Class_Dict
(Class_Code,Class_Name,Is_SysDefine,Is_Show,Input_Code)VALUES
(@Class_Code,@Class_Name,@Is_SysDefine,@Is_Show,@Input_Code)";
			
		private string SQL_DELETE = 
			@"DELETE FROM " + Tb_Prefix + @"ChargeItem_Out_Class_Dict
			       WHERE Class_Code=@Class_Code";

	    private string SQL_UPDATE = 
@"UPDATE " + Tb_Prefix + @"ChargeItem_Out_Class_Dict SET 
                          Class_Code=@Class_Code,Class_Name=@Class_Name,Is_SysDefine=@Is_SysDefine,
                          Is_Show=@Is_Show,Input_Code=@Input_Code
			WHERE Class_Code=@Class_Code";
			
     	private string SQL_GETENTITY =
@"SELECT * FROM " + Tb_Prefix + @"ChargeItem_Out_Class_Dict
		       WHERE Class_Code=@Class_Code";

	    /// <summary>
	    /// This has the same text as SQL_GETENTITY. ExistsByID only checks whether a first row
	    /// comes back.
	    /// </summary>
	    private string SQL_EXISTS_BY_ID = 
			@"SELECT * FROM " + Tb_Prefix + @"ChargeItem_Out_Class_Dict
			       WHERE Class_Code=@Class_Code";

        private string SQL_EXISTS_BY_NAME =
            @"SELECT * FROM " + Tb_Prefix + @"ChargeItem_Out_Class_Dict
			       WHERE Class_Name=@Class_Name";

        private string SQL_GETLIST =
@"SELECT * FROM " + Tb_Prefix + @"ChargeItem_Out_Class_Dict";

		private string SQL_GETLIST_CNT =
@"SELECT COUNT(*) FROM " + Tb_Prefix + @"ChargeItem_Out_Class_Dict";

		/// <summary>
		/// Name of the stored procedure used by the paged GetDataList.
		/// </summary>
		private string PRO_GETLIST = Tb_Prefix + "Pager201301";
		
		
		
		#endregion

        #region 参数
        /// <summary>
        /// Instance state, assigned by Insert and Update and read by the unpaged GetDataList.
        /// </summary>
        private SqlParameter[] parms;

        private const string CODE_PATH = "DAL.OutClass.";
        #endregion
		
		#region 实现接口

        /// <summary>
        /// 增加一条记录
        /// </summary>
        public bool Insert(OutClassInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
				// The result is true only when at least one row was inserted. A database error
				// surfaces as an exception, not as false.
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_INSERT, parms);
				return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                
                // Only the message of the caught exception is kept. Its type and stack trace are
                // not attached.
                throw new Exception("DAL.OutClass.OutClass.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除一条记录
        /// </summary>
        public bool Delete(string class_Code)
        {
			try
			{
                SqlParameter[] keyParms = GetKeyParameter(class_Code);
				// Deletes by code. The result is false when no row has that Class_Code.
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_DELETE, keyParms);
				return rowsAffected > 0 ? true : false;
			}
			catch(Exception ex)
			{
				throw new Exception("DAL.OutClass.OutClass.Delete(...):" + ex.Message );
			}
        }

        /// <summary>
        /// 更新一条记录
        /// </summary>
        public bool Update(OutClassInfo entity)
        {
			try
			{
                parms = GetParameters(entity);
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text, this.SQL_UPDATE, parms);
				// An entity whose Class_Code matches no row updates nothing, so the method returns
				// false.
				return rowsAffected > 0 ? true : false;
			}
			catch(Exception ex)
			{
                throw new Exception("DAL.OutClass.OutClass.Update(...):" + ex.Message);
			}
        }

        /// <summary>
        /// 根据ID值检查记录是否存在
        /// </summary>
        public bool ExistsByID(string class_Code)
        {
			bool exists = false;
			try
			{
                SqlParameter[] keyParms = GetKeyParameter(class_Code);
                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_ID, keyParms);
				// A single row is enough to answer. The reader is closed before the result is
				// returned.
				if (dataReader.Read())
				{
					exists = true;
				}
				dataReader.Close();
				return exists;
			}
			catch(Exception ex)
			{
				throw new Exception("DAL.OutClass.OutClass.ExistsByID(...):" + ex.Message);
			}
        }

        /// <summary>
        /// 根据名称值检查记录是否存在
        /// </summary>
        public bool ExistsByName(string class_Name)
        {
            bool exists = false;
            try
            {
                // Any row with an equal Class_Name makes the result true, including when several
                // rows share the name.
                SqlParameter[] keyParms = new SqlParameter[]
                {
                    SQLHelper.MakeInParam("@Class_Name",SqlDbType.VarChar,class_Name)
                };
                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_NAME, keyParms);
                if (dataReader.Read())
                {
                    exists = true;
                }
                dataReader.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.OutClass.OutClass.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到一个实体对象
        /// </summary>
        public OutClassInfo GetEntity(string class_Code)
        {
            // Created up front, so an unknown code returns this unfilled object instead of null.
            OutClassInfo entity = new OutClassInfo();
            try
            {
                SqlParameter[] keyParms = GetKeyParameter(class_Code);
                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY, keyParms);
                if (dataReader.Read())
                {
                    // ToString maps a database NULL to an empty string, so each field is always
                    // text.
                    entity.Class_Code = dataReader["Class_Code"].ToString();
                    entity.Class_Name = dataReader["Class_Name"].ToString();
                    entity.Is_SysDefine = dataReader["Is_SysDefine"].ToString();
                    entity.Is_Show = dataReader["Is_Show"].ToString();
                    entity.Input_Code = dataReader["Input_Code"].ToString();

                }
                dataReader.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.OutClass.OutClass.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到数据列表(DataTable)
        /// </summary>
		public DataTable GetDataList( string sqlFilter, string orderBy)
		{
            // A null filter becomes empty, so the checks below and the IsNullOrEmpty test always
            // have a string.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The test compares leading letters after trimming and upper-casing. " Where x" is
            // refused, and so is any filter whose first column name begins with AND.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string strSql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                
                // Example: filter Is_Show='1' with orderBy Class_Name gives SELECT * FROM
                // <prefix>ChargeItem_Out_Class_Dict WHERE 1=1 AND Is_Show='1' ORDER BY Class_Name.
                // Empty arguments return the whole table unordered.
                strSql = strSql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql = strSql + " ORDER BY " + orderBy;
            }

			try
			{
				// Tables[0] holds the single result set of the SELECT.
				DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql, parms);
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception("DAL.OutClass.OutClass.GetDataList(...):" + ex.Message);
			}
		}

		
        /// <summary>
        /// 得到数据列表(DataTable)(通过存储过程得到列表)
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
 
            // The procedure receives the prefixed table name, the filter without a WHERE, and
            // Class_Code as the key field. The page index and size pass through unchanged.
            SqlParameter[] parms = new SqlParameter[]
            {
                SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "ChargeItem_Out_Class_Dict"),
                SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Class_Code"),
				SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
                SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
				SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
            };

			try
			{
				// This uses the inherited ConnectionString, while the single-row methods use
				// DBConfig.ConnectionString.
				DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, this.PRO_GETLIST, parms);
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception("DAL.OutClass.OutClass.GetDataList(...):" + ex.Message );
			}
        }

		
		
        /// <summary>
        /// 得到数据列表的记录条数(通过SQL语句获取)
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
			try
			{
                // The checks sit inside the try here, so a refused filter arrives wrapped with the
                // method prefix. The GetDataList overloads throw it unwrapped.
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
                    // Example: Is_Show='1' becomes WHERE Is_Show='1', giving SELECT COUNT(*) FROM
                    // <prefix>ChargeItem_Out_Class_Dict WHERE Is_Show='1'. An empty filter counts
                    // every row.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string strSql = SQL_GETLIST_CNT + " " + sqlFilter;

				// COUNT(*) returns an int, so this cast unboxes the scalar directly.
				return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql);
			}
			catch(Exception ex)
			{
                throw new Exception("DAL.OutClass.OutClass.GetDataListCnt(...):" + ex.Message);
			}
        }

        #endregion
		
		#region 通用处理方法

        /// <summary>
        /// 获取参数SqlParameter[]
        /// </summary>
        private SqlParameter[] GetParameters(OutClassInfo entity)
        {
            // The names match the placeholders in SQL_INSERT and SQL_UPDATE, and all five values
            // are sent as VarChar. The trailing comma is allowed in a C# array initialiser.
            SqlParameter[] parms = new SqlParameter[]
			{
				SQLHelper.MakeInParam("@Class_Code",SqlDbType.VarChar,entity.Class_Code),
				SQLHelper.MakeInParam("@Class_Name", SqlDbType.VarChar, entity.Class_Name),
				SQLHelper.MakeInParam("@Is_SysDefine", SqlDbType.VarChar, entity.Is_SysDefine),
			    SQLHelper.MakeInParam("@Is_Show", SqlDbType.VarChar, entity.Is_Show),
                SQLHelper.MakeInParam("@Input_Code", SqlDbType.VarChar, entity.Input_Code),
			};
            return parms;
        }
		
        private SqlParameter[] GetKeyParameter(string class_Code)
        {
            // Builds the single VarChar parameter used by every statement that filters on
            // Class_Code.
            SqlParameter[] prams = new SqlParameter[]
			{
                SQLHelper.MakeInParam("@Class_Code",SqlDbType.VarChar,class_Code),
			};
            return prams;
        }

		#endregion
    }
}
