/*
 * Answers a shop drop-down search with a plain-text response. It lists shops ordered by code,
 * optionally filtered by a keyword on shop name or shop code, and renders them as HTML table rows
 * with the client-side list's mouse handlers. The body is "count|html|", or "error" when loading
 * throws. Unlike the supplier source, it adds no status or current-shop condition.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.member.smartdropdownlist_datasrc
{
    public partial class get_shops : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = Request.QueryString["keywords"];
            string returnData = string.Empty;

            // A missing keyword becomes an empty string; unlike the supplier source, the keyword
            // is not trimmed.
            keywords = keywords == null ? "" : keywords;
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);
            try
            {
                returnData = LoadData(keywords);
            }
            catch (Exception ex)
            {
                Response.Write("error");
                // Response.End stops the request here, so the normal write below is not reached
                // after an error.
                Response.End();
            }
            Response.Write(returnData);
            Response.End();
        }

        /// <summary>
        /// 装载数据
        /// </summary>
        /// <param name="keywords">关键字</param>
        private string LoadData(string keywords)
        {
            PRINENOR.Modules.Membershop.Core.Business.Basic.Shop biz = new Core.Business.Basic.Shop();
            // With no keyword, the condition stays empty and no filter is added here.
            string condition = "";
            if (!String.IsNullOrEmpty(keywords))
            {
                // Quotes are doubled so the keyword stays inside the SQL string literal; for
                // example, "a'b" becomes "a''b".
                string likeKeywords = keywords.Replace("'", "''");
                condition = "(Shop_Name LIKE '%" + likeKeywords + "%' OR Shop_Code LIKE '%" + likeKeywords + "%')";
            }
            DataTable dt = biz.GetDataList(condition, "Shop_Code ASC");

            int rdCnt = dt.Rows.Count;

            string strItems = "";
            // With no matching rows the HTML part stays empty, and the response is "0||".
            if (dt.Rows.Count > 0)
            {
                //table begin
                strItems += "<table class='listTable' width='100%' border='0' cellspacing='0' celpadding='3'>";
                //header row begin
                strItems += "<thead>";
                strItems += "<td width='60'>门店代码</td>";
                strItems += "<td>门店名称</td>";
                strItems += "</thead>";
                //header row end

                //data rows begin
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dataRow = dt.Rows[i];
                    string itemCode = dataRow["Shop_Code"].ToString();
                    string itemName = dataRow["Shop_Name"].ToString();
                    // These handler names tie each row to the client-side list's highlight and
                    // pick behaviour.
                    strItems += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    strItems += "<td>";
                    // Shop code and name are HTML-encoded before being placed into the cells.
                    strItems += HttpUtility.HtmlEncode(itemCode);
                    strItems += "</td>";
                    strItems += "<td>";
                    strItems += HttpUtility.HtmlEncode(itemName);
                    strItems += "</td>";
                    strItems += "</tr>";
                }
                //data rows end
                //table end
                strItems += "</table>";
            }
            // The count comes first so the client can split on "|"; three shops give
            // "3|<table>…</table>|".
            strItems = rdCnt + "|" + strItems + "|";
            return strItems;
        }
    }
}
