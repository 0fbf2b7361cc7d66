/*
 * Builds reporting queries over orders and order items as SQL text and runs them through
 * SQLHelper. Two derived tables, Orders and OrderItems, leave out orders in status '203' and
 * expose their columns under the alias T, so a caller's sqlFilter becomes a WHERE over T. Day and
 * month keys are cut from a date string, grouped, and ordered by that key.
 */
using System;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.Core.Config;

namespace PRINENOR.Modules.Shop.Core.Business.Query
{
    /// <summary>
    /// 商城统计：订单数与订单金额（按日 "MM.dd"、按月 "yyyy.MM"），商品、品牌销售排行，会员消费排行。
    /// 统计的是未关闭的订单；条件（sqlFilter）作用于订单的列（如 Create_Date；商品排行另可按会员 MemberID）。
    /// </summary>
    public partial class Stat
    {
        private static string Orders
        {
            // The derived table is aliased T so that filters and grouping can use plain column
            // names.
            get { return "(SELECT * FROM " + DBConfig.Tb_Prefix + "Shop_Orders WHERE Order_Status<>'203') T"; }
        }

        private static string OrderItems
        {
            get
            {
                // Each item carries its order's Create_Date and MemberID and its product's
                // Brand_ID. The LEFT JOIN keeps items whose product row is gone, with a null
                // Brand_ID.
                return "(SELECT i.*, o.Create_Date, o.MemberID, p.Brand_ID FROM " + DBConfig.Tb_Prefix + "Shop_Order_Items i"
                    + " INNER JOIN " + DBConfig.Tb_Prefix + "Shop_Orders o ON o.Order_ID=i.Order_ID"
                    + " LEFT JOIN " + DBConfig.Tb_Prefix + "Shop_Products p ON p.Product_ID=i.Product_ID"
                    + " WHERE o.Order_Status<>'203') T";
            }
        }

        private static DataTable Query(string sql)
        {
            return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
        }

        private static string Where(string sqlFilter)
        {
            // A null or empty filter adds no WHERE clause.
            return string.IsNullOrEmpty(sqlFilter) ? "" : " WHERE " + sqlFilter;
        }

        /// <summary>
        /// CONVERT style 102 renders yyyy.mm.dd. The right five characters give mm.dd and the left
        /// seven give yyyy.mm. Day keys leave out the year, so the same day in different years
        /// falls into one group.
        /// </summary>
        private const string DAY = "RIGHT(CONVERT(varchar(10),Create_Date,102),5)";
        private const string MONTH = "LEFT(CONVERT(varchar(10),Create_Date,102),7)";

        public DataTable Get_OrderCount_ByDay_DataList(string sqlFilter)
        {
            // ORDER BY 1 sorts on the first column, the day or month key as text. This matches
            // calendar order within a year.
            return Query("SELECT " + DAY + " AS Create_Date, COUNT(*) AS TotalCount FROM " + Orders + Where(sqlFilter) + " GROUP BY " + DAY + " ORDER BY 1");
        }

        public DataTable Get_OrderCount_ByMonth_DataList(string sqlFilter)
        {
            return Query("SELECT " + MONTH + " AS Create_Date, COUNT(*) AS TotalCount FROM " + Orders + Where(sqlFilter) + " GROUP BY " + MONTH + " ORDER BY 1");
        }

        public DataTable Get_OrderCharges_ByDay_DataList(string sqlFilter)
        {
            return Query("SELECT " + DAY + " AS Create_Date, SUM(Order_Charges) AS TotalCharges FROM " + Orders + Where(sqlFilter) + " GROUP BY " + DAY + " ORDER BY 1");
        }

        public DataTable Get_OrderCharges_ByMonth_DataList(string sqlFilter)
        {
            return Query("SELECT " + MONTH + " AS Create_Date, SUM(Order_Charges) AS TotalCharges FROM " + Orders + Where(sqlFilter) + " GROUP BY " + MONTH + " ORDER BY 1");
        }

        public DataTable Get_Product_SaleRank_DataList(string sqlFilter, string orderBy)
        {
            // Products are grouped by the id, code and name stored on the item. orderBy may be any
            // column list, and it defaults to TotalCharges DESC.
            return Query("SELECT Product_ID, Product_Code, Product_Name, MAX(Unit) AS Unit, SUM(Quantity) AS TotalQuantity, SUM(Charges) AS TotalCharges FROM " + OrderItems
                + Where(sqlFilter) + " GROUP BY Product_ID, Product_Code, Product_Name ORDER BY " + (string.IsNullOrEmpty(orderBy) ? "TotalCharges DESC" : orderBy));
        }

        public DataTable Get_Brand_SaleRank_DataList(string sqlFilter)
        {
            // The brand table is joined outside the derived table. Items without a brand fall into
            // one row with a null Brand_ID, and MAX supplies the single name per brand.
            return Query("SELECT T.Brand_ID, MAX(b.Brand_Name) AS Brand_Name, SUM(Quantity) AS TotalQuantity, SUM(Charges) AS TotalCharges FROM " + OrderItems
                + " LEFT JOIN " + DBConfig.Tb_Prefix + "Shop_Brands b ON b.Brand_ID=T.Brand_ID"
                + Where(sqlFilter) + " GROUP BY T.Brand_ID ORDER BY TotalCharges DESC");
        }

        public DataTable Get_Member_ConsumeRank_DataList(string sqlFilter)
        {
            // Member_Name comes from the order rows, and MAX picks one value per member when those
            // rows differ.
            return Query("SELECT MemberID, MAX(Member_Name) AS Member_Name, COUNT(*) AS TotalCount, SUM(Order_Charges) AS TotalCharges FROM " + Orders
                + Where(sqlFilter) + " GROUP BY MemberID ORDER BY TotalCharges DESC");
        }
    }
}
