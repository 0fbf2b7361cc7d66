/*
 * Builds satisfaction statistics from comment records. For one rating column it counts the values
 * '1', '2' and '3' as A, B and C and gives each one's share of their total, either as one overall
 * row or per item through the item join. A separate query averages Comment_Score. Every method
 * appends the raw filter after WHERE 1=1 only when Where() returns non-empty text.
 */
using System;
using System.Data;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Query
{
    /// <summary>
    /// [DAL] 满意度评论分析（va_Comment_Master/va_Comment_Items，评价值1/2/3为A/B/C）
    /// </summary>
    public class CommentAnalysis : TableDAO<object>
    {
        public CommentAnalysis() : base("Comment_Master", "RID", "RID") { }

        /// <summary>按某评价列统计A/B/C的条数与占比；byItem为true时按商品分组</summary>
        private DataTable GetABC(string column, bool byItem, string sqlFilter, string orderBy)
        {
            // Only the length of Where's result decides whether there is a filter; the raw
            // sqlFilter, not that result, is what gets appended.
            string filter = Where(sqlFilter);
            filter = filter.Length == 0 ? "" : " AND " + sqlFilter;
            string keys = byItem ? "Item_Code,Item_Name," : "";
            // Example: A=3, B=1, C=0 gives Total 4, AP 0.75, BP 0.25, CP 0. The *1.0 forces
            // decimal division before rounding to two places, and a group with no 1/2/3 values
            // gets shares of 0 instead of dividing by zero.
            string sql = "SELECT " + keys + "A,B,C,(A+B+C) AS Total,"
                + "CASE WHEN A+B+C=0 THEN 0 ELSE convert(numeric(10,2), A*1.0/(A+B+C)) END AS AP,"
                + "CASE WHEN A+B+C=0 THEN 0 ELSE convert(numeric(10,2), B*1.0/(A+B+C)) END AS BP,"
                + "CASE WHEN A+B+C=0 THEN 0 ELSE convert(numeric(10,2), C*1.0/(A+B+C)) END AS CP FROM ("
                + "SELECT " + keys
                + "SUM(CASE WHEN " + column + "='1' THEN 1 ELSE 0 END) AS A,"
                + "SUM(CASE WHEN " + column + "='2' THEN 1 ELSE 0 END) AS B,"
                + "SUM(CASE WHEN " + column + "='3' THEN 1 ELSE 0 END) AS C FROM " + Tb_Prefix + "Comment_Master m"
                + (byItem ? " INNER JOIN " + Tb_Prefix + "Comment_Items i ON m.RID=i.MasterID" : "")
                + " WHERE 1=1" + filter + (byItem ? " GROUP BY Item_Code,Item_Name" : "") + ") AS T ORDER BY "
                + (string.IsNullOrEmpty(orderBy) ? (byItem ? "AP DESC,Item_Name ASC" : "AP DESC") : orderBy);
            return Query(sql, null);
        }

        /// <summary>
        /// Comment_Quality, Comment_Price and Comment_Fenliang are grouped per item and accept a
        /// caller order. Comment_Service and Comment_WaitTime give one overall row ordered by AP
        /// DESC.
        /// </summary>
        public DataTable Get_ChargeItem_Quanlity_MYD_DataList(string sqlFilter, string orderBy) { return GetABC("Comment_Quality", true, sqlFilter, orderBy); }
        public DataTable Get_ChargeItem_Price_MYD_DataList(string sqlFilter, string orderBy) { return GetABC("Comment_Price", true, sqlFilter, orderBy); }
        public DataTable Get_ChargeItem_Fenliang_MYD_DataList(string sqlFilter, string orderBy) { return GetABC("Comment_Fenliang", true, sqlFilter, orderBy); }
        public DataTable Get_ChargeItem_Service_MYD_DataList(string sqlFilter) { return GetABC("Comment_Service", false, sqlFilter, null); }
        public DataTable Get_ChargeItem_WaitTime_MYD_DataList(string sqlFilter) { return GetABC("Comment_WaitTime", false, sqlFilter, null); }

        public DataTable Get_ChargeItem_Zonghe_MYD_DataList(string sqlFilter)
        {
            string filter = Where(sqlFilter);
            filter = filter.Length == 0 ? "" : " AND " + sqlFilter;
            // With no matching rows AVG is NULL, so SCORE and AP fall back to 0 and
            // TotalCommentCount is 0. An average of 4 gives AP 0.8.
            return Query("SELECT isnull(SCORE,0) AS SCORE,isnull(SCORE,0)/5 AS AP,TotalCommentCount FROM (SELECT Avg(cast(Comment_Score as numeric(10,2))) AS SCORE,COUNT(*) AS TotalCommentCount FROM "
                + Tb_Prefix + "Comment_Master m WHERE 1=1" + filter + ") AS T", null);
        }
    }
}
