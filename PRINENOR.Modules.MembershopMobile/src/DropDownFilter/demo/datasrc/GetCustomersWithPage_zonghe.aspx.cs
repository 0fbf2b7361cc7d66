/*
 * Serves one page of customers to a paging drop-down filter. Page_Load fills the currPage and
 * pageSize fields from the query string before LoadData reads them, so that order must hold.
 * LoadData filters ContactName by the keywords and fetches the requested page plus the total match
 * count from Northwind. It replies "total|table|page|hint", and any failure replies error.
 */
using System;
using System.Web;
using System.Data;

namespace DropDownFilter.demo.datasrc
{
    public partial class GetCustomersWithPage_zonghe : System.Web.UI.Page
    {
        /// <summary>
        /// One-based page number, set in Page_Load before LoadData uses it.
        /// </summary>
        private int currPage;

        private int pageSize;

        protected void Page_Load(object sender, EventArgs e)
        {
            var keywords = Request.QueryString["keywords"];
            try
            {
                // A missing value makes int.Parse throw ArgumentNullException, and a non-numeric
                // or overflowing value throws too, so each falls back to page 1. Zero or negative
                // numbers parse and pass through unchanged.
                this.currPage = int.Parse(Request.QueryString["Page"]);
            }
            catch
            {
                currPage = 1;
            }

            try
            {
                this.pageSize = int.Parse(Request.QueryString["PageSize"]);
            }
            catch
            {
                // Page size uses the same fallback: any parse failure gives 50 rows per page.
                pageSize = 50;
            }

            string result = string.Empty;
            try
            {

                result = this.LoadData(keywords);

            }
            catch
            {
                Response.Write("error");
                Response.End();
            }


            Response.Write(result);
            Response.End();
        }



        private string LoadData(string keywords)
        {
            Northwind db = new Northwind();

            string sqlCondition = string.Empty;

            if (!string.IsNullOrEmpty(keywords))
            {
                sqlCondition = "WHERE ContactName LIKE '%" + keywords.Replace("'", "''") + "%'";
            }

            DataTable dt = db.GetCustomers(currPage, pageSize, sqlCondition);

            int recordCount = 0;
            // Unlike the row count of the fetched page, this is the total number of customers
            // matching the same condition, so the client can tell how many pages exist.
            recordCount = db.GetCustomerCount(sqlCondition);

            string outHtml = "";


            if (dt.Rows.Count > 0)
            {
                outHtml += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";

                outHtml += "<thead>";
                outHtml += "<td>编号</td>";
                outHtml += "<td>名称</td>";
                outHtml += "<td>Address</td>";
                outHtml += "</thead>";

                for (var i = 0; i < dt.Rows.Count; i++)
                {
                    var dr = dt.Rows[i];
                    var userID = dr["CompanyName"].ToString();
                    var userName = dr["ContactName"].ToString();
                    var address = dr["Address"].ToString();


                    outHtml += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    outHtml += "<td>";
                    outHtml += HttpUtility.HtmlEncode(userID);
                    outHtml += "</td>";
                    outHtml += "<td>";
                    outHtml += HttpUtility.HtmlEncode(userName);
                    outHtml += "</td>";
                    outHtml += "<td>";
                    outHtml += HttpUtility.HtmlEncode(address);
                    outHtml += "</td>";

                    outHtml += "</tr>";
                }

                outHtml += "</table>";
            }
            // Example: Page=2, PageSize=50 and 120 matches give "120|<table>…50 rows…</table>|2|"
            // followed by the hint text.
            outHtml = recordCount + "|" + outHtml + "|" + this.currPage + "|默认只显示前N条数据，请输入关键词检索更多！";



            return outHtml;
        }
    }
}
