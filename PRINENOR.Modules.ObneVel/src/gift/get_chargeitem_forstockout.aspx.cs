/*
 * Serves the drop-down lookup of stocked gifts for stock-out as a plain-text reply. Page_Load
 * reads the optional keywords, passes them through SecurityHelper, and asks LoadData for the
 * reply. LoadData queries at most 50 stock rows of the current shop whose count is above zero. It
 * returns "count|table html|hint", and the table carries a fourth column with the stock on hand.
 * Any exception during loading makes the whole reply "error".
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.gift
{
    public class get_chargeitem_forstockout : PRINENOR.Modules.ObneVel.WebBase.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            //关键字 keywords
            string _keywords = Request.QueryString["keywords"];

            string responseMsg = string.Empty;

            // A missing keyword becomes empty, so no keyword clause is added.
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
            Stock _stockObj = new Stock();

            // Only rows with positive stock held by the current shop are offered, so items already
            // used up never appear.
            string sqlCondition = DBTable.Gift_Stock.Field.Stock_Count + ">0"
                + " AND " + DBTable.Gift_Stock.Field.Stock_Shop_Code + "='" + ShopCode + "'";

            if (!string.IsNullOrEmpty(keywords))
            {
                // A keyword matches as a substring of the item name, item code or input code.
                sqlCondition += " AND (" + DBTable.Gift_Stock.Field.Item_Name + " LIKE '%" + keywords + "%' OR "
                    + DBTable.Gift_Stock.Field.Item_Code + " LIKE '%" + keywords + "%' OR "
                    + DBTable.Gift_Stock.Field.Input_Code + " LIKE '%" + keywords + "%')";
            }

            // At most 50 rows, ordered by Stock_ID.
            int showRowCnt = 50;
            DataTable dtbl = _stockObj.GetTopXDataList(showRowCnt, sqlCondition, DBTable.Gift_Stock.Field.Stock_ID + " ASC");

            int rebackDataCnt = dtbl.Rows.Count;

            string responseMsg = "";
            // With no matches the reply is "0||" followed by the hint.
            if (dtbl.Rows.Count > 0)
            {
                responseMsg += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";
                responseMsg += "<thead>";
                responseMsg += "<td width='60'>" + "礼品代码" + "</td>";
                responseMsg += "<td>" + "礼品名称" + "</td>";
                responseMsg += "<td width='50'>" + "单位" + "</td>";
                responseMsg += "<td width='50'>库存</td>";
                responseMsg += "</thead>";
                for (int i = 0; i < dtbl.Rows.Count; i++)
                {
                    DataRow dr = dtbl.Rows[i];
                    string id = dr[DBTable.Gift_Stock.Field.Item_Code].ToString();
                    string name = dr[DBTable.Gift_Stock.Field.Item_Name].ToString();
                    string unit = dr[DBTable.Gift_Stock.Field.Unit].ToString();
                    decimal price = Convert.ToDecimal(dr[DBTable.Gift_Stock.Field.Purchase_Price]);
                    string priceStr = price.ToString("F2");
                    string stock_Count = dr[DBTable.Gift_Stock.Field.Stock_Count].ToString();

                    // The mouse handlers hook the client-side drop-down script that highlights and
                    // selects a row.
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
                    responseMsg += "<td align='center'>";
                    responseMsg += stock_Count;
                    responseMsg += "</td>";
                    responseMsg += "</tr>";
                }
                responseMsg += "</table>";
            }
            // The leading count is the number of rows returned, capped at 50, and the trailing
            // hint tells the user to narrow the search.
            responseMsg = rebackDataCnt + "|" + responseMsg + "|默认只显示前" + showRowCnt.ToString() + "条数据，请输入关键词检索更多！";

            return responseMsg;
        }
    }
}
