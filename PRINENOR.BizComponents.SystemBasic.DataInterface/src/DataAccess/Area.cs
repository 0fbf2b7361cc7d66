/*
 * Reads the area table in three ways. GetEntity loads one row by code through a parameterized
 * query and a data reader. The unpaged list and count methods join caller filter and sort text
 * onto fixed SELECT statements. The paged method hands the filter, key, sort and page values to a
 * stored procedure as parameters. Each filter is first turned from null into empty and refused if
 * it starts with WHERE or AND, because the code adds that keyword itself. Rows become AreaInfo
 * either from a reader, with no null checks, or from a DataRow, skipping DBNull columns; the parms
 * field is reassigned by each call before use.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess
{
    /// <summary>
    /// [数据访问类]
    /// </summary>
    public class Area : DAOBase
    {
        //代码块名称空间
        private const string CODE_PATH = "DAL.Area.";

        //表前缀
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        //CRUD
        //general
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Areas WHERE Area_Code=@Area_Code";
        /// <summary>
        /// Field initializers run for each instance and join the table prefix, read once from
        /// DBConfig, into each statement; with a prefix of va_ this line becomes SELECT * FROM
        /// va_Areas, and GetDataList then appends WHERE and ORDER BY text to it.
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Areas";
        /// <summary>
        /// GetDataListCnt appends a space and its WHERE clause, for example SELECT COUNT(*) FROM
        /// va_Areas WHERE Area_Level=1.
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Areas";
        //SPROCs
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        //Filled parameters
        SqlParameter[] parms;

        #region Constructors
        public Area()
        {
        }
        #endregion

        #region General Operations

        /// <summary>
        /// 根据主健获取实体;
        /// </summary>
        /// <param name="area_Code">主健</param>
        /// <returns>返回Area_Code实体</returns>
        public AreaInfo GetEntity(string area_Code)
        {
            // Created before the query runs, so an unmatched code returns this empty AreaInfo
            // rather than null.
            AreaInfo entity = new AreaInfo();

            #region 数据访问

            try
            {
                // The code is bound as the @Area_Code parameter, so its text is never spliced into
                // the SQL.
                parms = GetKeyParameter(area_Code);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                // Only the first row is read, since Area_Code is the lookup key.
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }

            #endregion
        }

        /// <summary>
        /// 设置实体内容
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="dr"></param>
        private void FillEntity(AreaInfo entity, SqlDataReader dr)
        {
            {
                // No DBNull checks here: DBNull.ToString returns an empty string, so text columns
                // become empty, but a null Area_Level or Order_Index makes Convert throw
                // InvalidCastException, and an Area_Level above 255 throws OverflowException;
                // GetEntity wraps either one.
                entity.Area_Code = dr["Area_Code"].ToString();
                entity.Parent_Code = dr["Parent_Code"].ToString();
                entity.Area_Name = dr["Area_Name"].ToString();
                entity.Short_Name = dr["Short_Name"].ToString();
                entity.Longitude = dr["Longitude"].ToString();
                entity.Latitude = dr["Latitude"].ToString();
                entity.Area_Level = Convert.ToByte(dr["Area_Level"]);
                entity.Order_Index = Convert.ToInt32(dr["Order_Index"]);
                entity.Status = dr["Status"].ToString();
            }
        }

        /// <summary>
        /// (通用方法)根据过滤条件和排序字段，获取数据列表(不分页)
        /// </summary>
        /// <param name="sqlFilter">StringsqlFilter数据过滤条件(SQL-Where条件子句-不带Where,参数例子:Account='abc' and RealName like '%abc%')</param>
        /// <param name="orderBy">String orderByExpression排序(参数例子:Account ASC,RealName DESC)</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            #region 参数检查

            // Null becomes empty so that the prefix checks and the IsNullOrEmpty test can run.
            // Because the checks use the upper-cased, trimmed text, " where x=1" and "And x=1" are
            // both refused, and here they are thrown without the CODE_PATH prefix.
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

            #endregion
            string sqlStr = this.SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The fixed 1=1 lets the filter follow AND; a filter of Area_Level=1 with orderBy
                // Order_Index ASC gives SELECT * FROM <prefix>Areas WHERE 1=1 AND Area_Level=1
                // ORDER BY Order_Index ASC. An empty filter adds no WHERE at all.
                sqlStr += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy gets none of the checks sqlFilter gets; when it is null or empty, the
                // row order is left to the database.
                sqlStr += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet result;
                result = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlStr);
                // The first table of the DataSet holds the SELECT result, which contains every
                // matching row because nothing is paged.
                return result.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取分页数据列表
        /// </summary>
        /// <param name="currPage">currPage当前页(从1开始计算起)</param>
        /// <param name="pageSize">pageSize每页大小</param>
        /// <param name="sqlFilter">sqlFilter数据过滤条件(SQL-Where条件子句-不带Where,参数例：Account LIKE '%123%' AND Status='start')</param>
        /// <param name="orderBy">orderBy排序(参数例：UserId DESC,RealName ASC)</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            #region 参数检查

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

            #endregion

            // The filter and sort travel as procedure parameters rather than being joined into SQL
            // here. The table name va_Areas and the key column Area_Code are fixed strings, and
            // orderBy is passed as given, including null.
            parms = new SqlParameter[]{
				            SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, "va_Areas"),
                            SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
				            SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Area_Code"),
				            SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
				            SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
				            SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize),
				};

            try
            {
                DataSet result;
                // Uses the inherited ConnectionString, whereas GetEntity and the unpaged list pass
                // DBConfig.ConnectionString.
                result = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                // Only the first table is returned, and any further tables the procedure yields
                // are ignored.
                return result.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// (通用方法)根据过滤条件，获取数据列表记录数
        /// </summary>
        /// <param name="sqlFilter">String sqlFilter数据过滤条件(SQL-Where条件子句-不带Where,示例：Account='abc' and RealName like '%w3%')</param>
        public int GetDataListCnt(string sqlFilter)
        {
            // The checks sit inside the try here, so their exceptions also get the GetDataListCnt
            // prefix; in the two list methods they escape without it.
            try
            {
                #region 参数检查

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
                    sqlFilter = "WHERE " + sqlFilter;
                }

                #endregion

                // With an empty filter this is SELECT COUNT(*) FROM <prefix>Areas followed by a
                // trailing space, which SQL Server ignores.
                string sqlStr = SQL_GETLIST_CNT + " " + sqlFilter;
                // SQL Server returns COUNT(*) as int, so the boxed scalar unboxes directly with
                // this cast.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlStr);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 自定义访问方法
        /// <summary>
        /// 将实体类对象转换成SqlParameter[]参数
        /// </summary>
        /// <param name="entity">实体</param>
        /// <returns>SqlParameter[]参数</returns>
        private SqlParameter[] GetParameters(AreaInfo entity)
        {
            // Parameter names match the column names, and Area_Level is bound as TinyInt to match
            // its byte property.
            SqlParameter[] parms = new SqlParameter[]{
                                    SQLHelper.MakeInParam("@Area_Code", SqlDbType.VarChar,entity.Area_Code) //地区编码  varchar(10)
                                    , SQLHelper.MakeInParam("@Parent_Code", SqlDbType.VarChar,entity.Parent_Code) //上级编码  varchar(10)
                                    , SQLHelper.MakeInParam("@Area_Name", SqlDbType.VarChar,entity.Area_Name) //地区名称  varchar(25)
                                    , SQLHelper.MakeInParam("@Short_Name", SqlDbType.VarChar,entity.Short_Name) //地区简称  varchar(25)
                                    , SQLHelper.MakeInParam("@Longitude", SqlDbType.VarChar,entity.Longitude) //经度  varchar(50)
                                    , SQLHelper.MakeInParam("@Latitude", SqlDbType.VarChar,entity.Latitude) //纬度  varchar(50)
                                    , SQLHelper.MakeInParam("@Area_Level", SqlDbType.TinyInt,entity.Area_Level) //地区级别[1-4]1省、2市、3区县、4街道  tinyint(1)
                                    , SQLHelper.MakeInParam("@Order_Index", SqlDbType.Int,entity.Order_Index) //排序号  int
                                    , SQLHelper.MakeInParam("@Status", SqlDbType.VarChar,entity.Status) //状态  char(1)
                                    };
            return parms;
        }

        /// <summary>
        /// 将KEY类对象转换成SqlParameter[]参数
        /// </summary>
        /// <param name="area_Code">主健</param>
        /// <returns>SqlParameter[]参数</returns>
        private SqlParameter[] GetKeyParameter(string area_Code)
        {
            // GetEntity uses this one-element array to bind @Area_Code in SQL_GETENTITY.
            SqlParameter[] parms = new SqlParameter[]{
                                    SQLHelper.MakeInParam("@Area_Code", SqlDbType.VarChar,area_Code) //地区编码  varchar(10)
                                    };
            return parms;
        }

        /// <summary>
        /// 将DataRow转换成实体
        /// </summary>
        /// <param name="row">row数据</param>
        /// <returns>实体结果</returns>
        public AreaInfo ConvertDataRowToEntity(DataRow row)
        {
            // Unlike FillEntity, each column is tested for DBNull first, so a null Area_Level or
            // Order_Index leaves the default instead of throwing. A column missing from the row
            // still throws from the indexer, and an Area_Level above 255 still overflows
            // Convert.ToByte.
            AreaInfo entity = new AreaInfo();
            {
                if (row["Area_Code"] != System.DBNull.Value) entity.Area_Code = row["Area_Code"].ToString();  //地区编码
                if (row["Parent_Code"] != System.DBNull.Value) entity.Parent_Code = row["Parent_Code"].ToString();  //上级编码
                if (row["Area_Name"] != System.DBNull.Value) entity.Area_Name = row["Area_Name"].ToString();  //地区名称
                if (row["Short_Name"] != System.DBNull.Value) entity.Short_Name = row["Short_Name"].ToString();  //地区简称
                if (row["Longitude"] != System.DBNull.Value) entity.Longitude = row["Longitude"].ToString();  //经度
                if (row["Latitude"] != System.DBNull.Value) entity.Latitude = row["Latitude"].ToString();  //纬度
                if (row["Area_Level"] != System.DBNull.Value) entity.Area_Level = Convert.ToByte(row["Area_Level"]);  //地区级别[1-4]1省、2市、3区县、4街道
                if (row["Order_Index"] != System.DBNull.Value) entity.Order_Index = Convert.ToInt32(row["Order_Index"]);  //排序号
                if (row["Status"] != System.DBNull.Value) entity.Status = row["Status"].ToString();  //状态
            }
            return entity;
        }

        #endregion
    }
}
