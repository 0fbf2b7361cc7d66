/*
 * Answers a smart dropdown lookup for gifts. Page_Load reads the keywords, and LoadData queries up
 * to 50 enabled product gifts for shop '000' or the current shop. The reply is plain text of the
 * form "count|table HTML|hint". Any exception during the lookup replaces the reply with "error".
 */
using System;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.smartdropdownlist_datasrc
{
    public class get_gifts : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = Request.QueryString["keywords"];
            string html = string.Empty;
            // A missing keywords parameter becomes an empty string, which lists gifts without a
            // keyword filter.
            keywords = keywords == null ? "" : keywords;
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            try
            {
                html = LoadData(keywords);
            }
            catch (Exception)
            {
                // Response.End stops the request here, so the empty html below is not written
                // after "error".
                Response.Write("error");
                Response.End();
            }

            Response.Write(html);
            Response.End();
        }

        private string LoadData(string keywords)
        {
            GiftDict giftDict = new GiftDict();

            // Only enabled product-type gifts are listed. A gift qualifies if it belongs to shop
            // '000' or to the current page's ShopCode.
            string condition = "Status='" + ((byte)ChargeItemStatus.Enabled).ToString("d") + "' AND Item_Type='" + ((byte)GiftType.Product).ToString("d") + "' AND (Shop_Code='000' OR Shop_Code='" + ShopCode + "')";

            if (!string.IsNullOrEmpty(keywords))
            {
                string safeKeywords = keywords.Replace("'", "''");
                // One keyword matches the name, item code or input code, with single quotes
                // doubled inside the literals.
                condition += " AND (Item_Name LIKE '%" + safeKeywords + "%' OR Item_Code LIKE '%" + safeKeywords + "%' OR Input_Code LIKE '%" + safeKeywords + "%')";
            }

            const int topCount = 50;
            // Returns at most 50 rows in RID order. The first number in the reply is therefore the
            // number of rows shown, never more than 50, and not the total number of matches.
            DataTable table = giftDict.GetTopXDataList(topCount, condition, "RID ASC");

            int totalCnt = table.Rows.Count;

            string html = "";

            // With no rows, the reply is "0||" followed by the hint, which leaves an empty table
            // section.
            if (table.Rows.Count > 0)
            {
                html += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";
                html += "<thead>";
                html += "<td width='60'>礼品代码</td>";
                html += "<td>礼品名称</td>";
                html += "<td width='50' align='center'>单位</td>";
                html += "</thead>";

                for (int j = 0; j < table.Rows.Count; j++)
                {
                    DataRow row = table.Rows[j];
                    string Item_Code = row["Item_Code"].ToString();
                    string Item_Name = row["Item_Name"].ToString();
                    string Unit = row["Unit"].ToString();
                    decimal purchasePrice = Convert.ToDecimal(row["Purchase_Price"]);

                    // Each row calls the client-side dropdown handlers for hover and mouse-down,
                    // which the dropdown script uses to pick the row.
                    html += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    html += "<td align='center'>";
                    html += Item_Code;
                    html += "</td>";
                    html += "<td align='left'>";
                    html += Item_Name;
                    html += "</td>";
                    html += "<td align='center'>";
                    html += Unit;
                    html += "</td>";
                    html += "</tr>";
                }

                html += "</table>";
            }

            // The three parts are joined by '|'. The hint states that only the first topCount rows
            // are shown and asks for a keyword to search further.
            html = totalCnt + "|" + html + "|默认只显示前" + topCount.ToString() + "条数据，请输入关键词检索更多！";

            return html;
        }
    }
}
