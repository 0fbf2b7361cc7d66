/*
 * Reads and writes rows of the ProductTypes table, whose full name is the configured table prefix
 * followed by ProductTypes, through SQLHelper on SQL Server. Key and entity values travel as
 * parameters built by GetKeyParameter and GetParameters, and a fetched row is mapped into
 * ProductTypeInfo by FillEntity or ConvertDataRowToEntity. The list and count methods join
 * caller-supplied filter and sort text onto fixed SELECT statements, or pass that text to a paging
 * stored procedure. Each database call sits in a try block, so a failure reaches the caller as a
 * plain Exception whose message begins with the class and method path.
 */
namespace PRINENOR.Modules.Membershop.Core.DataAccess.Basic
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;
    using PRINENOR.BizComponents.SystemBasic.Entities.Models;
    using PRINENOR.Modules.Membershop.Core.Config;
    using PRINENOR.Utils;

    public class ProductType : DAOBase
    {
        private string SQL_DELETE = ("DELETE FROM " + Tb_Prefix + "ProductTypes WHERE Type_ID=@Type_ID");
        /// <summary>
        /// Same text as SQL_GETENTITY. ExistsByID only tests whether a first row comes back.
        /// </summary>
        private string SQL_EXISTS_BY_ID = ("SELECT * FROM " + Tb_Prefix + "ProductTypes WHERE Type_ID=@Type_ID");
        private string SQL_EXISTS_BY_NAME = ("SELECT * FROM " + Tb_Prefix + "ProductTypes WHERE Type_Name=@Type_Name");
        /// <summary>
        /// The {0} placeholder is filled with the row count by string.Format in GetTopXDataList.
        /// </summary>
        private string SQL_GET_TOPX_LIST = ("SELECT TOP {0} * FROM " + Tb_Prefix + "ProductTypes");
        private string SQL_GETENTITY = ("SELECT * FROM " + Tb_Prefix + "ProductTypes WHERE Type_ID=@Type_ID");
        private string SQL_GETLIST = ("SELECT * FROM " + Tb_Prefix + "ProductTypes");
        /// <summary>
        /// GetDataListCnt appends the caller's filter after a WHERE keyword.
        /// </summary>
        private string SQL_GETLIST_CNT = ("SELECT COUNT(*) FROM " + Tb_Prefix + "ProductTypes");
        private string SQL_INSERT = ("INSERT INTO " + Tb_Prefix + "ProductTypes(Type_ID,Type_Name,Input_Code,Order_Index,Status)VALUES(@Type_ID,@Type_Name,@Input_Code,@Order_Index,@Status)");
        /// <summary>
        /// Type_ID is both set and matched from the same parameter, so Update can change the other
        /// columns but never the key.
        /// </summary>
        private string SQL_UPDATE = ("UPDATE " + Tb_Prefix + "ProductTypes SET Type_ID=@Type_ID,Type_Name=@Type_Name,Input_Code=@Input_Code,Order_Index=@Order_Index,Status=@Status WHERE Type_ID=@Type_ID");
        private const string CODE_PATH = "DAL.ProductType.";
        /// <summary>
        /// Holds the parameter array from the most recent Insert or Update. Each of those calls
        /// overwrites it.
        /// </summary>
        private SqlParameter[] parms;
        /// <summary>
        /// Name of the paging stored procedure, built from the table prefix.
        /// </summary>
        private string PRO_GETLIST = (Tb_Prefix +"Pager201301");
        /// <summary>
        /// Read from DBConfig once, when the type is first initialized. Later changes to
        /// DBConfig.Tb_Prefix are not seen by statements already built.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        public ProductType()
        {
        }

        /// <summary>
        /// Returns true when at least one row was removed. For example, Delete(42) with no row 42
        /// gets 0 back from ExecuteNonQuery and returns false.
        /// </summary>
        public bool Delete(int type_ID)
        {
            try
            {
                SqlParameter[] parameterValues = this.GetKeyParameter(type_ID);
                return (SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_DELETE, parameterValues) > 0);
            }
            catch (Exception exception)
            {
                // Only the original message text is kept, so the caller sees a plain Exception
                // without the original type or stack.
                throw new Exception("DAL.ProductType.Delete(...):" + exception.Message);
            }
        }

        /// <summary>
        /// Returns true as soon as the first matching row is read. No further rows are examined.
        /// </summary>
        public bool ExistsByID(int type_ID)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parameterValues = this.GetKeyParameter(type_ID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_ID, parameterValues);
                if (dr.Read())
                {
                    exists = true;
                }
                // The reader is closed before the result is returned.
                dr.Close();
                return exists;
            }
            catch (Exception exception)
            {
                throw new Exception("DAL.ProductType.ExistsByID(...):" + exception.Message);
            }
        }

        /// <summary>
        /// Matches Type_Name by equality, with the name bound as a VarChar parameter.
        /// </summary>
        public bool ExistsByName(string type_Name)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parameterValues = new SqlParameter[] { SQLHelper.MakeInParam("@Type_Name", SqlDbType.VarChar, type_Name) };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_NAME, parameterValues);
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close();
                return exists;
            }
            catch (Exception exception)
            {
                throw new Exception("DAL.ProductType.ExistsByName(...):" + exception.Message);
            }
        }

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, which adds no WHERE clause at all.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The check runs on the trimmed, upper-cased copy, so " where Status='1'" is rejected.
            // This check runs before the try block, so the exception is not given the DAL prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string commandText = this.SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The filter is joined after "1=1 AND", which is why it may not begin with WHERE
                // or AND. For example, filter Status='1' and orderBy Order_Index give SELECT *
                // FROM <prefix>ProductTypes WHERE 1=1 AND Status='1' ORDER BY Order_Index.
                commandText = commandText + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is appended as raw text, with no checks of its own.
                commandText = commandText + " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, commandText);
                // Only the first table of the returned DataSet is used.
                return ds.Tables[0];
            }
            catch (Exception exception)
            {
                throw new Exception("DAL.ProductType.GetDataList(...):" + exception.Message);
            }
        }

        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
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
            // The filter goes to the procedure without a leading WHERE, together with the table
            // name, the key column Type_ID, the sort text, and the page index and page size
            // exactly as the caller passed them.
            SqlParameter[] parameterValues = new SqlParameter[] { SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, (Tb_Prefix + "ProductTypes")), SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter), SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Type_ID"), SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy), SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage), SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize) };
            try
            {
                // Uses the inherited ConnectionString from DAOBase rather than
                // DBConfig.ConnectionString as the other methods do.
                DataSet ds = SQLHelper.ExecuteDataset(base.ConnectionString, CommandType.StoredProcedure, this.PRO_GETLIST, parameterValues);
                return ds.Tables[0];
            }
            catch (Exception exception)
            {
                throw new Exception("DAL.ProductType.GetDataList(...):" + exception.Message);
            }
        }

        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                // Here the checks run inside the try block. A rejected filter is therefore
                // rewrapped, with DAL.ProductType.GetDataListCnt(...): placed in front of the
                // validation message.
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
                    // Plain WHERE without 1=1, because no earlier condition precedes the filter.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // For example, filter Status='1' gives SELECT COUNT(*) FROM <prefix>ProductTypes
                // WHERE Status='1'. An empty filter leaves only a trailing space.
                string commandText = this.SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) yields an SQL int, which matches this unboxing cast to int.
                return (int) SQLHelper.ExecuteScalar(base.ConnectionString, CommandType.Text, commandText);
            }
            catch (Exception exception)
            {
                throw new Exception("DAL.ProductType.GetDataListCnt(...):" + exception.Message);
            }
        }

        /// <summary>
        /// Always returns an entity. When no row matches, the fields keep whatever the
        /// ProductTypeInfo constructor gave them, so a miss looks like an empty record.
        /// </summary>
        public PRINENOR.BizComponents.SystemBasic.Entities.Models.ProductTypeInfo GetEntity(int type_ID)
        {
            PRINENOR.BizComponents.SystemBasic.Entities.Models.ProductTypeInfo entity = new PRINENOR.BizComponents.SystemBasic.Entities.Models.ProductTypeInfo();
            try
            {
                SqlParameter[] parameterValues = this.GetKeyParameter(type_ID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY, parameterValues);
                if (dr.Read())
                {
                    this.FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception exception)
            {
                throw new Exception("DAL.ProductType.GetEntity(...):" + exception.Message);
            }
        }
        /// <summary>
        /// Expects every column to be non-null. Convert.ToInt32 throws on DBNull, while
        /// DBNull.ToString() gives an empty string.
        /// </summary>
        private void FillEntity(PRINENOR.BizComponents.SystemBasic.Entities.Models.ProductTypeInfo entity, SqlDataReader dr)
        {
            entity.Type_ID = Convert.ToInt32(dr["Type_ID"]);
            entity.Type_Name = dr["Type_Name"].ToString();
            entity.Input_Code = dr["Input_Code"].ToString();
            entity.Order_Index = Convert.ToInt32(dr["Order_Index"]);
            entity.Status = dr["Status"].ToString();
        }

        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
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
            // For example, topNum 5 gives SELECT TOP 5 * FROM <prefix>ProductTypes. The filter and
            // sort are then appended exactly as in GetDataList.
            string commandText = string.Format(this.SQL_GET_TOPX_LIST, topNum.ToString());
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                commandText = commandText + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // SQL Server applies TOP after ORDER BY, so the result is the first topNum rows in
                // that order.
                commandText = commandText + " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, commandText);
                return ds.Tables[0];
            }
            catch (Exception exception)
            {
                throw new Exception("DAL.ProductType.GetTopXDataList(...):" + exception.Message);
            }
        }

        /// <summary>
        /// Type_ID comes from the caller's entity and is inserted as given. The table does not
        /// supply it here.
        /// </summary>
        public bool Insert(PRINENOR.BizComponents.SystemBasic.Entities.Models.ProductTypeInfo entity)
        {
            try
            {
                // The parameters are kept in the shared parms field before the statement runs.
                this.parms = this.GetParameters(entity);
                return (SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_INSERT, this.parms) > 0);
            }
            catch (Exception exception)
            {
                throw new Exception("DAL.ProductType.Insert(...):" + exception.Message);
            }
        }

        /// <summary>
        /// Parameter names match the placeholders in both SQL_INSERT and SQL_UPDATE, so one array
        /// serves both statements. SqlClient binds the parameters by name.
        /// </summary>
        private SqlParameter[] GetParameters(PRINENOR.BizComponents.SystemBasic.Entities.Models.ProductTypeInfo entity)
        {
            return new SqlParameter[] { SQLHelper.MakeInParam("@Type_ID", SqlDbType.Int, entity.Type_ID), SQLHelper.MakeInParam("@Type_Name", SqlDbType.VarChar, entity.Type_Name), SQLHelper.MakeInParam("@Input_Code", SqlDbType.VarChar, entity.Input_Code), SQLHelper.MakeInParam("@Order_Index", SqlDbType.Int, entity.Order_Index), SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, entity.Status) };
        }

        /// <summary>
        /// The single key parameter shared by Delete, ExistsByID and GetEntity.
        /// </summary>
        private SqlParameter[] GetKeyParameter(int type_ID)
        {
            return new SqlParameter[] { SQLHelper.MakeInParam("@Type_ID", SqlDbType.Int, type_ID) };
        }

        /// <summary>
        /// Unlike FillEntity, this skips DBNull columns, so a null Order_Index leaves the entity's
        /// default value in place instead of throwing. It suits rows from the DataTables returned
        /// by the list methods.
        /// </summary>
        public PRINENOR.BizComponents.SystemBasic.Entities.Models.ProductTypeInfo ConvertDataRowToEntity(DataRow row)
        {
            PRINENOR.BizComponents.SystemBasic.Entities.Models.ProductTypeInfo entity = new PRINENOR.BizComponents.SystemBasic.Entities.Models.ProductTypeInfo();
            if (row["Type_ID"] != DBNull.Value)
            {
                entity.Type_ID = Convert.ToInt32(row["Type_ID"]);
            }
            if (row["Type_Name"] != DBNull.Value)
            {
                entity.Type_Name = row["Type_Name"].ToString();
            }
            if (row["Input_Code"] != DBNull.Value)
            {
                entity.Input_Code = row["Input_Code"].ToString();
            }
            if (row["Order_Index"] != DBNull.Value)
            {
                entity.Order_Index = Convert.ToInt32(row["Order_Index"]);
            }
            if (row["Status"] != DBNull.Value)
            {
                entity.Status = row["Status"].ToString();
            }
            return entity;
        }

        /// <summary>
        /// Returns false when no row has the entity's Type_ID, because ExecuteNonQuery then reports
        /// 0 rows.
        /// </summary>
        public bool Update(PRINENOR.BizComponents.SystemBasic.Entities.Models.ProductTypeInfo entity)
        {
            try
            {
                this.parms = this.GetParameters(entity);
                return (SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_UPDATE, this.parms) > 0);
            }
            catch (Exception exception)
            {
                throw new Exception("DAL.ProductType.Update(...):" + exception.Message);
            }
        }
    }
}
