/*
 * Reads and writes rows of the prefixed Units table, with columns RID, Unit_Name and Input_Code.
 * Each method runs one command through SQLHelper. The SQL text comes from instance fields built
 * from the static prefix taken from DBConfig, and the parameters come from GetParameters or
 * GetKeyParameter. Single-row reads are mapped into UnitInfo, list reads return the first
 * DataTable, and writes report whether any row changed. The list and count methods take a
 * caller-written filter fragment that must not start with WHERE or AND. Database failures are
 * rethrown as a new Exception carrying CODE_PATH, a method label and the original message only.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Basic
{
    /// <summary>
    /// Unit数据访问类:UnitDict
    /// </summary>
    public class Unit : DAOBase
    {
        #region 构造方法
        /// <summary>
        /// 构造方法
        /// </summary>
        public Unit()
        {
        }
        #endregion//end 构造方法

        #region 属性字段
        /// <summary>
        /// 表前缀
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// 代码路径
        /// </summary>
        private const string CODE_PATH = "DAL.Basic.";

        #region Sql语句

        /// <summary>
        /// 添加Sql
        /// </summary>
        private string SQL_INSERT =
            "INSERT INTO " + Tb_Prefix + "Units(" +
            "Unit_Name,Input_Code)VALUES(" +
            "@Unit_Name,@Input_Code)";

        /// <summary>
        /// 删除Sql
        /// </summary>
        private string SQL_DELETE =
            "DELETE FROM " + Tb_Prefix + "Units" +
            " WHERE RID=@RID";

        /// <summary>
        /// 更新Sql
        /// </summary>
        private string SQL_UPDATE =
            "UPDATE " + Tb_Prefix + "Units SET " +
            "Unit_Name=@Unit_Name,Input_Code=@Input_Code" +
            " WHERE RID=@RID";

        /// <summary>
        /// 获取实体Sql
        /// </summary>
        private string SQL_GETENTITY =
            "SELECT * FROM " + Tb_Prefix + "Units" +
            " WHERE RID=@RID";

        /// <summary>
        /// 存在（根据编号）Sql
        /// </summary>
        private string SQL_EXISTS_BY_ID =
            "SELECT * FROM " + Tb_Prefix + "Units" +
            " WHERE RID=@RID";

        /// <summary>
        /// 存在（根据名称）Sql
        /// </summary>
        private string SQL_EXISTS_BY_NAME =
            "SELECT * FROM " + Tb_Prefix + "Units" +
            " WHERE Unit_Name=@Unit_Name";

        /// <summary>
        /// 获取列表Sql
        /// </summary>
        private string SQL_GETLIST =
            "SELECT * FROM " + Tb_Prefix + "Units";

        /// <summary>
        /// 获取记录数Sql
        /// </summary>
        private string SQL_GETLIST_CNT =
            "SELECT COUNT(*) FROM " + Tb_Prefix + "Units";

        /// <summary>
        /// 存储过程名：获取数据列表
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion//end Sql语句

        /// <summary>
        /// Insert and Update assign this instance field. Every other method declares a local array
        /// of the same name that hides it.
        /// </summary>
        private SqlParameter[] parms;
        #endregion //end 属性字段

        #region 增删改操作
        /// <summary>
        /// 添加一条数据
        /// </summary>
        /// <param name="entity">实体</param>
        /// <returns>成功：true; 失败：false</returns>
        public bool Insert(UnitInfo entity)
        {
            try
            {
                // Insert gets the same three parameters as Update. The insert text references only
                // @Unit_Name and @Input_Code, so the @RID value supplied here is not written by
                // the statement.
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(
                    DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                // True when at least one row was inserted. If the statement fails, the catch below
                // throws instead of returning false.
                return (rowsAffected > 0 ? true : false);
            }
            catch (Exception e)
            {
                // The new exception keeps only the message text, not the original type or inner
                // exception.
                throw new Exception(CODE_PATH + "UnitDict.Insert(...):" + e.Message);
            }
        }
        /// <summary>
        /// 根据编号删除一条数据
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                // Builds a single @RID parameter, so the delete removes every row whose RID equals
                // rID. With no match, zero rows are affected and the method returns false.
                SqlParameter[] parms = GetKeyParameter(rID);
                int rowsAffected = SQLHelper.ExecuteNonQuery(
                    DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return (rowsAffected > 0 ? true : false);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "UnitDict.Delete(...):" + e.Message);
            }
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(UnitInfo entity)
        {
            // Update relies on entity.RID to pick the row, so an entity without a valid RID
            // updates nothing and returns false.
            try
            {
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(
                    DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return (rowsAffected > 0 ? true : false);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "UnitDict.Update(...):" + e.Message);
            }
        }

        #endregion//end 增删改操作

        #region 查询操作
        /// <summary>
        /// 是否存在该记录（根据编号）
        /// </summary>
        /// <returns>成功：true; 失败：false</returns>
        public bool ExistsByID(int rID)
        {
            bool isExists = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader rd = SQLHelper.ExecuteReader(
                    DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // One successful Read is enough to report existence. The columns brought back by
                // SELECT * are never looked at.
                if (rd.Read())
                {
                    isExists = true;
                }
                // The reader is closed only on the normal path. An exception between ExecuteReader
                // and this line goes straight to the catch.
                rd.Close();
                return isExists;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "UnitDict.ExistsByID(...):" + e.Message);
            }
        }
        /// <summary>
        /// 是否存在该记录（根据名称）
        /// </summary>
        /// <returns>成功：true; 失败：false</returns>
        public bool ExistsByName(string unit_Name)
        {
            bool isExists = false;
            try
            {
                // The name is compared by the database exactly as passed, so case and
                // trailing-space matching follow the column's collation.
                SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@Unit_Name", SqlDbType.VarChar, unit_Name)
				};
                SqlDataReader rd = SQLHelper.ExecuteReader(
                    DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (rd.Read())
                {
                    isExists = true;
                }
                rd.Close();
                return isExists;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "UnitDict.ExistsByName(...):" + e.Message);
            }
        }
        /// <summary>
        /// 根据编号获取一条数据的实体
        /// </summary>
        /// <param name="rID">编号</param>
        /// <returns>数据的实体</returns>
        public UnitInfo GetEntity(int rID)
        {
            // Created before the query, so a missing RID returns this untouched object rather than
            // null. Callers must tell "not found" apart themselves, for example with ExistsByID.
            UnitInfo entity = new UnitInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader rd = SQLHelper.ExecuteReader(
                    DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (rd.Read())
                {
                    // Convert.ToInt32 throws on a NULL RID. The two text columns below turn NULL
                    // into an empty string because DBNull.ToString returns String.Empty.
                    entity.RID = Convert.ToInt32(rd["RID"]);
                    entity.Unit_Name = rd["Unit_Name"].ToString();
                    entity.Input_Code = rd["Input_Code"].ToString();
                }
                rd.Close();
                return entity;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "UnitDict.GetEntity(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取查询的DataTable（不带分页）
        /// </summary>
        /// <param name="sqlFilter">查询条件(例：... prod_StatusID=1 and ...)</param>
        /// <param name="orderBy">排序(格式:"字段1 asc或desc，字段2 asc或desc..."，不带"ORDER BY"字)</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, which means no WHERE clause at all.
            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
            // The upper-cased, trimmed copy is used only for the prefix checks. The untouched
            // sqlFilter is what goes into the SQL. Any filter whose first letters are A-N-D in any
            // case is rejected, including one that starts with a column name beginning with those
            // letters.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                // These checks sit outside the try, so their messages reach the caller without the
                // CODE_PATH prefix.
                throw new Exception(@"参数[sqlFilter]的值不能以""where""开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception(@"参数[sqlFilter]的值不能以""and""开头！");
            }
            string sqlSel = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // For a filter of Unit_Name='kg', the text becomes SELECT * FROM {prefix}Units
                // WHERE 1=1 AND Unit_Name='kg'. The filter is appended as written, not as a
                // parameter.
                sqlSel += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is appended verbatim after ORDER BY, so it must hold only column and
                // direction terms, such as Unit_Name asc.
                sqlSel += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(
                    DBConfig.ConnectionString, CommandType.Text, sqlSel);
                // Only the first result table is returned.
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "UnitDict.GetDataList(...):" + e.Message);
            }
        }
        /// <summary>
        /// 获取查询后的记录集（分页）[基于存储过程]
        /// </summary>
        /// <param name="currPage">当前页码(小于等于0则取第一页)</param>
        /// <param name="sqlFilter">Where字句</param>
        /// <param name="orderBy">排序(格式:"字段1 asc或desc，字段2 asc或desc..."，不带"ORDER BY"字)</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // This overload applies the same filter rules but sends the filter, without any WHERE
            // keyword, to a stored procedure instead of building the SELECT here.
            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception(@"参数[sqlFilter]的值不能以""where""开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception(@"参数[sqlFilter]的值不能以""and""开头！");
            }
            // The table name and the key column RID are passed as plain VarChar values along with
            // the filter, order and paging numbers. How they are combined is decided inside the
            // procedure named by PRO_GETLIST.
            SqlParameter[] parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix+"Units"), //表名
				SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),         //(Where)条件
				SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),//主键
				SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),            //顺序(Order By)
				SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),//页数索引
				SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)  //页大小(每页的记录数)
			};

            try
            {
                // Uses the ConnectionString member inherited from DAOBase, not
                // DBConfig.ConnectionString like the other methods in this class.
                DataSet ds = SQLHelper.ExecuteDataset(
                    ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "UnitDict.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取记录数
        /// </summary>
        /// <returns>记录数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Unlike the list methods, validation here runs inside the try. A rejected filter
                // is therefore rethrown with the CODE_PATH prefix around its message.
                sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception(@"参数[sqlFilter]的值不能以""where""开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception(@"参数[sqlFilter]的值不能以""and""开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // No 1=1 is added here. A filter of Input_Code='KG' gives SELECT COUNT(*) FROM
                    // {prefix}Units WHERE Input_Code='KG', and an empty filter leaves just a
                    // trailing space.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sqlSel = SQL_GETLIST_CNT + " " + sqlFilter;
                // SQL Server returns COUNT(*) as int, so the direct cast matches the boxed type.
                return (int)SQLHelper.ExecuteScalar(
                    ConnectionString, CommandType.Text, sqlSel);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "UnitDict.GetDataListCnt(...):" + e.Message);
            }
        }

        #endregion //end 查询操作

        #region 私有函数

        /// <summary>
        /// 获取添加和更新的参数
        /// </summary>
        /// <param name="entity">实体</param>
        /// <returns>SqlParameter[]</returns>
        private SqlParameter[] GetParameters(UnitInfo entity)
        {
            // All three parameters are always built. Insert uses two of them and Update uses all
            // three.
            SqlParameter[] parms = new SqlParameter[] {
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
				SQLHelper.MakeInParam("@Unit_Name", SqlDbType.VarChar, entity.Unit_Name),
				SQLHelper.MakeInParam("@Input_Code", SqlDbType.VarChar, entity.Input_Code)
			};
            return parms;
        }
        /// <summary>
        /// 获取主键参数(编号)
        /// </summary>
        /// <param name="rID">编号</param>
        /// <returns>SqlParameter[]</returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // The one-element key array shared by Delete, ExistsByID and GetEntity.
            SqlParameter[] parms = new SqlParameter[] {
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
			};
            return parms;
        }
        #endregion//end 私有函数
    }
}
