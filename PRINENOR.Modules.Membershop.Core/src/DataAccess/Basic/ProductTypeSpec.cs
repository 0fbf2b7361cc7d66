/*
 * Reads and writes rows of the prefixed ProductType_Specs table, each holding a spec name and its
 * values for a product type, keyed by Spec_ID. Key-based calls bind an Int @Spec_ID through
 * GetKeyParameter, and writes bind all five columns through GetParameters. Single rows are read
 * through a SqlDataReader into ProductTypeSpecInfo, while list queries splice the caller's filter
 * and order text into SQL after rejecting a leading WHERE or AND. A lookup by product type and
 * spec name reports whether that pair already exists.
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

    public class ProductTypeSpec : DAOBase
    {
        private string SQL_DELETE = ("DELETE FROM " + Tb_Prefix + "ProductType_Specs WHERE Spec_ID=@Spec_ID");
        private string SQL_EXISTS_BY_ID = ("SELECT * FROM " + Tb_Prefix + "ProductType_Specs WHERE Spec_ID=@Spec_ID");
        /// <summary>
        /// Matches on the pair of product type and name, so the same spec name under a different
        /// product type is not counted.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = ("SELECT * FROM " + Tb_Prefix + "ProductType_Specs WHERE ProductType_ID=@ProductType_ID AND Spec_Name=@Spec_Name");
        private string SQL_GET_TOPX_LIST = ("SELECT TOP {0} * FROM " + Tb_Prefix + "ProductType_Specs");
        private string SQL_GETENTITY = ("SELECT * FROM " + Tb_Prefix + "ProductType_Specs WHERE Spec_ID=@Spec_ID");
        private string SQL_GETLIST = ("SELECT * FROM " + Tb_Prefix + "ProductType_Specs");
        private string SQL_GETLIST_CNT = ("SELECT COUNT(*) FROM " + Tb_Prefix + "ProductType_Specs");
        /// <summary>
        /// Spec_ID is written from the entity, so the caller supplies the key value.
        /// </summary>
        private string SQL_INSERT = ("INSERT INTO " + Tb_Prefix + "ProductType_Specs(Spec_ID,ProductType_ID,Spec_Name,Spec_Values,Order_Index)VALUES(@Spec_ID,@ProductType_ID,@Spec_Name,@Spec_Values,@Order_Index)");
        /// <summary>
        /// Spec_ID is both set and matched by the same parameter, so an update can change every
        /// column except the key, and entity.Spec_ID picks the row.
        /// </summary>
        private string SQL_UPDATE = ("UPDATE " + Tb_Prefix + "ProductType_Specs SET Spec_ID=@Spec_ID,ProductType_ID=@ProductType_ID,Spec_Name=@Spec_Name,Spec_Values=@Spec_Values,Order_Index=@Order_Index WHERE Spec_ID=@Spec_ID");
        private const string CODE_PATH = "DAL.ProductTypeSpec.";
        /// <summary>
        /// Set by Insert and Update; every other method builds its own local array.
        /// </summary>
        private SqlParameter[] parms;
        private string PRO_GETLIST = (Tb_Prefix + "Pager201301");
        /// <summary>
        /// This is declared after the instance fields that use it. That still works because static
        /// fields are initialized before any instance field initializer runs.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        public ProductTypeSpec()
        {
        }

        public bool Delete(int spec_ID)
        {
            try
            {
                SqlParameter[] parameterValues = this.GetKeyParameter(spec_ID);
                // True when a row with this Spec_ID was removed; no match gives false.
                return (SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_DELETE, parameterValues) > 0);
            }
            catch (Exception exception)
            {
                throw new Exception("DAL.ProductTypeSpec.Delete(...):" + exception.Message);
            }
        }

        public bool ExistsByID(int spec_ID)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parameterValues = this.GetKeyParameter(spec_ID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_ID, parameterValues);
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close();
                return exists;
            }
            catch (Exception exception)
            {
                throw new Exception("DAL.ProductTypeSpec.ExistsByID(...):" + exception.Message);
            }
        }

        /// <param name="productTypeID">产品类型ID</param>
        public bool ExistsByName(int productTypeID, string spec_Name)
        {
            // Both values are bound as parameters, and the result turns true as soon as one
            // matching row can be read.
            bool exists = false;
            try
            {
                SqlParameter[] parameterValues = new SqlParameter[] { SQLHelper.MakeInParam("@ProductType_ID", SqlDbType.Int, productTypeID), SQLHelper.MakeInParam("@Spec_Name", SqlDbType.VarChar, spec_Name) };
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
                throw new Exception("DAL.ProductTypeSpec.ExistsByName(...):" + exception.Message);
            }
        }

        public ProductTypeSpecInfo GetEntity(int spec_ID)
        {
            // Created before the query, so a Spec_ID with no row returns an unfilled entity, never
            // null.
            ProductTypeSpecInfo entity = new ProductTypeSpecInfo();
            try
            {
                SqlParameter[] parameterValues = this.GetKeyParameter(spec_ID);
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
                throw new Exception("DAL.ProductTypeSpec.GetEntity(...):" + exception.Message);
            }
        }


        private void FillEntity(ProductTypeSpecInfo entity, SqlDataReader dr)
        {
            // There are no DBNull checks here. A NULL in an integer column throws
            // InvalidCastException, while NULL text becomes an empty string;
            // ConvertDataRowToEntity skips NULLs instead.
            entity.Spec_ID = Convert.ToInt32(dr["Spec_ID"]);
            entity.ProductType_ID = Convert.ToInt32(dr["ProductType_ID"]);
            entity.Spec_Name = dr["Spec_Name"].ToString();
            entity.Spec_Values = dr["Spec_Values"].ToString();
            entity.Order_Index = Convert.ToInt32(dr["Order_Index"]);
        }

        public DataTable GetDataList(string sqlFilter, string orderBy)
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
            string commandText = this.SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Filter "ProductType_ID=2" with orderBy "Order_Index" gives SELECT * FROM
                // <prefix>ProductType_Specs WHERE 1=1 AND ProductType_ID=2 ORDER BY Order_Index.
                commandText = commandText + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                commandText = commandText + " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, commandText);
                return ds.Tables[0];
            }
            catch (Exception exception)
            {
                throw new Exception("DAL.ProductTypeSpec.GetDataList(...):" + exception.Message);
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
            // The procedure receives Spec_ID as this table's key column, plus the page number and
            // size exactly as passed.
            SqlParameter[] parameterValues = new SqlParameter[] { SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, (Tb_Prefix + "ProductType_Specs")), SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter), SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Spec_ID"), SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy), SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage), SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize) };
            try
            {
                // Uses the inherited base.ConnectionString, unlike the unpaged queries, which use
                // DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(base.ConnectionString, CommandType.StoredProcedure, this.PRO_GETLIST, parameterValues);
                return ds.Tables[0];
            }
            catch (Exception exception)
            {
                throw new Exception("DAL.ProductTypeSpec.GetDataList(...):" + exception.Message);
            }
        }

        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Validation sits inside the try, so its messages come back prefixed with
                // DAL.ProductTypeSpec.GetDataListCnt(...):.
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
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // A plain WHERE is used here: filter "ProductType_ID=2" becomes SELECT
                    // COUNT(*) FROM <prefix>ProductType_Specs WHERE ProductType_ID=2.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string commandText = this.SQL_GETLIST_CNT + " " + sqlFilter;
                return (int) SQLHelper.ExecuteScalar(base.ConnectionString, CommandType.Text, commandText);
            }
            catch (Exception exception)
            {
                throw new Exception("DAL.ProductTypeSpec.GetDataListCnt(...):" + exception.Message);
            }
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
            // topNum 10 gives SELECT TOP 10 * FROM <prefix>ProductType_Specs, and the filter and
            // order are then appended as in GetDataList.
            string commandText = string.Format(this.SQL_GET_TOPX_LIST, topNum.ToString());
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                commandText = commandText + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                commandText = commandText + " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, commandText);
                return ds.Tables[0];
            }
            catch (Exception exception)
            {
                throw new Exception("DAL.ProductTypeSpec.GetTopXDataList(...):" + exception.Message);
            }
        }

        public bool Insert(ProductTypeSpecInfo entity)
        {
            try
            {
                // Shares GetParameters with Update, so one array serves both statements.
                this.parms = this.GetParameters(entity);
                return (SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_INSERT, this.parms) > 0);
            }
            catch (Exception exception)
            {
                throw new Exception("DAL.ProductTypeSpec.Insert(...):" + exception.Message);
            }
        }

        private SqlParameter[] GetParameters(ProductTypeSpecInfo entity)
        {
            // The names must match the @ placeholders in SQL_INSERT and SQL_UPDATE. Spec_Name and
            // Spec_Values go as VarChar and the rest as Int.
            return new SqlParameter[] { SQLHelper.MakeInParam("@Spec_ID", SqlDbType.Int, entity.Spec_ID), SQLHelper.MakeInParam("@ProductType_ID", SqlDbType.Int, entity.ProductType_ID), SQLHelper.MakeInParam("@Spec_Name", SqlDbType.VarChar, entity.Spec_Name), SQLHelper.MakeInParam("@Spec_Values", SqlDbType.VarChar, entity.Spec_Values), SQLHelper.MakeInParam("@Order_Index", SqlDbType.Int, entity.Order_Index) };
        }

        private SqlParameter[] GetKeyParameter(int spec_ID)
        {
            return new SqlParameter[] { SQLHelper.MakeInParam("@Spec_ID", SqlDbType.Int, spec_ID) };
        }

        public ProductTypeSpecInfo ConvertDataRowToEntity(DataRow row)
        {
            ProductTypeSpecInfo entity = new ProductTypeSpecInfo();
            // Each column is copied only when it is not DBNull; otherwise the property keeps the
            // value a new ProductTypeSpecInfo gave it. A column missing from the row's table makes
            // the indexer throw ArgumentException.
            if (row["Spec_ID"] != DBNull.Value)
            {
                entity.Spec_ID = Convert.ToInt32(row["Spec_ID"]);
            }
            if (row["ProductType_ID"] != DBNull.Value)
            {
                entity.ProductType_ID = Convert.ToInt32(row["ProductType_ID"]);
            }
            if (row["Spec_Name"] != DBNull.Value)
            {
                entity.Spec_Name = row["Spec_Name"].ToString();
            }
            if (row["Spec_Values"] != DBNull.Value)
            {
                entity.Spec_Values = row["Spec_Values"].ToString();
            }
            if (row["Order_Index"] != DBNull.Value)
            {
                entity.Order_Index = Convert.ToInt32(row["Order_Index"]);
            }
            return entity;
        }

        public bool Update(ProductTypeSpecInfo entity)
        {
            try
            {
                this.parms = this.GetParameters(entity);
                // False when no row has entity.Spec_ID, because nothing was affected.
                return (SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_UPDATE, this.parms) > 0);
            }
            catch (Exception exception)
            {
                throw new Exception("DAL.ProductTypeSpec.Update(...):" + exception.Message);
            }
        }
    }
}
