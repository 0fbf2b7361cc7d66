/*
 * Reads and writes rows of the prefixed Payment_Factories table, which holds a Factory_Code key
 * and a Factory_Name, and maps them to PaymentFactoryInfo. Insert, Update, Delete, the two Exists
 * checks and GetEntity run fixed parameterized statements. GetParameters and GetKeyParameter build
 * the parameter arrays for those statements. The list and count methods instead append a
 * caller-supplied SQL fragment to fixed text, and the paged list hands its work to a stored
 * procedure. Every method builds its own parameters, so calls can come in any order, and nearly
 * all database errors reach the caller rewrapped with a CODE_PATH prefix.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Payonline.Core.DataAccess
{
    /// <summary>
    /// 数据库访问类:PaymentFactory
    /// </summary>
	public class PaymentFactory : DAOBase
	{
        #region ==SQL

        /// <summary>
        /// These statements are instance fields that read the static Tb_Prefix. Static fields are
        /// set up before any instance is built, so the prefix is already present even though
        /// Tb_Prefix is declared further down. With a prefix of "pfx_", this becomes "INSERT INTO
        /// pfx_Payment_Factories(...)".
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Payment_Factories(Factory_Code,Factory_Name)VALUES(@Factory_Code,@Factory_Name)";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Payment_Factories WHERE Factory_Code=@Factory_Code";
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Payment_Factories SET Factory_Code=@Factory_Code,Factory_Name=@Factory_Name WHERE Factory_Code=@Factory_Code";
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Payment_Factories WHERE Factory_Code=@Factory_Code";
        /// <summary>
        /// This is the same text as SQL_GETENTITY. ExistsByID only checks whether a first row comes
        /// back.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Payment_Factories WHERE Factory_Code=@Factory_Code";
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Payment_Factories WHERE Factory_Name=@Factory_Name";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Payment_Factories";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Payment_Factories";
        /// <summary>
        /// The {0} placeholder is filled by string.Format in GetTopXDataList with the row limit.
        /// </summary>
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "Payment_Factories";
        /// <summary>
        /// This is the stored procedure name, prefixed like the tables, and the paged GetDataList
        /// calls it.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        /// <summary>
        /// Every wrapped error message starts with this text followed by the method name. For
        /// example, a failed insert gives "DAL.PaymentFactory.Insert(...):" followed by the
        /// original message.
        /// </summary>
        private const string CODE_PATH = "DAL.PaymentFactory.";

        /// <summary>
        /// The prefix is copied from DBConfig once, when the type is first used. A later change to
        /// DBConfig.Tb_Prefix does not reach the SQL text built from it.
        /// </summary>
        private static string Tb_Prefix = PRINENOR.Modules.Payonline.Core.Config.DBConfig.Tb_Prefix;

        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
		public bool Insert(PaymentFactoryInfo entity)
		{
		    try
		    {
                // Both columns are bound from the entity by the shared GetParameters, the same
                // builder Update uses.
                SqlParameter[] parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Payonline.Core.Config.DBConfig.ConnectionString,
                                                             CommandType.Text, SQL_INSERT, parms);
		        // Returns true when the statement reports at least one affected row.
		        return rowsAffected > 0;
		    }
		    catch (Exception ex)
		    {
		        // Only the message of the original exception is carried over. The caller gets a
		        // plain Exception with no InnerException, so the original type and stack are not
		        // kept.
		        throw new Exception(CODE_PATH + @"Insert(...):" + ex.Message);
		    }
		}

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="factory_Code"></param>
        /// <returns></returns>
        public bool Delete(string factory_Code)
        {
            try
            {
                // Delete matches on Factory_Code alone, and the result is false when no row had
                // that code.
                SqlParameter[] parms = GetKeyParameter(factory_Code);
                int rowsAffected = SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Payonline.Core.Config.DBConfig.ConnectionString,
                                                             CommandType.Text, SQL_DELETE, parms);
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + @"Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <returns></returns>
        public bool Update(PaymentFactoryInfo entity)
        {
            try
            {
                // The row is found by entity.Factory_Code. If that code is not in the table, no
                // row changes and the method returns false.
                SqlParameter[] parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Payonline.Core.Config.DBConfig.ConnectionString,
                                                             CommandType.Text, SQL_UPDATE, parms);
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + @"Update(...):" + ex.Message);
            }
        }
		
		/// <summary>
		/// 根据编号判断记录是否存在
		/// </summary>
		/// <param name="factory_Code"></param>
		/// <returns></returns>
		public bool ExistsByID(string factory_Code)
		{
		    bool isExists = false;
		    try
		    {
                SqlParameter[] parms = GetKeyParameter(factory_Code);
                SqlDataReader dr = SQLHelper.ExecuteReader(PRINENOR.Modules.Payonline.Core.Config.DBConfig.ConnectionString,
                                                                     CommandType.Text, SQL_EXISTS_BY_ID, parms);
		        // Any returned row means the code exists. The reader is closed before returning on
		        // this path.
		        if (dr.Read())
		        {
		            isExists = true;
		        }
		        dr.Close();
		        return isExists;
		    }
		    catch (Exception ex)
		    {
		        throw new Exception(CODE_PATH + @"ExistsByID(...):" + ex.Message);
		    }
		}

        /// <summary>
        /// 根据名称判断记录是否存在
        /// </summary>
        /// <param name="factory_Name"></param>
        /// <returns></returns>
        public bool ExistsByName(string factory_Name)
        {
            bool isExists = false;
            try
            {
                // This parameter is built inline because GetKeyParameter only binds @Factory_Code.
                SqlParameter[] parms = {
                                           SQLHelper.MakeInParam("@Factory_Name",SqlDbType.VarChar,factory_Name)
                                       };
                SqlDataReader dr = SQLHelper.ExecuteReader(PRINENOR.Modules.Payonline.Core.Config.DBConfig.ConnectionString,
                                                                     CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                // A match on the name alone is enough, whatever code the matching row has.
                if (dr.Read())
                {
                    isExists = true;
                }
                dr.Close();
                return isExists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + @"ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取对象实体
        /// </summary>
		/// <param name="factory_Code"></param>
        /// <returns></returns>
        public PaymentFactoryInfo GetEntity(string factory_Code)
		{
		    // The entity is created before the query runs. A code that is not found therefore
		    // returns a new PaymentFactoryInfo with nothing read into it, not null.
		    PaymentFactoryInfo entity = new PaymentFactoryInfo();
		    try
		    {
                SqlParameter[] parms = GetKeyParameter(factory_Code);
                SqlDataReader dr = SQLHelper.ExecuteReader(PRINENOR.Modules.Payonline.Core.Config.DBConfig.ConnectionString,
                                                                     CommandType.Text, SQL_GETENTITY, parms);
		        if (dr.Read())
		        {
		            FillEntity(entity,dr);
		        }
		        dr.Close();
		        return entity;
		    }
		    catch (Exception ex)
		    {
		        throw new Exception(CODE_PATH + @"GetEntity(...):" + ex.Message);
		    }
		}

        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="dr"></param>
        private void FillEntity(PaymentFactoryInfo entity, SqlDataReader dr)
        {
            // DBNull.ToString() gives an empty string, so a NULL column becomes "" here.
            // ConvertDataRowToEntity instead leaves such a property unassigned.
            entity.Factory_Code =dr["Factory_Code"].ToString(); 
            entity.Factory_Name =dr["Factory_Name"].ToString(); 
        }

        #region 查询操作

        /// <summary>
        /// 根据条件获取一个DataTable实体(全部)
        /// </summary>
        /// <param name="sqlFilter">WHERE条件SQL语句片段</param>
       /// <param name="orderBy">Order By 字段名称（多字段以;隔开）</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, which means the query gets no WHERE clause.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The check runs on an upper-cased, trimmed copy, so " where x" and "And x" are both
            // rejected. So is any filter that only begins with these letters, such as "ANDX=1".
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                // This exception is thrown outside the try block, so it reaches the caller without
                // the CODE_PATH prefix.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string strSQL = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // With sqlFilter "Factory_Name='A'" and orderBy "Factory_Code DESC", the text
                // becomes "SELECT * FROM pfx_Payment_Factories WHERE 1=1 AND Factory_Name='A'
                // ORDER BY Factory_Code DESC". This prefix is why the filter must not start with
                // WHERE or AND.
                strSQL += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is added as given, so it must be valid ORDER BY text.
                strSQL += " ORDER BY " + orderBy;
            }
            try
            {
                // Only the first result table of the returned DataSet is used.
                return SQLHelper.ExecuteDataset(PRINENOR.Modules.Payonline.Core.Config.DBConfig.ConnectionString, CommandType.Text, strSQL).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + @"GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取Pager类对象的DataList
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">单页记录数</param>
         /// <param name="sqlFilter">WHERE条件SQL语句片段</param>
         /// <param name="orderBy">Order By 字段名称（多字段以;隔开）</param>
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
            // The filter is passed to the procedure exactly as given, without the "WHERE 1=1 AND"
            // prefix. Factory_Code is named as the key field, and the page number and page size go
            // through unchanged.
            SqlParameter[] parms = {             
                                       SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "Payment_Factories"),
                                       SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                                       SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Factory_Code"),
                                       SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                                       SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                                       SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
                                     };
            try
            {
                // This call uses the ConnectionString inherited from DAOBase, not
                // DBConfig.ConnectionString.
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + @"GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件获取记录总数
        /// </summary>
        /// <param name="sqlFilter"></param>
        public int GetDataListCnt(string sqlFilter)
        {
            // Here the validation sits inside the try block. Its exceptions come out wrapped with
            // the "DAL.PaymentFactory.GetDataListCnt(...):" prefix, unlike in the list methods.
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
                    // The count query adds a bare "WHERE " with no 1=1. For example,
                    // "Factory_Name='A'" gives "SELECT COUNT(*) FROM pfx_Payment_Factories WHERE
                    // Factory_Name='A'".
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string strSQL = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back as a boxed int, and the cast unboxes it. With no matching
                // rows the result is 0.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSQL);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + @"GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件获取数据实体TopX
        /// </summary>
        /// <param name="topNum">topNum</param>
        /// <param name="sqlFilter">WHERE条件SQL语句片段</param>
        /// <param name="orderBy">order by 排序字段</param>
        public DataTable GetTopXDataList(int topNum,string sqlFilter, string orderBy)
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
            // For example, a topNum of 10 gives "SELECT TOP 10 * FROM pfx_Payment_Factories", and
            // 0 gives an empty table. The filter and ordering are then added the same way as in
            // GetDataList.
            string strSQL = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                strSQL += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSQL += " ORDER BY " + orderBy;
            }
            try
            {
                return SQLHelper.ExecuteDataset(PRINENOR.Modules.Payonline.Core.Config.DBConfig.ConnectionString, CommandType.Text, strSQL).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + @"GetTopXDataList(...):" + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private SqlParameter[] GetParameters(PaymentFactoryInfo entity)
        {
            // The parameter names match the placeholders in both SQL_INSERT and SQL_UPDATE, so
            // this one array serves both statements.
            SqlParameter[] parms = {
                                       SQLHelper.MakeInParam("@Factory_Code",SqlDbType.VarChar,entity.Factory_Code),
                                       SQLHelper.MakeInParam("@Factory_Name",SqlDbType.VarChar,entity.Factory_Name)
                               };
            return parms;
        }

        /// <summary>
        /// 获取识别符参数
        /// </summary>
		/// <param name="factory_Code"></param>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter(string factory_Code)
		{
           // This single-parameter array is used by every statement keyed on Factory_Code: delete,
           // get and exists-by-ID.
           SqlParameter[] parms = {
                                       SQLHelper.MakeInParam("@Factory_Code",SqlDbType.VarChar,factory_Code)
                                   };
            return parms;
		}

        /// <summary>
        /// DataRow转实体对象
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public PaymentFactoryInfo ConvertDataRowToEntity(DataRow row)
        {
            // Converts one row from a DataTable returned by the list methods. The row must contain
            // both columns, because the DataRow indexer throws ArgumentException for a missing
            // column. A NULL column leaves that property unassigned.
            PaymentFactoryInfo entity = new PaymentFactoryInfo();
            if (row["Factory_Code"] != DBNull.Value)
            {
                entity.Factory_Code = row["Factory_Code"].ToString();
            }
            if (row["Factory_Name"] != DBNull.Value)
            {
                entity.Factory_Name = row["Factory_Name"].ToString();
            }
            return entity;
        }
    }
}
