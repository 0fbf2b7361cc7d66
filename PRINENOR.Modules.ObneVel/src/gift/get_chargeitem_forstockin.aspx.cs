/*
 * Serves the drop-down lookup of gift dictionary items for stock-in and answers with a plain-text
 * reply. Page_Load reads the optional keywords, passes them through SecurityHelper, and asks
 * LoadData for the reply. LoadData queries at most 50 enabled product items that belong to shop
 * "000" or the current shop. It returns "count|table html|hint". Any exception during loading
 * makes the whole reply the word "error".
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.gift
{
    public partial class get_chargeitem_forstockin : PRINENOR.Modules.ObneVel.WebBase.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            //关键字 keywords
            string _keywords = Request.QueryString["keywords"];

            string responseMsg = string.Empty;

            // A missing keyword becomes empty, which drops the keyword clause in LoadData.
            _keywords = _keywords == null ? "" : _keywords;
            _keywords = SecurityHelper.FiltrateSqlInjectionCharacters(_keywords);

            try
            {
                responseMsg = LoadData(_keywords);
            }
            catch (Exception ex)
            {
                // Response.End aborts the request, so the normal write below never runs after an
                // error.
                Response.Write("error");
                Response.End();
            }

            Response.Write(responseMsg);
            Response.End();
        }

        private string LoadData(string keywords)
        {
            GiftDict _dict = new GiftDict();

            // Status and type are compared as the numeric text of their enum values. The shop
            // clause accepts either shop "000" or the current shop.
            string sqlCondition = "Status='" + PRINENOR.Modules.ObneVel.Core.Enums.GiftStatus.Enabled.ToString("D") + "' AND Item_Type='" + PRINENOR.Modules.ObneVel.Core.Enums.GiftType.Product.ToString("d") + "'"
            + " AND (" + DBTable.Gift_Dict.Field.Shop_Code + "='" + "000" + "' OR " + DBTable.Gift_Dict.Field.Shop_Code + "='" + ShopCode + "'" + ")";

            if (!string.IsNullOrEmpty(keywords))
            {
                // A keyword matches as a substring of the item name, item code or input code.
                sqlCondition += " AND (" + DBTable.Gift_Dict.Field.Item_Name + " LIKE '%" + keywords + "%' OR "
                    + DBTable.Gift_Dict.Field.Item_Code + " LIKE '%" + keywords + "%' OR "
                    + DBTable.Gift_Dict.Field.Input_Code + " LIKE '%" + keywords + "%')";
            }

            // At most 50 rows, ordered by RID.
            int showRowCnt = 50;
            DataTable dtbl = _dict.GetTopXDataList(showRowCnt, sqlCondition, DBTable.Gift_Dict.Field.RID + " ASC");

            int rebackDataCnt = dtbl.Rows.Count;

            string responseMsg = "";
            // With no rows the middle part is empty, so the reply is "0||" followed by the hint.
            if (dtbl.Rows.Count > 0)
            {
                responseMsg += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";
                responseMsg += "<thead>";
                responseMsg += "<td width='60'>" + "礼品代码" + "</td>";
                responseMsg += "<td>" + "礼品名称" + "</td>";
                responseMsg += "<td width='50'>" + "单位" + "</td>";
                responseMsg += "</thead>";
                for (int i = 0; i < dtbl.Rows.Count; i++)
                {
                    DataRow dr = dtbl.Rows[i];
                    string id = dr[DBTable.Gift_Dict.Field.Item_Code].ToString();
                    string name = dr[DBTable.Gift_Dict.Field.Item_Name].ToString();
                    string unit = dr[DBTable.Gift_Dict.Field.Unit].ToString();
                    decimal price = Convert.ToDecimal(dr[DBTable.Gift_Dict.Field.Purchase_Price]);
                    string priceStr = price.ToString("F2");

                    // The mouse handlers let the client-side drop-down script highlight and pick a
                    // row. Cell text is HTML-encoded.
                    responseMsg += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    responseMsg += "<td align='center'>";
                    responseMsg += HttpUtility.HtmlEncode(id);
                    responseMsg += "</td>";
                    responseMsg += "<td align='left'>";
                    responseMsg += HttpUtility.HtmlEncode(name);
                    responseMsg += "</td>";
                    responseMsg += "<td align='center'>";
                    responseMsg += HttpUtility.HtmlEncode(unit);
                    responseMsg += "</td>";
                    responseMsg += "</tr>";
                }
                responseMsg += "</table>";
            }
            // The count is the number of rows returned, capped at 50, not the total number of
            // matches. For example, three hits give "3|<table>…</table>|" plus the hint.
            responseMsg = rebackDataCnt + "|" + responseMsg + "|默认只显示前" + showRowCnt.ToString() + "条数据，请输入关键词检索更多！";

            return responseMsg;
        }
    }
}
