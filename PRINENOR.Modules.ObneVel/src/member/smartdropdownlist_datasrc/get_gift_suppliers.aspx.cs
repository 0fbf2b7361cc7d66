/*
 * Answers a client-side smart drop-down list with plain text. It reads the keywords query value,
 * finds enabled suppliers whose name or input code contains it, and writes back the row count and
 * an HTML table, separated by pipes. Page_Load only cleans the input and handles failure. LoadData
 * builds the filter, queries through Supplier and renders each row with its code and name
 * HTML-encoded.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using System.Data;


using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.Modules.ObneVel.Core.Enums;

namespace PRINENOR.Modules.ObneVel.member.smartdropdownlist_datasrc
{
    public partial class get_gift_suppliers : BasePage
    {
        #region Web Event Handlers
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = Request.QueryString["keywords"];
            string result = string.Empty;
            // A missing keywords parameter becomes an empty string, which LoadData treats as no
            // name filter, so every enabled supplier is listed.
            keywords = keywords == null ? "" : keywords.Trim();
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);
            try
            {
                result = LoadData(keywords);
                
            }
            catch (Exception)
            {
                // Response.End stops the request here, so a failed lookup returns only the text
                // error and never reaches the normal write below.
                Response.Write("error");
                Response.End();
            }
            
            
            Response.Write(result);
            Response.End();
        }
        #endregion

        private string LoadData(string keywords)
        {
            Supplier s = new Supplier();
            // Every list is limited to the enabled status, written as the enum's integer value
            // inside quotes.
            string query = "Status='" + ((int)DictDataStatus.Enabled).ToString() + "'";
            if (!string.IsNullOrEmpty(keywords))
            {
                // The same keyword is matched as a substring against both name and input code,
                // joined by OR inside parentheses so the status condition still applies to both
                // branches.
                query += @" AND (Supplier_Name LIKE '%" + keywords + "%'"
                        + @" OR Input_Code LIKE '%" + keywords + "%')"
                    ;
            }
            DataTable dt = s.GetDataList(query, "Supplier_Code ASC");
            
            int rdcnt = dt.Rows.Count;
            string result = string.Empty;
            // With no rows the table markup is skipped entirely, leaving nothing between the two
            // pipes.
            if (dt.Rows.Count > 0)
            {
                result += "<table class='listTable' width='100%' border='0' cellspacing='0' celpadding='3'>";
                result += "<thead>";
                    result += "<td width='30'>代码</td>";
                    result += "<td>往来单位名称</td>";
                result += "</thead>";
                for( int i=0; i<dt.Rows.Count; i++) {
                    DataRow row = dt.Rows[i];
                    string code = row["Supplier_Code"].ToString();
                    string name = row["Supplier_Name"].ToString();
                    // Each row wires hover and mouse-down to the ObvaLinSmartDropDownList client
                    // handlers, passing the row element itself.
                    result += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                            result += "<td align='center'>";
                                result += HttpUtility.HtmlEncode(code);
                            result += "</td>";
                            result += "<td>";
                                result += HttpUtility.HtmlEncode(name);
                            result += "</td>";
                    result += "</tr>";
                }
                result += "</table>";
            }
            // The reply format is count|html|, so three suppliers give 3|<table ...>| and no match
            // gives 0||.
            result = rdcnt + "|" + result + "|";
            return result;
        }
    }
}
