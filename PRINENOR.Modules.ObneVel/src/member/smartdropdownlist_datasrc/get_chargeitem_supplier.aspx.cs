/*
 * Answers keyword lookups for a smart dropdown with supplier rows. The keywords are trimmed and
 * passed through SecurityHelper.FiltrateSqlInjectionCharacters, and whatever LoadData returns
 * becomes the entire response body. If LoadData throws, the body is just "error". LoadData queries
 * enabled suppliers whose name or input code contains the keywords and returns "count|table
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
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.Core.Enums;
namespace PRINENOR.Modules.ObneVel.member.smartdropdownlist_datasrc
{
    public class get_chargeitem_supplier : BasePage
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = Request.QueryString["keywords"];
            string data = string.Empty;
            // A missing keywords parameter becomes empty, which returns every enabled supplier.
            keywords = keywords == null ? "" : keywords.Trim();
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);
            try
            {
                data = LoadData(keywords);
            }
            catch (Exception)
            {
                Response.Write("error");
                // Response.End ends the request here, so the write below does not also run after
                // an error.
                Response.End();
            }

            Response.Write(data);
            Response.End();
        }
        private string LoadData(string keywords)
        {
            Supplier dal = new Supplier();
            // The enum is cast to int and formatted with "d", so the status is compared as its
            // numeric code.
            string strWhere = "Status='" + ((int)DictDataStatus.Enabled).ToString("d") + "'";
            if (!string.IsNullOrEmpty(keywords))
            {
                // The keyword is matched as a substring of either the supplier name or the input
                // code.
                strWhere += " AND (Supplier_Name LIKE '%" + keywords + "%' OR Input_Code LIKE '%" + keywords + "%')";
            }
            DataTable rst = dal.GetDataList(strWhere, "Supplier_Code ASC");
            // The row count is captured for the reply prefix; it is 0 when nothing matches.
            int totalRecords = rst.Rows.Count;
            string strHtml = "";
            if (rst.Rows.Count > 0)
            {
                strHtml += "<table class='listTable' width='100%' border='0' cellspacing='0' celpadding='3'>";
                strHtml += "<thead>";
                strHtml += "<td width='30'>代码</td>";
                strHtml += "<td>往来单位名称</td>";
                strHtml += "</thead>";
                for (int i = 0; i < rst.Rows.Count; i++)
                {
                    DataRow row = rst.Rows[i];
                    string code = row["Supplier_Code"].ToString();
                    string name = row["Supplier_Name"].ToString();
                    // Each row carries the dropdown script's mouseover, mouseout and mousedown
                    // handlers, in the order code then name.
                    strHtml += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                        strHtml += "<td align='center'>";
                            strHtml += code;
                        strHtml += "</td>";
                        strHtml += "<td>";
                            strHtml += name;
                        strHtml += "</td>";
                    strHtml += "</tr>";
                }
                strHtml += "</table>";
            }
            // For example, two matches give "2|<table>…</table>|", and no match gives "0||".
            strHtml = totalRecords + "|" + strHtml + "|";
            return strHtml;
        }
    }
}
