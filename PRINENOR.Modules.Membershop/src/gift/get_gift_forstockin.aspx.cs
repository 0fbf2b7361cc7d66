/*
 * Answers a request with the enabled product-type gifts that match a keyword, as one block of
 * plain text. Page_Load reads the keywords query value and filters it, then LoadData builds a SQL
 * condition. LoadData fetches at most 50 rows from Gift.GetTopXDataList and renders them as HTML
 * table rows. The text is written as count|table|hint and the response is ended, and any failure
 * writes the single word "error" instead.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Utils;
using System.Data;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.BizComponents.SystemBasic.Entities;

namespace PRINENOR.Modules.Membershop.gift
{
    /// <summary>
    /// 说明：“礼品入库”时的礼品选择
    /// 创建时间：2013-4-8
    /// </summary>
    public partial class get_gift_forstockin : BasePage
    {
        #region Page_Load
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = Request.QueryString["keywords"];
            string data = string.Empty;

            // A missing parameter becomes an empty string so the filter and the IsNullOrEmpty
            // check below never see null; an empty keyword lists the first 50 matching gifts
            // without a name or code filter.
            keywords = keywords == null ? "" : keywords;
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            try
            {
                // Any exception while querying or rendering is answered with just "error" instead
                // of the pipe-delimited result.
                data = LoadData(keywords);
            }
            catch (Exception)
            {
                Response.Write("error");
                Response.End();
            }

            Response.Write(data);
            // Response.End stops the page here, so only the written text reaches the client, not
            // the page's own markup.
            Response.End();
        }
        #endregion

        #region LoadData
        private string LoadData(string keywords)
        {
            Gift bll = new Gift();

            // Base filter keeps gifts that are enabled and of product type, and that are either
            // shared (shop code '000') or owned by the current ShopCode from BasePage.
            string sqlCondition = "Status='" + ((int)PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Enabled).ToString("D") + "' AND Item_Type='" + (int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Gift.GiftType.Product + "' AND (Shop_Code='000' OR Shop_Code='" + ShopCode + "')";
            if (!string.IsNullOrEmpty(keywords))
            {
                // Doubling single quotes keeps the keyword inside the SQL string literal, e.g. a'b
                // becomes a''b; the keyword is matched as a substring of name, item code or input
                // code.
                string sqlKeywords = keywords.Replace("'", "''");
                sqlCondition += " AND (Item_Name LIKE '%" + sqlKeywords + "%' OR Item_Code LIKE '%" + sqlKeywords + "%' OR Input_Code LIKE '%" + sqlKeywords + "%')";
            }

            int maxRdCnt = 50;
            // Returns at most maxRdCnt rows ordered by RID, so rdCnt below never exceeds 50.
            DataTable dtGifts = bll.GetTopXDataList(maxRdCnt, sqlCondition, "RID ASC");

            int rdCnt = dtGifts.Rows.Count;
            string content = "";
            if (dtGifts.Rows.Count > 0)
            {
                content += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";

                #region 表头
                content += "<thead>";
                content += "<td width='60'>礼品编码</td>";
                content += "<td>礼品名称</td>";
                content += "<td width='50'>单位</td>";
                content += "</thead>";
                #endregion

                #region 数据行
                for (int i = 0; i < dtGifts.Rows.Count; i++)
                {
                    DataRow dr = dtGifts.Rows[i];

                    // Text fields are HTML-encoded before they are concatenated into the markup.
                    string itemCode = HttpUtility.HtmlEncode(dr["Item_Code"].ToString());
                    string itemName = HttpUtility.HtmlEncode(dr["Item_Name"].ToString());
                    string unit = HttpUtility.HtmlEncode(dr["Unit"].ToString());
                    decimal purchasePrice = Convert.ToDecimal(dr["Purchase_Price"]);
                    string price = purchasePrice.ToString("F2");//去掉货币符号后的价格

                    // Each row calls the ObvaLinSmartDropDownList_DataItem handlers on hover,
                    // leave and mouse-down.
                    content += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";

                    content += "<td align='center'>";
                    content += itemCode;
                    content += "</td>";

                    content += "<td align='left'>";
                    content += itemName;
                    content += "</td>";

                    content += "<td align='center'>";
                    content += unit;
                    content += "</td>";
                    content += "</tr>";
                }
                #endregion

                content += "</table>";
            }

            // Result is count|table|hint; e.g. 3 matches give "3|<table>…</table>|默认只显示前50条数据…",
            // and no matches give "0||…" with an empty middle part.
            content = rdCnt + "|" + content + "|默认只显示前" + maxRdCnt.ToString() + "条数据，请输入关键词检索更多！";

            return content;
        }
        #endregion
    }
}
