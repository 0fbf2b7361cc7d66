/*
 * Answers a keyword lookup for a drop-down filter. It reads keywords from the query string, loads
 * matching categories through Northwind as one large page, and writes back the row count and an
 * HTML table joined by pipes. Any exception while loading replaces the whole reply with the word
 * error.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DropDownFilter;

namespace DropDownFilter.demo.datasrc
{
    public class GetCategories_zonghe1 : System.Web.UI.Page
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = Request.QueryString["keywords"];
            string res = string.Empty;

            try
            {
                res = LoadData(keywords);
            }
            catch (Exception)
            {
                Response.Write("error");
                // Response.End stops the request here, so the later Write of the empty result
                // never runs after error.
                Response.End();
            }

            Response.Write(res);
            Response.End();
        }

        private string LoadData(string keywords)
        {
            Northwind northwind = new Northwind();
            string strCondition = string.Empty;
            if (!string.IsNullOrEmpty(keywords))
            {
                // Doubling single quotes keeps a keyword such as O'Neil inside the string literal
                // as O''Neil; with no keywords the condition stays empty and every category is
                // requested.
                strCondition = "WHERE CategoryName LIKE '%" + keywords.Replace("'", "''") + "%'";
            }
            // Page 1 with a size of 10000 gives an offset of 0.
            DataTable dt = northwind.GetCategories(1, 10000, strCondition);
            int rows = dt.Rows.Count;
            string result = "";
            if (dt.Rows.Count > 0)
            {
                result += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";
                result += "<thead>";
                result += "<td>编号</td>";
                result += "<td>名称</td>";
                result += "</thead>";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    string categoryID = dr["categoryID"].ToString();
                    string categoryName = dr["categoryName"].ToString();
                    
                    // Each row calls client-side handlers by these names, so the page that uses
                    // this reply must define them.
                    result += "<tr onmouseover='JTongSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='JTongSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='JTongSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    result += "<td>";
                    result += HttpUtility.HtmlEncode(categoryID);
                    result += "</td>";
                    result += "<td>";
                    result += HttpUtility.HtmlEncode(categoryName);
                    result += "</td>";
                    result += "</tr>";
                }
                result += "</table>";
            }
            // The count comes before the first pipe and the HTML between the first and second;
            // with no matches the reply is 0||.
            result = rows + "|" + result + "|";
            return result;
        }
    }
}
