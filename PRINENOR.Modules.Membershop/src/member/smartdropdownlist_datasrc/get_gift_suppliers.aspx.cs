/*
 * Answers a supplier drop-down search with a plain-text response rather than a page. It lists the
 * current shop's suppliers in normal status, optionally filtered by a keyword on name or input
 * code. The suppliers are returned as an HTML table whose rows carry the mouse handlers used by
 * the client-side list. The body is "count|html|", or just "error" when loading throws.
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
using PRINENOR.Modules.Membershop.Core.Business.Gift;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.member.smartdropdownlist_datasrc
{
    public partial class get_gift_suppliers : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = Request.QueryString["keywords"];
            string returnData = string.Empty;

            // A missing keyword becomes an empty string, and the keyword is trimmed before
            // filtering.
            keywords = keywords == null ? "" : keywords.Trim();
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);
            try
            {
                returnData = LoadData(keywords);
            }
            catch (Exception ex)
            {
                // Response.End stops the request here, so the normal write below is not reached
                // after an error.
                Response.Write("error");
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
            Supplier biz = new Supplier();
            string condition = "Status='" + ((int)DictDataStatus.Normal).ToString("d") + "' AND Shop_Code='" + ShopCode + "'";
            if (!String.IsNullOrEmpty(keywords))
            {
                // Doubling quotes keeps the keyword inside the SQL string literal; for example,
                // O'Neil becomes O''Neil.
                string likeKeywords = keywords.Replace("'", "''");
                // Wrapping the keyword in % makes it match anywhere in either the name or the
                // input code.
                condition += " AND (Supplier_Name LIKE '%" + likeKeywords + "%' OR Input_Code LIKE '%" + likeKeywords + "%')";
            }
            DataTable dt = biz.GetDataList(condition, "Supplier_Code ASC");

            int rdCnt = dt.Rows.Count;

            string strItems = "";
            // With no matching rows the HTML part stays empty, and the response is "0||".
            if (dt.Rows.Count > 0)
            {
                //table begin
                strItems += "<table class='listTable' width='100%' border='0' cellspacing='0' celpadding='3'>";
                //header row begin
                strItems += "<thead>";
                strItems += "<td width='30'>编码</td>";
                strItems += "<td>往来单位名称</td>";
                strItems += "</thead>";
                //header row end

                //data rows begin
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dataRow = dt.Rows[i];
                    string itemCode = dataRow["Supplier_Code"].ToString();
                    string itemName = dataRow["Supplier_Name"].ToString();
                    // The handler names on each row are what the client script uses to highlight
                    // and pick an item.
                    strItems += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    strItems += "<td align='center'>";
                    // Code and name are HTML-encoded before being placed into the cells.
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
            // The count comes first so the client can split on "|"; two suppliers give
            // "2|<table>…</table>|".
            strItems = rdCnt + "|" + strItems + "|";
            return strItems;
        }
    }
}
