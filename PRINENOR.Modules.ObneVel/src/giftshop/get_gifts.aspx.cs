/*
 * Answers an asynchronous keyword lookup with an HTML table of up to 50 enabled product gifts
 * whose shop code is '000' or the current shop, leaving out items already in the GiftShop_Gifts
 * table. Page_Load filters the keyword, and LoadData builds the WHERE text and the table. The
 * reply is written as count|table|notice before the response ends.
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
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.giftshop
{
    /// <summary>
    /// 异步获取礼品字典数据
    /// </summary>
    public partial class get_gifts : PRINENOR.Modules.ObneVel.WebBase.BasePage
    {
        #region Page_Load
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = Request.QueryString["keywords"];

            string responeResult = string.Empty;

            // A missing keyword becomes empty, so the keyword clause is skipped and the first 50
            // matches by RID are returned.
            keywords = keywords == null ? "" : keywords;
            //特殊字符的过滤
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            try
            {
                responeResult = LoadData(keywords);
            }
            catch (Exception ex)
            {
                // On failure the reply is the bare text "error". Response.End stops the request,
                // so the normal write below is not reached.
                Response.Write("error");
                Response.End();
            }

            Response.Write(responeResult);
            Response.End();
        } 
        #endregion

        #region LoadData
        /// <summary>
        /// LoadData
        /// </summary>
        private string LoadData(string keywords)
        {
            GiftDict giftsObj = new GiftDict();

            // Status and item type are compared as text holding the enum's integer values.
            string where = "Status='" + ((int)GiftStatus.Enabled).ToString("D") + "' AND Item_Type='" + ((int)GiftType.Product).ToString("d") + "' AND (Shop_Code='000' OR Shop_Code='" + base.ShopCode + "')";
            //排除已经添加到自助兑换平台的礼品
            where += " AND Item_Code NOT IN(SELECT Item_Code FROM " + DBConfig.Tb_Prefix + "GiftShop_Gifts)";


            if (!string.IsNullOrEmpty(keywords))
            {
                where += " AND (Item_Name LIKE '%" + keywords + "%' OR Item_Code LIKE '%" + keywords + "%' OR Input_Code LIKE '%" + keywords + "%')";
            }

            // totalCount is the number of rows returned, at most 50, not the number of all
            // matching gifts.
            int top = 50;
            DataTable dt = giftsObj.GetTopXDataList(top, where, "RID ASC");

            int totalCount = dt.Rows.Count;


            string tableHTMLString = "";
            if (dt.Rows.Count > 0)
            {
                tableHTMLString += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";
                tableHTMLString += "<thead>";
                tableHTMLString += "<td width='60'>礼品代码</td>";
                tableHTMLString += "<td>礼品名称</td>";
                tableHTMLString += "<td width='80'>店内兑换分值</td>";
                tableHTMLString += "<td width='50'>单位</td>";
                tableHTMLString += "</thead>";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    string item_code = dr["Item_Code"].ToString();
                    string item_name = dr["Item_Name"].ToString();
                    string unit = dr["Unit"].ToString();
                    decimal purchase_Price = Convert.ToDecimal(dr["Purchase_Price"]);
                    string cost_Points = dr["Cost_Points"].ToString();

                    // Each row calls three client-side handlers on hover, leave and press, so the
                    // host page must define those functions.
                    tableHTMLString += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    tableHTMLString += "<td align='center'>";
                    tableHTMLString += item_code;
                    // The hidden hfItemCode input repeats the gift code inside each row for the
                    // client side to read.
                    tableHTMLString += "<input type='hidden' name='hfItemCode' value='" + item_code + "' />";
                    tableHTMLString += "</td>";
                    tableHTMLString += "<td align='left'>";
                    tableHTMLString += item_name;
                    tableHTMLString += "</td>";
                    tableHTMLString += "<td align='center'>";
                    tableHTMLString += cost_Points;
                    tableHTMLString += "</td>";
                    tableHTMLString += "<td align='center'>";
                    tableHTMLString += unit;
                    tableHTMLString += "</td>";
                    tableHTMLString += "</tr>";

                }
                tableHTMLString += "</table>";
            }

            // With no match the middle part is empty, so the reply is
            // "0||默认只显示前50条数据，请输入关键词检索更多！".
            tableHTMLString = totalCount + "|" + tableHTMLString + "|默认只显示前" + top.ToString() + "条数据，请输入关键词检索更多！";
            return tableHTMLString;
        } 
        #endregion
    }
}
