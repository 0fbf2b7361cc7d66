/*
 * Maintains the prefixed Member_Level_Dict table of member levels, each identified by Level_Code
 * and carrying a name, a small numeric value, a default flag and a status. Writes and lookups pass
 * DBConfig.ConnectionString, and the paged list and count use the ConnectionString member; no
 * method takes a transaction. SetDefault moves the default flag to one level in a single
 * two-statement batch, and UpdateStatus changes only the Status column. List queries take a bare
 * filter, refused if it starts with WHERE or AND. Failures are rethrown as plain Exceptions whose
 * message begins with the class path.
 */
using System.Data.SqlClient;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.Modules.Membershop.Core.DataAccess
{
    public class MemberLevelDict : DAOBase
    {
        /// <summary>
        /// Messages come out as DAL.MemberLevelDict.MemberLevelDict.Insert(...): plus the original
        /// message, because each method appends the class name again after this prefix.
        /// </summary>
        private const string CODE_PATH = "DAL.MemberLevelDict.";
        /// <summary>
        /// Written with its full namespace because this file has no using for the Config namespace;
        /// being static, it is read once before the instance SQL strings are built from it.
        /// </summary>
        static string Tb_Prefix = PRINENOR.Modules.Membershop.Core.Config.DBConfig.Tb_Prefix;

        /// <summary>
        /// Level_Code is supplied by the caller on insert; it is the key that the other statements
        /// match on.
        /// </summary>
        private string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + "Member_Level_Dict(Level_Code,Level_Name,Level_Value,Is_Default,Status)VALUES(@Level_Code,@Level_Name,@Level_Value,@Is_Default,@Status)";
        private string SQL_DELETE = @"DELETE FROM " + Tb_Prefix + "Member_Level_Dict WHERE Level_Code=@Level_Code";
        /// <summary>
        /// Level_Code appears only in the WHERE clause, so Update cannot change a level's code.
        /// </summary>
        private string SQL_UPDATE = @"UPDATE " + Tb_Prefix + "Member_Level_Dict SET Level_Name=@Level_Name,Level_Value=@Level_Value,Is_Default=@Is_Default,Status=@Status WHERE Level_Code=@Level_Code";
        private string SQL_UPDATE_STATUS = @"UPDATE " + Tb_Prefix + "Member_Level_Dict SET Status=@Status WHERE Level_Code=@Level_Code";
        private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + "Member_Level_Dict WHERE Level_Code=@Level_Code";
        private string SQL_EXISTS_BY_ID = @"SELECT * FROM " + Tb_Prefix + "Member_Level_Dict WHERE Level_Code=@Level_Code";
        /// <summary>
        /// Matches Level_Name by equality through a parameter; whether letter case matters depends
        /// on the column's collation.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + "Member_Level_Dict WHERE Level_Name=@Level_Name";
        private string SQL_GETLIST = @"SELECT * FROM " + Tb_Prefix + "Member_Level_Dict";
        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + "Member_Level_Dict";
        private string SQL_SET_DEFAULT = "UPDATE " + Tb_Prefix + "Member_Level_Dict SET Is_Default='0';UPDATE " + Tb_Prefix + "Member_Level_Dict SET Is_Default='1' WHERE Level_Code=@Level_Code";
        /// <summary>
        /// Same paging procedure name pattern as the other data-access classes, built with the
        /// table prefix.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// Overwritten by Insert, Update, UpdateStatus and SetDefault; the other methods keep their
        /// parameters in locals.
        /// </summary>
        private SqlParameter[] parms;

        //********************************************************************
        /// <summary>
        /// 插入一条记录
        /// </summary>    
        public bool Insert(MemberLevelDictInfo entity)
        {
            try
            {
                // Runs with no transaction; true when at least one row was inserted, and a
                // database error such as a rejected duplicate key arrives wrapped by the catch
                // below.
                parms = GetParameters(entity);
                int cnt = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                return cnt > 0 ? true : false;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CODE_PATH+"MemberLevelDict.Insert(...):" + ex.Message);
            }
        }
        //********************************************************************
        /// <summary>
        /// 删除一条记录
        /// </summary>   
        public bool Delete(string level_Code)
        {
            try
            {
                // Deletes by Level_Code; false when no row had that code.
                SqlParameter[] parms = GetKeyParameter(level_Code);
                int cnt = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return cnt > 0 ? true : false;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CODE_PATH+"MemberLevelDict.Delete(...):" + ex.Message);
            }
        }
        //********************************************************************
        /// <summary>
        /// 更新一条记录
        /// </summary>    
        public bool Update(MemberLevelDictInfo entity)
        {
            try
            {
                // GetParameters also supplies @Level_Code, which SQL_UPDATE uses to choose the
                // row.
                parms = GetParameters(entity);
                int cnt = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return cnt > 0 ? true : false;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CODE_PATH+"MemberLevelDict.Update(...):" + ex.Message);
            }
        }

        //********************************************************************
        /// <summary>
        /// 修改正常状态
        /// </summary>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // key is the Level_Code and value the new Status; the array order does not matter
                // because SqlClient binds these parameters by name.
                parms = new SqlParameter[]
                {
                SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, value),
                SQLHelper.MakeInParam("@Level_Code", SqlDbType.VarChar, key)
                };
                int cnt = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STATUS, parms);
                return cnt > 0 ? true : false;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CODE_PATH+"MemberLevelDict.UpdateStatus(...):" + ex.Message);
            }
        }

        //********************************************************************
        /// <summary>
        /// 判断指定ID的记录是否存在
        /// </summary>    
        public bool ExistsByID(string level_Code)
        {
            bool exists = false;
            try
            {
                // Any row with this Level_Code makes the result true; one Read call is enough.
                SqlParameter[] parms = GetKeyParameter(level_Code);
                SqlDataReader rdr = PRINENOR.Utils.SQLHelper.ExecuteReader(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                if (rdr.Read())
                {
                    exists = true;
                }
                rdr.Close();
                return exists;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CODE_PATH+"MemberLevelDict.ExistsByID(...):" + ex.Message);
            }
        }

        //********************************************************************
        /// <summary>
        /// 判断指定name的记录是否存在
        /// </summary>    
        public bool ExistsByName(string level_Name)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = new SqlParameter[]
                {
                    SQLHelper.MakeInParam("@Level_Name",SqlDbType.VarChar,level_Name)
                };
                SqlDataReader rdr = PRINENOR.Utils.SQLHelper.ExecuteReader(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (rdr.Read())
                {
                    exists = true;
                }
                rdr.Close();
                return exists;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CODE_PATH+"MemberLevelDict.ExistsByName(...):" + ex.Message);
            }
        }

        //********************************************************************
        /// <summary>
        /// 获取MemberLevelDictInfo实体
        /// </summary>   
        public MemberLevelDictInfo GetEntity(string level_Code)
        {
            // Returned even when no row matches, so a missing code gives an entity with default
            // values rather than null.
            MemberLevelDictInfo entity = new MemberLevelDictInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(level_Code);
                SqlDataReader rdr = PRINENOR.Utils.SQLHelper.ExecuteReader(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (rdr.Read())
                {
                        // Columns are copied directly: ToString turns a DBNull text column into an
                        // empty string, while Convert.ToByte on DBNull throws and the error is
                        // wrapped below.
                        entity.Level_Code=rdr["Level_Code"].ToString();
                        entity.Level_Name=rdr["Level_Name"].ToString();
                        // Read as a byte, matching the TinyInt parameter type used when writing,
                        // so level values range from 0 to 255.
                        entity.Level_Value=System.Convert.ToByte(rdr["Level_Value"]);
                        entity.Is_Default=rdr["Is_Default"].ToString();
                        entity.Status=rdr["Status"].ToString();
                }
                rdr.Close();
                return entity;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CODE_PATH+"MemberLevelDict.GetEntity(...):" + ex.Message);
            }
        }

        //********************************************************************
        /// <summary>
        /// 获取列表
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // null is treated as an empty filter; the trimmed upper-case copy is used only to
            // detect a leading WHERE or AND, so ' and Status=1' is refused.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            else
            {
                string commandText = "";
                commandText = SQL_GETLIST;
                // Where 条件
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // With filter Status='1' the text becomes SELECT * FROM the prefixed
                    // Member_Level_Dict WHERE 1=1 AND Status='1'.
                    commandText = commandText + " WHERE 1=1 AND " + sqlFilter;
                }
                // 排序
                if (!string.IsNullOrEmpty(orderBy))
                {
                    // orderBy is appended unchanged, for example Level_Value ASC.
                    commandText = commandText + " ORDER BY " + orderBy;
                }
                try
                {
                    // The validation throws above are outside this try, so only database errors
                    // get the CODE_PATH prefix.
                    DataSet ds = PRINENOR.Utils.SQLHelper.ExecuteDataset(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, commandText);
                    return ds.Tables[0];
                }
                catch (System.Exception ex)
                {
                    throw new System.Exception(CODE_PATH+"MemberLevelDict.GetDataList(...):" + ex.Message);
                }
            }
        }

        //********************************************************************
        /// <summary>
        /// 获取列表(分页格式)
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            else
            {
                // Level_Code is passed as the key column for the paging procedure, because this
                // table is keyed by code rather than by RID.
                SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"Member_Level_Dict"),
                    SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                    SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Level_Code"),
                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                    SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                    SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
                    };
                try
                {
                    // Uses the ConnectionString member rather than DBConfig.ConnectionString.
                    DataSet ds = PRINENOR.Utils.SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                    return ds.Tables[0];
                }
                catch (System.Exception ex)
                {
                    throw new System.Exception(CODE_PATH+"MemberLevelDict.GetDataList(...):" + ex.Message);
                }
            }
        }

        //********************************************************************
        /// <summary>
        /// 获取结果集的个数
        /// </summary>

        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Here the filter checks are inside the try, so their messages come back wrapped
                // with DAL.MemberLevelDict.MemberLevelDict.GetDataListCnt(...): in front.
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                else if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                else
                {
                    // where 
                    if (!string.IsNullOrEmpty(sqlFilter))
                    {
                        // Only WHERE is prefixed here; with an empty filter the text ends after
                        // the table name and counts every row.
                        sqlFilter = "WHERE " + sqlFilter;
                    }
                    string commandText = SQL_GETLIST_CNT + " " + sqlFilter;
                    // COUNT(*) returns an int, so the unboxing cast matches the scalar's type.
                    return (int)PRINENOR.Utils.SQLHelper.ExecuteScalar(ConnectionString, System.Data.CommandType.Text, commandText);
                }


            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CODE_PATH+"MemberLevelDict.GetDataListCnt(...):" + ex.Message);
            }
        }

        //********************************************************************
        /// <summary>
        /// SqlParameter数组参数赋值
        /// </summary>
        private SqlParameter[] GetParameters(MemberLevelDictInfo entity)
        {
            // All five columns are bound, which covers both SQL_INSERT and SQL_UPDATE; Level_Value
            // is sent as TinyInt, so it must fit in a byte.
            return new SqlParameter[]{
                        SQLHelper.MakeInParam("@Level_Code",SqlDbType.VarChar,entity.Level_Code),
                        SQLHelper.MakeInParam("@Level_Name",SqlDbType.VarChar,entity.Level_Name),
                        SQLHelper.MakeInParam("@Level_Value",SqlDbType.TinyInt,entity.Level_Value),
                        SQLHelper.MakeInParam("@Is_Default",SqlDbType.VarChar,entity.Is_Default),
                        SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status)
                        };
        }
        /// <summary>
        /// SQL参数赋值
        /// </summary>   
        private SqlParameter[] GetKeyParameter(string level_Code)
        {
            // Shared by Delete, ExistsByID and GetEntity, whose statements all match on Level_Code
            // alone.
            return new SqlParameter[] {
                        SQLHelper.MakeInParam("@Level_Code",SqlDbType.VarChar,level_Code)
                        };
        }

        //********************************************************************
        /// <summary>
        /// 设置默认
        /// </summary>
        public bool SetDefault(string levelCode)
        {
            try
            {
                // Only the level code is needed, since the batch clears the flag on every row
                // before setting it on this one.
                parms = new SqlParameter[]
                {
                SQLHelper.MakeInParam("@Level_Code", SqlDbType.VarChar, levelCode)
                };
                // Both statements go to the database in one ExecuteNonQuery call, with no
                // transaction passed in.
                int cnt = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_SET_DEFAULT, parms);
                // true when the batch reported any affected rows.
                return cnt > 0 ? true : false;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CODE_PATH+"MemberLevelDict.SetDefault(...):" + ex.Message);
            }
        }
    }
}
