/*
 * Serves category matches to a drop-down filter as plain text. Page_Load reads the keywords query
 * value, and LoadData filters CategoryName with LIKE, fetches the first page of up to 10000 rows
 * through Northwind.GetCategories and builds an HTML table. The reply has the form "count|table|",
 * and any exception replaces it with the word error.
 */
using System;
using System.Web;
using System.Data;

namespace DropDownFilter.demo.datasrc
{
    public partial class GetCategories_zonghe1 : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = Request.QueryString["keywords"];

            string result = string.Empty;
            try
            {

                result = this.LoadData(keywords);

            }
            catch (System.Exception)
            {
                Response.Write("error");
                // Response.End stops the request here, so the empty result below is never written
                // after an error.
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
                // Doubling single quotes keeps the keyword inside the SQL literal; a keyword of
                // Bev gives WHERE CategoryName LIKE '%Bev%'.
                sqlCondition = "WHERE CategoryName LIKE '%" + keywords.Replace("'", "''") + "%'";
            }


            DataTable dt = db.GetCategories(1, 10000, sqlCondition);

            // This counts only the rows fetched, not every match, because only one page of 10000
            // is requested.
            int recordCount = dt.Rows.Count;

            string outHtml = "";


            if (dt.Rows.Count > 0)
            {
                outHtml += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";

                outHtml += "<thead>";
                outHtml += "<td>编号</td>";
                outHtml += "<td>名称</td>";
                outHtml += "</thead>";

                for (var i = 0; i < dt.Rows.Count; i++)
                {
                    var dr = dt.Rows[i];
                    var categoryID = dr["categoryID"].ToString();
                    var categoryName = dr["categoryName"].ToString();

                    outHtml += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    outHtml += "<td>";
                    outHtml += categoryID;
                    outHtml += "</td>";
                    outHtml += "<td>";
                    outHtml += HttpUtility.HtmlEncode(categoryName);
                    outHtml += "</td>";
                    outHtml += "</tr>";
                }

                outHtml += "</table>";
            }
            // With no rows the table is skipped and the reply is "0||"; with two rows it is
            // "2|<table>...</table>|".
            outHtml = recordCount + "|" + outHtml + "|";

            return outHtml;
        }
    }
}
