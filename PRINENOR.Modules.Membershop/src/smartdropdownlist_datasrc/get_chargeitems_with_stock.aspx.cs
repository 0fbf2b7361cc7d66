/*
 * Answers a search drop-down with a plain-text reply that lists up to fifty non-product charge
 * items, together with their stock for the current shop. Page_Load reads the keywords and range
 * query values, LoadData builds the shop and item conditions, fetches the rows and formats them as
 * an HTML table, and Page_Load writes the text and ends the response. The reply has three parts
 * joined by '|': the row count, the table markup and a hint. Any exception in LoadData makes the
 * reply just "error".
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.smartdropdownlist_datasrc
{
    public partial class get_chargeitems_with_stock : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
            string range = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["range"]);/* 默认-所有｜1-本店｜2-总部 */

            string s_data = string.Empty;

            // A missing keywords value becomes an empty string, so the later filtering and the
            // empty check have a string to work on.
            keywords = keywords == null ? "" : keywords;
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            try
            {
                s_data = LoadData(keywords, range);
            }
            catch (Exception)
            {
                // Response.End in the catch stops the page, so the writes below run only after
                // LoadData succeeds.
                Response.Write("error");
                Response.End();
            }

            Response.Write(s_data);
            Response.End();
        }

        private string LoadData(string keywords, string range)
        {
            Core.Business.Basic.ChargeItem biz = new Core.Business.Basic.ChargeItem();

            // By default the condition covers both this shop and shop '000'; range 1 or 2 replaces
            // it, and any other value keeps it.
            string condition = " (Shop_Code='" + ShopCode + "' OR Shop_Code='000')";
            if (!string.IsNullOrEmpty(range))
            {
                if (range == "1")
                {
                    condition = " Shop_Code='" + ShopCode + "'";
                }
                else if (range == "2")
                {
                    condition = " Shop_Code='000'";
                }
            }
            // Only items with normal status are listed, excluding codes 00000, 00001 and 00002 and
            // anything of product type.
            string sqlWhere = "Status='" + ((int)PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Normal).ToString("D") +
                "' AND Item_Code<>'00000'" +
                " AND Item_Code<>'00001'" +
                " AND Item_Code<>'00002'" +
                " AND Item_Type<>'" + ((int)ItemType.Product).ToString("d") + "'";

            if (!string.IsNullOrEmpty(keywords))/* 根据关键词进行查询 */
            {
                // Single quotes in the keyword are doubled before the keyword is put into the LIKE
                // text.
                keywords = keywords.Replace("'", "''");
                // A keyword matches anywhere in the item name, the item code or the input code.
                sqlWhere += " AND (Item_Name LIKE '%" + keywords + "%' OR Item_Code LIKE '%" + keywords + "%' OR Input_Code LIKE '%" + keywords + "%')";
            }

            // Caps the number of rows; the hint added at the end names this same number.
            int maxRowsCnt = 50;/* 只输出前N行 */

            DataTable dt = biz.GetDataList_With_Stock(maxRowsCnt, condition, ShopCode, sqlWhere, "RID ASC");

            int rowCnt = dt.Rows.Count;
            string s_data = "";
            // With no rows the middle part stays empty, so the reply is "0||" followed by the
            // hint.
            if (dt.Rows.Count > 0)
            {
                s_data += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";

                s_data += "<thead>";
                s_data += "<td width='30'>类型</td>";
                s_data += "<td width='120' style='text-align:center;'>项目编码</td>";
                s_data += "<td>项目名称</td>";
                s_data += "<td width='50'>单位</td>";
                s_data += "<td width='50'>单价</td>";
                s_data += "<td width='50'>库存</td>";
                s_data += "</thead>";

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];

                    string stockID = dr["Stock_ID"].ToString();
                    string itemType = dr["Item_Type"].ToString();
                    string itemCategory = dr["Category_Code"].ToString();
                    string itemCode = dr["Item_Code"].ToString();
                    string itemName = dr["Item_Name"].ToString();
                    string unit = dr["Unit"].ToString();
                    string isSpecEnabled = dr["Is_Spec_Enabled"].ToString();
                    // Convert.ToDecimal throws on a null Price, which turns the whole reply into
                    // "error".
                    string priceStr = Convert.ToDecimal(dr["Price"]).ToString("F2");
                    string stockCountStr = dr["Stock_Count"].ToString();

                    // Each row wires its mouse events to the smart drop-down's client-side handler
                    // functions.
                    s_data += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";

                    s_data += "<td align='center'>";
                    s_data += BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemTypeConverter.Convert_Value_ToText(itemType);
                    // Hidden inputs carry the type, category, spec flag and stock id inside the
                    // row markup, since these are not shown as columns.
                    s_data += "<input type='hidden' name='hfItemType' value='" + itemType + "' />";
                    s_data += "<input type='hidden' name='hfItemCategory' value='" + itemCategory + "' />";
                    s_data += "<input type='hidden' name='hfIsSpecEnabled' value='" + isSpecEnabled + "' />";
                    s_data += "<input type='hidden' name='hfStockID' value='" + stockID.ToString() + "' />";
                    s_data += "</td>";
                    s_data += "<td align='center'>";
                    s_data += itemCode;
                    s_data += "</td>";
                    s_data += "<td align='left'>";
                    s_data += itemName;
                    s_data += "</td>";
                    s_data += "<td align='center'>";
                    s_data += unit;
                    s_data += "</td>";
                    s_data += "<td align='center'>";
                    s_data += priceStr;
                    s_data += "</td>";
                    s_data += "<td align='center'>";
                    s_data += stockCountStr;
                    s_data += "</td>";

                    s_data += "</tr>";
                }
                s_data += "</table>";
            }

            // For example, three rows give "3|<table>…</table>|" followed by the hint naming 50.
            s_data = rowCnt + "|" + s_data + "|" + "默认只显示前" + maxRowsCnt.ToString() + "条数据，请输入关键词检索更多！";

            return s_data;
        }
    }
}
