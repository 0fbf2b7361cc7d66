/*
 * Reads and writes rows of the prefixed Unit_Dict table, keyed by the integer RID, through the
 * static SQLHelper methods. Inserts, updates and deletes report success when at least one row was
 * affected. The lookups open a reader, read at most one row and close it. The list methods either
 * put caller text into a SELECT, or pass it to a paging stored procedure along with RID as the key
 * column. A failure inside any try block is rethrown with a "DAL.Basic." prefix and the method
 * name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.Basic;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Basic
{
    /// <summary>
    /// IDAL数据访问实现类
    /// </summary>
    public class UnitDict : DAOBase
    {
        //增.删.改.查.常用sql操作
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Unit_Dict(Unit_Name,Input_Code)VALUES(@Unit_Name,@Input_Code)";
        /// <summary>
        /// Delete, update and lookup all match on RID, so a row is identified only by that column.
        /// </summary>
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Unit_Dict WHERE RID=@RID";
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Unit_Dict SET Unit_Name=@Unit_Name,Input_Code=@Input_Code WHERE RID=@RID";
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Unit_Dict WHERE RID=@RID";
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Unit_Dict WHERE RID=@RID";
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Unit_Dict WHERE Unit_Name=@Unit_Name";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Unit_Dict";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Unit_Dict";
        /// <summary>
        /// The stored procedure name is the table prefix plus a fixed name, so it is looked up
        /// under the same prefix as the tables.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        //定义的变量
        private const string CODE_PATH = "DAL.Basic.";
        /// <summary>
        /// Insert and Update store their parameters in this shared field. Other methods declare a
        /// local array of the same name that hides it.
        /// </summary>
        private SqlParameter[] parms;
        /// <summary>
        /// Static fields are initialized before instance field initializers run, so the SQL strings
        /// above already see this prefix even though it is declared after them.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// 向数据库增加新记录。
        /// </summary>
        /// <param name="entity">UnitDictInfo数据传输对象</param>
        /// <returns>true成功，false失败</returns>
        public bool Insert(UnitDictInfo entity)
        {
            try
            {
                // GetParameters also adds @RID, but the INSERT text names only Unit_Name and
                // Input_Code, so the row's RID does not come from the entity.
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                // An insert that affects no row returns false rather than throwing.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UnitDict.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据主键删除一条数据。
        /// </summary>
        /// <param name="rID">rID主键</param>
        /// <returns>true成功，false失败</returns>
        public bool Delete(int rID)
        {
            try
            {
                // The key parameter is typed Int, matching the integer RID column in the WHERE
                // clause.
                SqlParameter[] parms = GetKeyParameter(rID);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UnitDict.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 对表的一行数据进行更新。
        /// </summary>
        /// <param name="entity">UnitDictInfo数据传输对象</param>
        /// <returns>true成功，false失败</returns>
        public bool Update(UnitDictInfo entity)
        {
            try
            {
                // The update matches on entity.RID and rewrites only Unit_Name and Input_Code. An
                // RID that matches no row returns false.
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UnitDict.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        /// <param name="rID">rID主键</param>
        /// <returns>true success，false failure</returns>
        public bool ExistsByID(int rID)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // A single row read is enough to report true. The reader is closed right
                // afterwards.
                if (reader.Read())
                {
                    result = true;
                }
                reader.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UnitDict.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        /// <param name="unit_Name">Unit_Name名称</param>
        /// <returns>true success，false failure</returns>
        public bool ExistsByName(string unit_Name)
        {
            bool result = false;
            try
            {
                // The name is compared as given, so whether case or trailing spaces matter depends
                // on the column's collation.
                SqlParameter[] parms = new SqlParameter[] {
					SQLHelper.MakeInParam("@Unit_Name",SqlDbType.VarChar,unit_Name)};
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (reader.Read())
                {
                    result = true;
                }
                reader.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UnitDict.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据编号获取单个实体
        /// </summary>
        /// <param name="rID">编号</param>
        /// <returns>实体对象</returns>
        public UnitDictInfo GetEntity(int rID)
        {
            // If no row matches, the new entity is returned with no fields set from the database,
            // rather than null.
            UnitDictInfo entity = new UnitDictInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (reader.Read())
                {
                    // Convert.ToInt32 turns the boxed column value into an int. The text columns
                    // go through ToString, so a NULL becomes an empty string.
                    entity.RID = Convert.ToInt32(reader["RID"]);
                    entity.Unit_Name = reader["Unit_Name"].ToString();
                    entity.Input_Code = reader["Input_Code"].ToString();
                }
                reader.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UnitDict.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件过滤得到多行数据
        /// </summary>
        /// <param name="sqlFilter">SQL语句的where部分条件，如"title like '%abc%'",不用写where关键字</param>
        /// <param name="orderBy">SQL语句的order部分条件，如"orderid desc",不用写order by关键字</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Null becomes empty, and the text is upper-cased and trimmed before the prefix
            // checks, so "  and x=1" is refused.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // For example, the filter Unit_Name like '%kg%' with order RID desc gives "SELECT
                // * FROM <prefix>Unit_Dict WHERE 1=1 AND Unit_Name like '%kg%' ORDER BY RID desc".
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                // Only the first table of the DataSet is returned.
                DataSet result = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, parms);
                return result.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UnitDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件过滤得到多行数据(应用调用存储过程时)
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">页容量</param>
        /// <param name="sqlFilter">SQL语句的where部分条件，如"title like '%abc%'",不用写where关键字</param>
        /// <param name="orderBy">SQL语句的order部分条件，如"orderid desc",不用写order by关键字</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The filter and ordering are passed to the procedure as plain VarChar values. The
            // page index and page size are passed unchanged.
            SqlParameter[] parms = new SqlParameter[] {
                SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "Unit_Dict"),
                SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),
                SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
                SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
            };
            try
            {
                // This call uses the inherited ConnectionString, while the other methods use
                // DBConfig.ConnectionString.
                DataSet result = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return result.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UnitDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件过滤，获取数据列表条数
        /// </summary>
        /// <param name="sqlFilter">SQL语句的where部分条件，如"title like '%abc%'",不用写where关键字</param>
        /// <returns>数据列表条数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // These checks run inside the try block, so their messages come back with the
                // "DAL.Basic.UnitDict.GetDataListCnt(...):" prefix.
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                else if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // There is no "1=1 AND" here, so Input_Code='KG' becomes "SELECT COUNT(*) FROM
                    // <prefix>Unit_Dict WHERE Input_Code='KG'". An empty filter leaves only a
                    // trailing space.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) returns an int, which makes this direct unboxing cast valid.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UnitDict.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取构建表对象的数据库参数
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns>SqlParameter[]数据库参数</returns>
        private SqlParameter[] GetParameters(UnitDictInfo entity)
        {
            // The names must match the placeholders in SQL_INSERT and SQL_UPDATE. @RID is typed
            // Int and the two text columns are typed VarChar.
            return new SqlParameter[]{
				SQLHelper.MakeInParam("@RID", SqlDbType.Int,entity.RID),
				SQLHelper.MakeInParam("@Unit_Name",SqlDbType.VarChar,entity.Unit_Name),
				SQLHelper.MakeInParam("@Input_Code",SqlDbType.VarChar,entity.Input_Code)};
        }

        /// <summary>
        /// 获取构建表[主键]对象的数据库参数
        /// </summary>
        /// <param name="rID">主键</param>
        /// <returns>SqlParameter[]数据库参数</returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // A fresh single-parameter array is built on each call for the RID lookups and the
            // delete.
            return new SqlParameter[]{
				SQLHelper.MakeInParam("@RID", SqlDbType.Int,rID)};
        }

    }
}
