/*
 * Answers keyword lookups for a smart dropdown with employee rows. Keywords pass through
 * SecurityHelper.FiltrateSqlInjectionCharacters, and LoadData's text becomes the whole response,
 * or "error" if it throws. The query is limited to the current shop's on-the-job employees with
 * Is_Show set, excluding code 0000, matched by name. The reply is formatted as "count|table
 * HTML|".
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using Dalrora.UPMS.API;
using PRINENOR.FX.Core;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.member.smartdropdownlist_datasrc
{
	public class get_employees : BasePage
	{
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = Request.QueryString["keywords"];
			string html = string.Empty;

			// A missing parameter becomes empty, which lists every matching employee; unlike the
			// supplier lookup, the keywords are not trimmed.
			keywords = keywords == null ? "" : keywords;
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            try
            {
                html = LoadData(keywords);
            }
            catch (Exception)
            {
                Response.Write("error");
                // Response.End ends the request, so the normal write below is skipped after an
                // error.
                Response.End();
            }

            Response.Write(html);
            Response.End();
        }

        private string LoadData(string keywords)
        {
			Employee business = new Employee();
			// ShopCode comes from the base page, so results are scoped to the logged-in shop;
			// EmployeeStatus.OnTheJob is formatted with "d" as its numeric code.
			string condition = "e.Shop_Code='" + this.ShopCode + "' AND e.Status='" + EmployeeStatus.OnTheJob.ToString("d") + "' AND e.Is_Show='1' AND e.Employee_Code<>'0000'";
			if (!string.IsNullOrEmpty(keywords))
			{
				// Only the employee name is searched, as a substring.
				condition += " AND [Employee_Name] LIKE '%" + keywords + "%'";
			}
			DataTable dt = business.GetDataList(condition, "Employee_Code ASC");
			// Captured for the reply prefix; it is 0 when no employee matches.
			int rdCnt = dt.Rows.Count;
			string html = "";
			if (dt.Rows.Count > 0)
			{
				html += "<table class='listTable' width='100%' border='0' cellspacing='0' celpadding='3'>";
                html += "<thead>";
                html += "<td width='50'>编号</td>";
                html += "<td>姓名</td>";
                html += "</thead>";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
					string Employee_Code = dr["Employee_Code"].ToString();
					string Employee_Name = dr["Employee_Name"].ToString();
					// Each row carries the dropdown script's three mouse handlers, with the code
					// in the first cell and the name in the second.
					html += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    html += "<td>";
                    html += Employee_Code;
                    html += "</td>";
                    html += "<td>";
                    html += Employee_Name;
                    html += "</td>";
					html += "</tr>";
                }
				html += "</table>";
			}
			// For example, three employees give "3|<table>…</table>|", and no match gives "0||".
			html = rdCnt + "|" + html + "|";
			return html;
        }
    }
}
