/*
 * Returns every customer whose ContactName matches the keywords as an HTML table for a drop-down
 * filter. The table is preceded by the number of rows loaded and followed by a fixed hint text,
 * all separated by pipes. It asks Northwind for page 1 with a size of 10000 and does no paging of
 * its own. Any failure while loading replaces the reply with error.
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
    public class GetCustomers_zonghe : System.Web.UI.Page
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
                // Response.End stops the request here, so the empty result is not written after
                // error.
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
                // With no keywords the condition stays empty and all customers are requested;
                // single quotes are doubled so they stay within the LIKE literal.
                strCondition = "WHERE ContactName LIKE '%" + keywords.Replace("'", "''") + "%'";
            }
            DataTable dt = northwind.GetCustomers(1,10000,strCondition);
            // The count covers the rows actually returned, not a separate COUNT query as in the
            // paged reply.
            int rows = dt.Rows.Count;
            string result = "";
            if (dt.Rows.Count>0)
            {
                result += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";
                result += "<thead>";
                result += "<td>编号</td>";
                result += "<td>名称</td>";
                result += "<td>Address</td>";
                result += "</thead>";
                for (int i=0;i<dt.Rows.Count;i++)
                {
                    DataRow dr = dt.Rows[i];
                    string companyName = dr["CompanyName"].ToString();
                    string contactName = dr["ContactName"].ToString();
                    string address = dr["Address"].ToString();
                    // Rows call the same client-side handlers as the category reply, so the page
                    // that uses this reply must define them.
                    result += "<tr onmouseover='JTongSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='JTongSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='JTongSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    result += "<td>";
                    result += HttpUtility.HtmlEncode(companyName);
                    result += "</td>";
                    result += "<td>";
                    result += HttpUtility.HtmlEncode(contactName);
                    result += "</td>";
                    result += "<td>";
                    result += HttpUtility.HtmlEncode(address);
                    result += "</td>";
                    result += "</tr>";
                }
                result += "</table>";
            }
            // The reply is count|table|hint; with no matches it is 0|| followed by the hint.
            result = rows + "|" + result + "|默认只显示前N条数据，请输入关键词检索更多！";
            return result;
        }
    }
}
