/*
 * Builds and runs report queries over comment ratings. For each rated aspect it counts how many
 * comments gave rating '1', '2' or '3', either per item or overall, and works out each rating's
 * share of the total; one query averages a numeric score instead. Every public method follows the
 * same path: it normalises the caller's filter text, rejects it if it opens with WHERE or AND,
 * prefixes it with AND, and splices it into a SQL template field. The per-item queries also splice
 * in the sort text. The method then runs the result through SQLHelper against
 * DBConfig.ConnectionString and returns the first table. string.Replace returns a new string, so
 * the template fields never change and calls do not affect each other.
 */
using System;
using PRINENOR.Utils;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.BizComponents.Member.Core;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.Member.API;
 

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Query
{
    public class CommentAnalysis : DAOBase
    {
        /// <summary>
        /// Prefix for the messages of rethrown errors. With the class and method names it gives,
        /// for example,
        /// "DAL.CommentAnalysis.CommentAnalysis.Get_ChargeItem_Quanlity_MYD_DataList(...):" before
        /// the database error text.
        /// </summary>
        private const string CODE_PATH = "DAL.CommentAnalysis.";
        private SqlParameter[] parms;

        /// <summary>
        /// Returns one row per item: the counts of Comment_Quality ratings '1', '2' and '3' in A, B
        /// and C, their sum in Total, and their shares in AP, BP and CP. sqlFilter is a bare
        /// condition over the joined master and item rows, and orderBy is a bare ORDER BY list.
        /// </summary>
        public DataTable Get_ChargeItem_Quanlity_MYD_DataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, so the template's WHERE 1=1 gets no extra
            // condition and every comment row is counted.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // Only this trimmed, upper-cased copy is used for the keyword checks. A filter such as
            // "  where x=1" is therefore caught despite its case and leading spaces, while the
            // text spliced into the SQL keeps the caller's spelling.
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
                // The template's WHERE clause already holds 1=1, so the caller's condition must
                // come in as a continuation: "Col='A'" becomes " AND Col='A'", giving "WHERE 1=1
                // AND Col='A'". Empty text is left empty so that no dangling AND appears.
                sqlFilter = " AND " + sqlFilter;
            }
            if (string.IsNullOrEmpty(orderBy))
            {
                // AP is the share column computed in the query's select list. The default
                // therefore lists items with the highest share of rating '1' first and breaks ties
                // by name.
                orderBy = "AP DESC,Item_Name ASC";
            }
            string sql = SQL_GET_QUALITY_MYD;
            sql = sql.Replace("{SQLFilter}", sqlFilter);
            sql = sql.Replace("{OrderBy}", orderBy);
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
                // The template is a single SELECT, so its rows are the first and only table of the
                // DataSet.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                // The database exception is replaced by a new one whose message carries CODE_PATH,
                // the class and method names and the original message. The original exception
                // object and its type are not kept.
                throw new Exception(CODE_PATH + "CommentAnalysis.Get_ChargeItem_Quanlity_MYD_DataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Same steps and result layout as the quality query, but A, B and C count the values of
        /// Comment_Price.
        /// </summary>
        public DataTable Get_ChargeItem_Price_MYD_DataList(string sqlFilter, string orderBy)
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
                sqlFilter = " AND " + sqlFilter;
            }
            if (string.IsNullOrEmpty(orderBy))
            {
                orderBy = "AP DESC,Item_Name ASC";
            }
            string sql = SQL_GET_PRICE_MYD;
            sql = sql.Replace("{SQLFilter}", sqlFilter);
            sql = sql.Replace("{OrderBy}", orderBy);
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CommentAnalysis.Get_ChargeItem_Price_MYD_DataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Same steps and result layout as the quality query, but A, B and C count the values of
        /// Comment_Fenliang.
        /// </summary>
        public DataTable Get_ChargeItem_Fenliang_MYD_DataList(string sqlFilter, string orderBy)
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
                sqlFilter = " AND " + sqlFilter;
            }
            if (string.IsNullOrEmpty(orderBy))
            {
                orderBy = "AP DESC,Item_Name ASC";
            }
            string sql = SQL_GET_FENLIANG_MYD;
            sql = sql.Replace("{SQLFilter}", sqlFilter);
            sql = sql.Replace("{OrderBy}", orderBy);
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CommentAnalysis.Get_ChargeItem_Fenliang_MYD_DataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Takes no sort argument, because its template folds all filtered master rows into one row
        /// of Comment_Service counts with a fixed ORDER BY. The filter may refer only to
        /// va_Comment_Master columns, either unqualified or through alias m.
        /// </summary>
        public DataTable Get_ChargeItem_Service_MYD_DataList(string sqlFilter)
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
                sqlFilter = " AND " + sqlFilter;
            }
            
            string sql = SQL_GET_SERVICE_MYD;
            sql = sql.Replace("{SQLFilter}", sqlFilter);
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CommentAnalysis.Get_ChargeItem_Service_MYD_DataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Same single-row layout and filter rules as the service query, counting Comment_WaitTime
        /// ratings instead.
        /// </summary>
        public DataTable Get_ChargeItem_WaitTime_MYD_DataList(string sqlFilter)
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
                sqlFilter = " AND " + sqlFilter;
            }

            string sql = SQL_GET_WAITTIME_MYD;
            sql = sql.Replace("{SQLFilter}", sqlFilter);
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CommentAnalysis.Get_ChargeItem_WaitTime_MYD_DataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Returns one row holding the average Comment_Score, that average divided by 5 as AP, and
        /// the number of matching master rows. The filter rules are those of the service query.
        /// </summary>
        public DataTable Get_ChargeItem_Zonghe_MYD_DataList(string sqlFilter)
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
                sqlFilter = " AND " + sqlFilter;
            }

            string sql = SQL_GET_ZONGHE_MYD;
            sql = sql.Replace("{SQLFilter}", sqlFilter);
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CommentAnalysis.Get_ChargeItem_Zonghe_MYD_DataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// The innermost query counts comments per item and rating value. After that grouping each
        /// item has at most one row per rating, so MAX(CASE ...) picks that count into A, B or C
        /// and gives 0 for a missing rating. For A=6, B=3 and C=1, Total is 10 and AP, BP and CP
        /// are 0.60, 0.30 and 0.10. The *1.0 makes the division decimal, since integer division
        /// would give 0. Each -- line is a SQL comment ended by its \r\n.
        /// </summary>
        private string SQL_GET_QUALITY_MYD = "SELECT \r\n" +
"Item_Code,\r\n" +
"ITEM_Name,\r\n" +
"A,\r\n" +
"B,\r\n" +
"C,\r\n" +
"(A+B+C) as Total,\r\n" +
"--cast(convert(numeric(10,2), (A*1.0/(A+B+C))*100) as varchar) + '%' as AP,\r\n" +
"--cast(convert(numeric(10,2), (B*1.0/(A+B+C))*100) as varchar) + '%' as BP,\r\n" +
"--cast(convert(numeric(10,2), (C*1.0/(A+B+C))*100) as varchar) + '%' as CP\r\n" +
"convert(numeric(10,2), A*1.0/(A+B+C)) as AP,\r\n" +
"convert(numeric(10,2), B*1.0/(A+B+C)) as BP,\r\n" +
"convert(numeric(10,2), C*1.0/(A+B+C)) as CP\r\n" +
"FROM \r\n" +
"(\r\n" +
"\tSELECT \r\n" +
"    Item_Code,\r\n" +
"\tItem_Name,\r\n" +
"\tmax(CASE WHEN Comment_Quality='1' THEN TotalCount ELSE 0 END) as 'A',\r\n" +
"\tmax(CASE WHEN Comment_Quality='2' THEN TotalCount ELSE 0 END) as 'B',\r\n" +
"\tmax(CASE WHEN Comment_Quality='3' THEN TotalCount ELSE 0 END) as 'C'\r\n" +
"\tFROM \r\n" +
"\t(select Item_Code,item_name, \r\n" +
"\t\tcomment_quality,\r\n" +
"\t\tcount(*) as TotalCount \r\n" +
"\t\tFROM va_Comment_Master m\r\n" +
"\t\tINNER JOIN va_Comment_Items i\r\n" +
"\t\tON m.RID=i.MasterID\r\n" +
"\t\tWHERE 1=1 {SQLFilter}\r\n" +
"\t\tgroup by Item_Code,Item_Name,Comment_quality\r\n" +
"\t)as t group by item_code,Item_Name\r\n" +
") AS T ORDER by {OrderBy}";

        /// <summary>
        /// Same pivot and share calculation as the quality template, over Comment_Price.
        /// </summary>
        private string SQL_GET_PRICE_MYD = "SELECT \r\n" +
"Item_Code,\r\n" +
"ITEM_Name,\r\n" +
"A,\r\n" +
"B,\r\n" +
"C,\r\n" +
"(A+B+C) as Total,\r\n" +
"--cast(convert(numeric(10,2), (A*1.0/(A+B+C))*100) as varchar) + '%' as AP,\r\n" +
"--cast(convert(numeric(10,2), (B*1.0/(A+B+C))*100) as varchar) + '%' as BP,\r\n" +
"--cast(convert(numeric(10,2), (C*1.0/(A+B+C))*100) as varchar) + '%' as CP\r\n" +
"convert(numeric(10,2), A*1.0/(A+B+C)) as AP,\r\n" +
"convert(numeric(10,2), B*1.0/(A+B+C)) as BP,\r\n" +
"convert(numeric(10,2), C*1.0/(A+B+C)) as CP\r\n" +
"FROM \r\n" +
"(\r\n" +
"\tSELECT \r\n" +
"    Item_Code,\r\n" +
"\tItem_Name,\r\n" +
"\tmax(CASE WHEN Comment_Price='1' THEN TotalCount ELSE 0 END) as 'A',\r\n" +
"\tmax(CASE WHEN Comment_Price='2' THEN TotalCount ELSE 0 END) as 'B',\r\n" +
"\tmax(CASE WHEN Comment_Price='3' THEN TotalCount ELSE 0 END) as 'C'\r\n" +
"\tFROM \r\n" +
"\t(select Item_Code,item_name, \r\n" +
"\t\tComment_Price,\r\n" +
"\t\tcount(*) as TotalCount \r\n" +
"\t\tFROM va_Comment_Master m\r\n" +
"\t\tINNER JOIN va_Comment_Items i\r\n" +
"\t\tON m.RID=i.MasterID\r\n" +
"\t\tWHERE 1=1 {SQLFilter}\r\n" +
"\t\tgroup by Item_Code,Item_Name,Comment_Price\r\n" +
"\t)as t group by Item_Code,Item_Name\r\n" +
") AS T ORDER by {OrderBy}";

        /// <summary>
        /// Same pivot and share calculation as the quality template, over Comment_Fenliang.
        /// </summary>
        private string SQL_GET_FENLIANG_MYD = "SELECT \r\n" +
"Item_Code,\r\n" +
"ITEM_Name,\r\n" +
"A,\r\n" +
"B,\r\n" +
"C,\r\n" +
"(A+B+C) as Total,\r\n" +
"--cast(convert(numeric(10,2), (A*1.0/(A+B+C))*100) as varchar) + '%' as AP,\r\n" +
"--cast(convert(numeric(10,2), (B*1.0/(A+B+C))*100) as varchar) + '%' as BP,\r\n" +
"--cast(convert(numeric(10,2), (C*1.0/(A+B+C))*100) as varchar) + '%' as CP\r\n" +
"convert(numeric(10,2), A*1.0/(A+B+C)) as AP,\r\n" +
"convert(numeric(10,2), B*1.0/(A+B+C)) as BP,\r\n" +
"convert(numeric(10,2), C*1.0/(A+B+C)) as CP\r\n" +
"FROM \r\n" +
"(\r\n" +
"\tSELECT \r\n" +
"    Item_Code,\r\n" +
"\tItem_Name,\r\n" +
"\tmax(CASE WHEN Comment_Fenliang='1' THEN TotalCount ELSE 0 END) as 'A',\r\n" +
"\tmax(CASE WHEN Comment_Fenliang='2' THEN TotalCount ELSE 0 END) as 'B',\r\n" +
"\tmax(CASE WHEN Comment_Fenliang='3' THEN TotalCount ELSE 0 END) as 'C'\r\n" +
"\tFROM \r\n" +
"\t(select Item_Code,item_name, \r\n" +
"\t\tComment_Fenliang,\r\n" +
"\t\tcount(*) as TotalCount \r\n" +
"\t\tFROM va_Comment_Master m\r\n" +
"\t\tINNER JOIN va_Comment_Items i\r\n" +
"\t\tON m.RID=i.MasterID\r\n" +
"\t\tWHERE 1=1 {SQLFilter}\r\n" +
"\t\tgroup by Item_Code,Item_Name,Comment_Fenliang\r\n" +
"\t)as t group by Item_Code,Item_Name\r\n" +
") AS T ORDER by {OrderBy}";

        /// <summary>
        /// With no item columns, the middle SELECT has no GROUP BY, so it always yields exactly one
        /// row. When nothing matches, A, B, C, Total and the shares are all NULL. The innermost
        /// query reads only va_Comment_Master, so ratings are counted once per master row.
        /// </summary>
        private string SQL_GET_SERVICE_MYD = @"SELECT 
A,
B,
C,
(A+B+C) as Total,

--cast(convert(numeric(10,2), (A*1.0/(A+B+C))*100) as varchar) + '%' as AP,
--cast(convert(numeric(10,2), (B*1.0/(A+B+C))*100) as varchar) + '%' as BP,
--cast(convert(numeric(10,2), (C*1.0/(A+B+C))*100) as varchar) + '%' as CP

convert(numeric(10,2), A*1.0/(A+B+C)) as AP,
convert(numeric(10,2), B*1.0/(A+B+C)) as BP,
convert(numeric(10,2), C*1.0/(A+B+C)) as CP
FROM 
(
	SELECT 
	max(CASE WHEN Comment_Service='1' THEN TotalCount ELSE 0 END) as 'A',
	max(CASE WHEN Comment_Service='2' THEN TotalCount ELSE 0 END) as 'B',
	max(CASE WHEN Comment_Service='3' THEN TotalCount ELSE 0 END) as 'C'
	FROM 
	(select Comment_Service,
		count(*) as TotalCount 
		FROM va_Comment_Master m
		WHERE 1=1 {SQLFilter}
		group by Comment_Service
	)as t
) AS T ORDER by AP DESC";

        /// <summary>
        /// Same single-row pivot as the service template, over Comment_WaitTime.
        /// </summary>
        private string SQL_GET_WAITTIME_MYD = @"SELECT 
A,
B,
C,
(A+B+C) as Total,

--cast(convert(numeric(10,2), (A*1.0/(A+B+C))*100) as varchar) + '%' as AP,
--cast(convert(numeric(10,2), (B*1.0/(A+B+C))*100) as varchar) + '%' as BP,
--cast(convert(numeric(10,2), (C*1.0/(A+B+C))*100) as varchar) + '%' as CP

convert(numeric(10,2), A*1.0/(A+B+C)) as AP,
convert(numeric(10,2), B*1.0/(A+B+C)) as BP,
convert(numeric(10,2), C*1.0/(A+B+C)) as CP
FROM 
(
	SELECT 
	max(CASE WHEN Comment_WaitTime='1' THEN TotalCount ELSE 0 END) as 'A',
	max(CASE WHEN Comment_WaitTime='2' THEN TotalCount ELSE 0 END) as 'B',
	max(CASE WHEN Comment_WaitTime='3' THEN TotalCount ELSE 0 END) as 'C'
	FROM 
	(select Comment_WaitTime,
		count(*) as TotalCount 
		FROM va_Comment_Master m
		WHERE 1=1 {SQLFilter}
		group by Comment_WaitTime
	)as t
) AS T ORDER by AP DESC";

        /// <summary>
        /// AVG over the numeric cast keeps decimal precision. With no matching rows, AVG gives
        /// NULL, which ISNULL turns into 0 for both SCORE and AP, while COUNT(*) gives 0. For an
        /// average of 4.20, AP is 4.20/5 = 0.84.
        /// </summary>
        private string SQL_GET_ZONGHE_MYD = @"SELECT isnull(SCORE,0) as SCORE,isnull(SCORE,0)/5 AS AP,TotalCommentCount FROM (
select Avg(cast(Comment_Score as numeric(10,2))) as score,COUNT(*) AS TotalCommentCount FROM va_Comment_Master m WHERE 1=1 {SQLFilter}
) AS T";
      
    }
}
