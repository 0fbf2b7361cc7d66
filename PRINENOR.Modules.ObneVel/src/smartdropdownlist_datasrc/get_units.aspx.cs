/*
 * Returns every unit matching an optional keyword as a drop-down table and writes it as the whole
 * response. Page_Load filters the keywords query value and passes it to LoadData. LoadData builds
 * a SQL condition and renders one row per unit. Unlike the charge-item source, this one has no row
 * cap and no hint text.
 */
using System;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.smartdropdownlist_datasrc
{
    /// <summary>
    /// Data source for the unit drop-down. Output is "count|table html|" followed by an empty
    /// message.
    /// </summary>
    public class get_units : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = Request.QueryString["keywords"];
            string html = string.Empty;
            // Keywords is not defaulted from null first; LoadData tests with IsNullOrEmpty, so
            // either null or empty from the helper means no filter.
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            try
            {
                html = LoadData(keywords);
            }
            catch (Exception)
            {
                Response.Write("error");
                Response.End();
            }

            Response.Write(html);
            Response.End();
        }

        private string LoadData(string keywords)
        {
            UnitDict unitDict = new UnitDict();
            string condition = string.Empty;
            // With no keywords, the condition stays empty and every unit is returned.
            if (!string.IsNullOrEmpty(keywords))
            {
                string safeKeywords = keywords.Replace("'", "''");
                condition = "(Unit_Name LIKE '%" + safeKeywords + "%' OR Input_Code LIKE '%" + safeKeywords + "%')";
            }

            // GetDataList has no top count here, so every matching unit is returned and rendered.
            System.Data.DataTable table = unitDict.GetDataList(condition, "RID ASC");

            int totalCnt = table.Rows.Count;

            string html = "";

            if (table.Rows.Count > 0)
            {
                html += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";
                html += "<thead>";
                html += "<td style='width:50px;'>No.</td>";
                html += "<td>单位名称</td>";
                html += "</thead>";

                for (int j = 0; j < table.Rows.Count; j++)
                {
                    System.Data.DataRow row = table.Rows[j];
                    string rid = row["RID"].ToString();
                    string Unit_Name = row["Unit_Name"].ToString();

                    html += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    html += "<td>";
                    // The first column shows the row's position counted from 1, for example 1, 2
                    // and 3 for three units, not the RID.
                    html += (j + 1).ToString();
                    html += "</td>";
                    html += "<td>";
                    html += Unit_Name;
                    html += "</td>";
                    html += "</tr>";
                }

                html += "</table>";
            }

            // The client splits the output on '|'. With zero rows it is "0||".
            html = totalCnt + "|" + html + "|";

            return html;
        }
    }
}
