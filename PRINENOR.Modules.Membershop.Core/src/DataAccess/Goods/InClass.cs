/*
 * Reads and writes rows of the prefixed ChargeItem_In_Class table through SQLHelper, using
 * Class_Code as the key. Insert, Update and Delete each run one parameterized statement and report
 * whether any row was affected. ExistsByID, ExistsByName and GetEntity open a reader, look only at
 * the first row, then close it. The two GetDataList overloads and GetDataListCnt take a filter
 * fragment built by the caller and reject one that starts with WHERE or AND. They then either
 * append it to a SELECT or pass it to the paging stored procedure. Every public method catches
 * failures and rethrows a plain Exception whose message starts with the class and method path.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Goods;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Goods
{
    /// <summary>
    /// Derives from DAOBase. The paged list and the count use its ConnectionString member, while
    /// the other methods read DBConfig.ConnectionString directly.
    /// </summary>
    public class InClass : DAOBase
    {
        private const string CODE_PATH = "DAL.InClass.";//当前类全路径

        /// <summary>
        /// Static field initializers run before the instance fields below, so every SQL string here
        /// is built with the same table prefix.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;//获取表前缀

		//创建入库商品分类表插入命令
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "ChargeItem_In_Class(Class_Code,Class_Name,Is_SysDefine,Is_Show,Input_Code)VALUES(@Class_Code,@Class_Name,@Is_SysDefine,@Is_Show,@Input_Code)";
        //创建入库商品分类表删除命令
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "ChargeItem_In_Class WHERE Class_Code=@Class_Code";
        //创建入库商品分类表更新命令
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "ChargeItem_In_Class SET Class_Code=@Class_Code,Class_Name=@Class_Name,Is_SysDefine=@Is_SysDefine,Is_Show=@Is_Show,Input_Code=@Input_Code WHERE Class_Code=@Class_Code";
        //创建入库商品分类表获取记录实体命令
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ChargeItem_In_Class WHERE Class_Code=@Class_Code";
        //创建入库商品分类表查询记录是否存在命令
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "ChargeItem_In_Class WHERE Class_Code=@Class_Code";
        //创建入库商品分类表查询记录是否存在命令
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "ChargeItem_In_Class WHERE Class_Name=@Class_Name";
        //创建入库商品分类表获取所有记录命令
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "ChargeItem_In_Class";
        //创建入库商品分类表获取所有记录总数命令
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "ChargeItem_In_Class";
        //创建入库商品分类表获取记录集命令(存储过程)
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// Insert and Update store their parameter array in this instance field. The other methods
        /// build local arrays.
        /// </summary>
        private SqlParameter[] parms;

        //创建入库商品分类表插入数据
        public bool Insert(InClassInfo entity)
        {
            try
            {
                // The same five parameters serve both SQL_INSERT and SQL_UPDATE, so both
                // statements must use exactly these parameter names.
                parms = this.GetParameters(entity);
                int iRet = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                // ExecuteNonQuery returns the number of rows affected. A successful single-row
                // insert gives 1, so the method returns true.
                return (iRet > 0) ? true : false;
            }
            catch (Exception ex)
            {
                // Only the message of the failure is carried forward, prefixed with the method
                // path.
                throw new Exception("DAL.InClass.InClass.Insert(...):" + ex.Message);
            }
        }

        //创建入库商品分类表删除数据
        public bool Delete(string class_Code)
        {
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(class_Code);
                int iRet = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // A code that matches no row deletes nothing, so the method returns false instead
                // of throwing.
                return (iRet > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.InClass.InClass.Delete(...):" + ex.Message);
            }
        }

        //创建入库商品分类表更新数据
        public bool Update(InClassInfo entity)
        {
            try
            {
                parms = this.GetParameters(entity);
                // @Class_Code is both assigned and matched in SQL_UPDATE, so this method cannot
                // change a row's code. It only rewrites the other four columns of that row.
                int iRet = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return (iRet > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.InClass.InClass.Update(...):" + ex.Message);
            }
        }

        //创建入库商品分类表ID查询记录是否存在
        public bool ExistsByID(string class_Code)
        {
            bool bResult = false;
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(class_Code);
                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);

                // Only the presence of a first row matters here; no column values are read.
                if (dataReader.Read()) { bResult = true; }
                dataReader.Close();
                return bResult;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.InClass.InClass.ExistsByID(...):" + ex.Message);
            }
        }

        //入库商品分类名称查询记录是否存在
        public bool ExistsByName(string class_Name)
        {
            bool bResult = false;
            try
            {
                // Matches on the exact name only, so a row with a different Class_Code but the
                // same name still makes this return true.
                SqlParameter[] parms = new SqlParameter[] {
				    SQLHelper.MakeInParam("@Class_Name",SqlDbType.VarChar,class_Name)			};
                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);

                if (dataReader.Read()) { bResult = true; }
                dataReader.Close();
                return bResult;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.InClass.InClass.ExistsByName(...):" + ex.Message);
            }
        }

        //创建入库商品分类表获取记录实体(主键参数方式)
        public InClassInfo GetEntity(string class_Code)
        {
            // The entity is created before the query, so a code with no row still returns an
            // object with its fields at their defaults rather than null.
            InClassInfo entity = new InClassInfo();
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(class_Code);
                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);

                // Only the first row is mapped. Each column, including Is_SysDefine and Is_Show,
                // is converted to a string with ToString.
                if (dataReader.Read())
                {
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
                throw new Exception("DAL.InClass.InClass.GetEntity(...):" + ex.Message);
            }
        }

        //获取记录集
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter becomes an empty string, so the checks below never see null.
            sqlFilter = (sqlFilter == null) ? String.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The check runs on a trimmed upper-case copy, so " where x=1" is rejected too. The
            // method adds its own WHERE clause.
            if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

            string cmdText = SQL_GETLIST;
            // Example: filter "Is_Show='1'" and orderBy "Class_Name" produce "SELECT * FROM
            // <prefix>ChargeItem_In_Class WHERE 1=1 AND Is_Show='1' ORDER BY Class_Name".
            if (!String.IsNullOrEmpty(sqlFilter)) { cmdText += " WHERE 1=1 AND " + sqlFilter; }
            if (!String.IsNullOrEmpty(orderBy)) { cmdText += " ORDER BY " + orderBy; }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.InClass.InClass.GetDataList(...):" + ex.Message);
            }
        }

        //获取记录集设定查询条件分页
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? String.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

            // The filter goes to the procedure without any WHERE. Class_Code is named as the key
            // field, and the page index and size pass through unchanged.
            SqlParameter[] parms = new SqlParameter[] {
				SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"ChargeItem_In_Class"),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Class_Code"),
				SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
				SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
				SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)	};

            try
            {
                // The first table of the result set is returned as the page.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.InClass.InClass.GetDataList(...):" + ex.Message);
            }
        }

        //获取所有记录带设定查询条件的总记录数
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The validation runs inside the try block, so its exception is caught and
                // rethrown with the GetDataListCnt prefix.
                sqlFilter = (sqlFilter == null) ? String.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
                if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

                if (!String.IsNullOrEmpty(sqlFilter)) { sqlFilter = "WHERE " + sqlFilter; }

                // Example: filter "Is_Show='1'" gives "SELECT COUNT(*) FROM
                // <prefix>ChargeItem_In_Class WHERE Is_Show='1'". An empty filter counts every
                // row.
                string cmdText = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) yields an int, so unboxing the scalar with (int) matches its type.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, cmdText);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.InClass.InClass.GetDataListCnt(...):" + ex.Message);
            }
        }

        //得到创建入库商品分类表参数
        private SqlParameter[] GetParameters(InClassInfo entity)
        {
            SqlParameter[] parms = new SqlParameter[] {			
				SQLHelper.MakeInParam("@Class_Code",SqlDbType.VarChar,entity.Class_Code),
				SQLHelper.MakeInParam("@Class_Name",SqlDbType.VarChar,entity.Class_Name),
				SQLHelper.MakeInParam("@Is_SysDefine",SqlDbType.VarChar,entity.Is_SysDefine),
				SQLHelper.MakeInParam("@Is_Show",SqlDbType.VarChar,entity.Is_Show),
				SQLHelper.MakeInParam("@Input_Code",SqlDbType.VarChar,entity.Input_Code)	};
            return parms;
        }

        //得到创建入库商品分类表删除(主键参数方式)
        private SqlParameter[] GetKeyParameter(string class_Code)
        {
            // Delete, ExistsByID and GetEntity all share this single @Class_Code parameter.
            SqlParameter[] parms = new SqlParameter[] { SQLHelper.MakeInParam("@Class_Code", SqlDbType.VarChar, class_Code) };

            return parms;
        }
    }
}
