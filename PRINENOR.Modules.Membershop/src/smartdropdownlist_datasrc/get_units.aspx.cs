/*
 * Answers a smart dropdown's unit lookup as plain text. LoadData filters units by name or input
 * code when a keyword is given, renders every match as a numbered HTML table and returns
 * "count|table|" with an empty hint part. Any exception makes the reply "error".
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Basic;

namespace PRINENOR.Modules.Membershop.smartdropdownlist_datasrc
{
    public partial class get_units : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = Request.QueryString["keywords"];
            string result = string.Empty;

            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            try
            {
                result = LoadData(keywords);
            }
            catch (System.Exception)
            {
                Response.Write("error");
                // Response.End stops here, so "error" is the whole reply.
                Response.End();
            }

            Response.Write(result);
            Response.End();
        }

        private string LoadData(string keywords)
        {
            Unit sysBiz = new Unit();
            // An empty condition is passed when there is no keyword, so every unit is returned.
            string sqlWhere = string.Empty;
            if (!string.IsNullOrEmpty(keywords))
            {
                sqlWhere = "(Unit_Name LIKE '%" + keywords + "%' OR Input_Code LIKE '%" + keywords + "%')";
            }
            // Unlike the other lookups, no top-N limit is applied, and the rows are ordered by
            // Input_Code.
            DataTable dt = sysBiz.GetDataList(sqlWhere, "Input_Code ASC");
            int totalRCD = dt.Rows.Count;
            string data = "";
            if (dt.Rows.Count > 0)
            {
                data += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";
                data += "<thead>";
                data += "<td style='width:50px;'>No.</td>";
                data += "<td>单位名称</td>";
                data += "</thead>";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    string dtlRID = dr["RID"].ToString();
                    string dtlName = dr["Unit_Name"].ToString();

                    data += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    data += "<td>";
                    // The first column shows a 1-based row number, not the RID.
                    data += i+1;
                    data += "</td>";
                    data += "<td>";
                    data += dtlName;
                    data += "</td>";
                    data += "</tr>";
                }
                data += "</table>";
            }
            // The hint part is left empty, so the reply ends with "|", for example
            // "3|<table>…</table>|".
            data = totalRCD + "|" + data + "|";

            return data;
        }
    }
}
