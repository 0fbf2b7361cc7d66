/*
 * Builds the HTML body of a charge-item drop-down list and writes it as the whole response.
 * Page_Load reads the keywords and range query values, runs the keywords through the filter
 * helper, and hands both to LoadData. LoadData turns them into a SQL condition, fetches rows
 * ordered by RID, and renders one table row per item, each with the mouse handlers the client
 * drop-down script needs. The response has the form "count|html|hint"; any exception while loading
 * gives the plain text "error" instead.
 */
using System;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.smartdropdownlist_datasrc
{
    /// <summary>
    /// Charge-item drop-down source. It excludes item codes 00000 and 00001 and caps results at 50.
    /// </summary>
    public class get_chargeitems : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = Request.QueryString["keywords"];
            string range = Request.QueryString["range"];
            string html = string.Empty;
            // A missing keywords value becomes "" before filtering, so LoadData later sees an
            // empty string and applies no keyword filter.
            keywords = keywords == null ? "" : keywords;
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            try
            {
                html = LoadData(keywords, range);
            }
            catch (Exception)
            {
                Response.Write("error");
                // Response.End stops the request here, so the empty html below is never written
                // after "error".
                Response.End();
            }

            Response.Write(html);
            Response.End();
        }

        private string LoadData(string keywords, string range)
        {
            ChargeItemDict chargeItemDict = new ChargeItemDict();


            // Every query starts with the enabled-status check and the two excluded item codes;
            // range and keyword parts are then appended with AND.
            string condition = "Status='" + ((byte)ChargeItemStatus.Enabled).ToString("D") + "' AND Item_Code<>'00000' AND Item_Code<>'00001'";
            // range 1 means this shop only, 2 means shared '000' items only, and any other
            // value (or none) means both.
            if (range == "1")
            {
                condition += " AND Shop_Code='" + ShopCode + "'";
            }
            else if (range == "2")
            {
                condition += " AND Shop_Code='000'";
            }
            else
            {
                // This branch is the fallback, so a missing or unknown range such as "3" gets the
                // combined shop filter.
                condition += " AND (Shop_Code='" + ShopCode + "' OR Shop_Code='000')";
            }

            if (!string.IsNullOrEmpty(keywords))
            {
                string safeKeywords = keywords.Replace("'", "''");
                // One keyword is matched as a contains search against name, item code and input
                // code, so a hit on any one of the three columns includes the row.
                condition += " AND (Item_Name LIKE '%" + safeKeywords + "%' OR Item_Code LIKE '%" + safeKeywords + "%' OR Input_Code LIKE '%" + safeKeywords + "%')";
            }

            const int topCount = 50;
            // GetTopXDataList is given the cap of 50, so totalCnt below counts returned rows, at
            // most 50, not every match.
            DataTable table = chargeItemDict.GetTopXDataList(topCount, condition, "RID ASC");

            int totalCnt = table.Rows.Count;

            string html = "";

            if (table.Rows.Count > 0)
            {
                html += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";
                html += "<thead>";
                html += "<td width='30'>类型</td>";
                html += "<td width='60'>项目代码</td>";
                html += "<td>项目名称</td>";
                html += "<td width='50'>单位</td>";
                html += "<td width='50'>单价</td>";
                html += "</thead>";

                for (int j = 0; j < table.Rows.Count; j++)
                {
                    DataRow row = table.Rows[j];
                    string itemType = row["Item_Type"].ToString();
                    string category = row["Category_Code"].ToString();
                    string itemCode = row["Item_Code"].ToString();
                    string itemName = row["Item_Name"].ToString();
                    string unit = row["Unit"].ToString();
                    // Convert.ToDecimal throws on a null Price, and that exception reaches the
                    // catch in Page_Load, so the whole response becomes "error".
                    decimal price = Convert.ToDecimal(row["Price"]);
                    // Price is shown with two decimals. For example, 12.5 becomes "12.50".
                    string strPrice = price.ToString("F2");

                    html += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    html += "<td align='center'>";
                    html += ChargeItemTypeConverter.Convert_Value_ToText(itemType);
                    // Type and category travel as hidden inputs so the client can read them from
                    // the selected row.
                    html += "<input type='hidden' name='hfItemType' value='" + itemType + "' />";
                    html += "<input type='hidden' name='hfItemCategory' value='" + category + "' />";
                    html += "</td>";
                    html += "<td align='center'>";
                    html += itemCode;
                    html += "</td>";
                    html += "<td align='left'>";
                    html += itemName;
                    html += "</td>";
                    html += "<td align='center'>";
                    html += unit;
                    html += "</td>";
                    html += "<td align='center'>";
                    html += strPrice;
                    html += "</td>";
                    html += "</tr>";
                }
                html += "</table>";
            }
            // The hint is appended even when the table is empty, so zero matches give "0||"
            // followed by the hint.
            html = totalCnt + "|" + html + "|默认只显示前" + topCount.ToString() + "条数据，请输入关键词检索更多！";

            return html;
        }
    }
}
