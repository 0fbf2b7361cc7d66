/*
 * Returns, as the whole response body, a pipe-separated text reply with up to 50 enabled product
 * gifts that cost points, together with their stock, laid out as an HTML table for a drop-down
 * picker. Page_Load reads keywords and range from the query string. LoadData turns range into a
 * shop filter, builds the WHERE clause, fetches rows with stock for the current shop, and renders
 * them. Any exception replaces the reply with the single word "error".
 */
using System;
using System.Data;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.Gift;

namespace PRINENOR.Modules.Membershop.sale
{
    public class get_gift_forexchange_withstock : PRINENOR.Modules.Membershop.WebBase.BasePage
    {
        #region Page_Load

        protected void Page_Load(object sender, EventArgs e)
        {
            var keywords = Request.QueryString["keywords"];
            var range = Request.QueryString["range"];//3全部、1本店、2总部
            var rt = string.Empty;
            keywords = keywords == null ? "" : keywords;
            // A missing keywords value becomes an empty string, and the text passes through
            // FiltrateSqlInjectionCharacters before LoadData places it inside LIKE patterns.
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            try
            {
                rt = LoadData(keywords, range);
            }
            catch (Exception)
            {
                // On failure the body is just "error". Response.End stops the page here, so the
                // write of rt below is not reached.
                Response.Write("error");
                Response.End();
            }

            Response.Write(rt);
            Response.End();
        }
        #endregion

        #region # 加载数据
        /// <summary>
        /// 加载数据
        /// </summary>
        /// <returns></returns>
        private string LoadData(string keywords, string range)
        {
            var gift = new Gift();
            // The default covers the current shop plus shop code '000'. This applies when range is
            // absent, 3, or any value other than 1 or 2. Range 1 narrows the list to the current
            // shop, and range 2 narrows it to '000' only.
            var rangeSql = " (Shop_Code='" + ShopCode + "' OR Shop_Code='000')";
            if (!string.IsNullOrEmpty(range))
            {
                if (range == "1")
                {
                    rangeSql = " Shop_Code='" + ShopCode + "'";
                }
                else if (range == "2")
                {
                    rangeSql = " Shop_Code='000'";
                }
            }
            // Only enabled rows of the Product gift type with Cost_Points above zero are offered,
            // so a gift costing 0 points never appears.
            string where = "Status='" + ((int)DictDataStatus.Enabled).ToString("d") + "' AND Item_Type='" + ((int)GiftType.Product).ToString("d") + "' AND Cost_Points>0";
            if (!string.IsNullOrEmpty(keywords))
            {
                where += " AND (Item_Name LIKE '%" + keywords + "%' OR Item_Code LIKE '%" + keywords + "%' OR Input_Code LIKE '%" + keywords + "%')";
            }
            // The fetch is capped at maxCount rows, and the trailer of the reply tells the user
            // that only the first 50 are shown. Keywords match Item_Name, Item_Code or Input_Code
            // as substrings.
            const int maxCount = 50;
            DataTable dt = gift.GetDataList_With_Stock(maxCount, rangeSql, ShopCode, where, "RID ASC");
            // This is the number of rows actually returned, not the number of all matching gifts.
            var totalDataCnt = dt.Rows.Count;
            var htmlString = "";

            // With no rows the table is left out, so the middle field of the reply is empty.
            if (dt.Rows.Count > 0)
            {
                htmlString += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";
                htmlString += "<thead>";
                htmlString += "<td width='120' style='text-align:center;'>礼品编码</td>";
                htmlString += "<td>礼品名称</td>";
                htmlString += "<td width='50' align='center'>单位</td>";
                htmlString += "<td width='40' align='center'>分值</td>";
                htmlString += "<td width='50' align='center'>库存</td>";
                htmlString += "</thead>";

                for (var i = 0; i < dt.Rows.Count; i++)
                {
                    var dr = dt.Rows[i];
                    var itemCode = dr["Item_Code"].ToString();
                    var itemName = dr["Item_Name"].ToString();
                    var unit = dr["Unit"].ToString();
                    // Cost_Points is converted to int for display, so a stored 12.0 shows as 12.
                    var score = Convert.ToInt32(dr["Cost_Points"]).ToString();
                    var stockCount = dr["Stock_Count"].ToString();

                    // Each row calls client-side mouse handlers by name, so the page that shows
                    // this list must define them.
                    htmlString += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    htmlString += "<td align='center'>";
                    htmlString += itemCode;
                    htmlString += "</td>";

                    htmlString += "<td align='left'>";
                    htmlString += itemName;
                    htmlString += "</td>";

                    htmlString += "<td align='center'>";
                    htmlString += unit;
                    htmlString += "</td>";

                    htmlString += "<td align='center'>";
                    htmlString += score;
                    htmlString += "</td>";

                    htmlString += "<td align='center'>";
                    htmlString += stockCount;
                    htmlString += "</td>";

                    htmlString += "</tr>";
                }

                htmlString += "</table>";
            }

            // The reply format is count|html|message. For example, no matches give "0||" followed
            // by the message.
            htmlString = totalDataCnt + "|" + htmlString + "|" + "默认只显示前" + maxCount.ToString() + "条数据，请输入关键词检索更多！";

            return htmlString;
        }
        #endregion
    }
}
