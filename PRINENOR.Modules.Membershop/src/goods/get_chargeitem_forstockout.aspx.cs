/*
 * Serves a type-ahead lookup of the current shop's in-stock charge items for a stock-out form.
 * Page_Load reads and filters the keywords query value. LoadData builds a SQL filter, fetches at
 * most 50 stock rows and renders them as HTML table rows that carry hidden item fields. The result
 * is written as plain text of the form "count|table|hint" and the response is ended. Any exception
 * while loading turns the whole reply into the single word "error".
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models;

using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.Modules.Membershop.Core.Business.Basic;

using PRINENOR.Controls;

using PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem;

namespace PRINENOR.Modules.Membershop.goods
{
    public class get_chargeitem_forstockout : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = this.Request.QueryString["keywords"];
            string responseContent = string.Empty;

            // A missing keywords parameter becomes an empty string, so the filtering below and the
            // check in LoadData never see null.
            keywords = keywords == null ? "" : keywords;
            keywords = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            try
            {
                responseContent = this.LoadData(keywords);
            }
            catch (Exception)
            {
                // Response.End stops the request here, so the write below never adds anything
                // after the error reply.
                this.Response.Write("error");
                this.Response.End();
            }

            

            this.Response.Write(responseContent);
            this.Response.End();
        }

        

        private string LoadData(string keywords)
        {
            Stock stockBll = new Stock();

            
            // Only rows of the current shop with a positive Stock_Count are listed; keywords add a
            // further condition below.
            string filter = "Stock_Count>0 AND Stock_Shop_Code='" + this.ShopCode + "'";
            // Caps the lookup at 50 rows; the same number is echoed in the hint text at the end of
            // the reply.
            int maxCount = 50;
            if (!string.IsNullOrEmpty(keywords))
            {
                // Doubling single quotes keeps the keyword inside the SQL string literal, e.g.
                // O'Neil becomes O''Neil.
                string keywordsLiteral = keywords.Replace("'", "''");
                filter += " AND (Item_Name LIKE '%" + keywordsLiteral + "%' OR Item_Code LIKE '%" + keywordsLiteral + "%' OR Input_Code LIKE '%" + keywordsLiteral + "%')";
            }
            

            //取店铺库存列表
            DataTable stockMastTable = stockBll.GetTopXDataList(maxCount, filter, "Stock_ID ASC");


            int recordCount = stockMastTable.Rows.Count;
            string content = "";

            // With no rows, content stays empty and the reply becomes "0||" followed by the hint.
            if (stockMastTable.Rows.Count > 0)
            {
                //开始绑定数据
                content += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";
                content += "<thead>";
                content += "<td width='70'>类型</td>";
                content += "<td width='120' style='text-align:center;'>项目编码</td>";
                content += "<td>项目名称</td>";
                content += "<td width='50'>单位</td>";
                content += "<td width='50'>单价</td>";
                content += "<td width='50'>库存</td>";
                content += "</thead>";

                for (int i = 0; i < stockMastTable.Rows.Count; i++)
                {
                    DataRow dr = stockMastTable.Rows[i];
                    
                    string stockID = dr["Stock_ID"].ToString();

                    string itemType = dr["Item_Type"].ToString();
                    string itemCategory = dr["Category_Code"].ToString();
                    string itemCode = dr["Item_Code"].ToString();
                    string itemName = dr["Item_Name"].ToString();
                    string itemUnit = dr["Unit"].ToString();
                    string isSpecEnabled = dr["Is_Spec_Enabled"].ToString();
                    // Price is always shown with two decimals, e.g. 12.5 becomes 12.50; a DBNull
                    // price makes Convert.ToDecimal throw, and the reply becomes "error".
                    string price = Convert.ToDecimal(dr["Price"]).ToString("F2");
                    string itemStockCount = dr["Stock_Count"].ToString();

                    // Each row calls client-side handlers by name, so script functions with
                    // exactly these names must exist on the page that shows this table.
                    content += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    content += "<td align='center'>";
                    // The readable type text is shown, while the raw type code goes into the
                    // hidden field, so the client gets both.
                    content += ItemTypeConverter.Convert_Value_ToText(itemType);
                    content += "<input type='hidden' name='hfItemType' value='" + HttpUtility.HtmlEncode(itemType) + "' />";
                    content += "<input type='hidden' name='hfItemCategory' value='" + HttpUtility.HtmlEncode(itemCategory) + "' />";
                    content += "<input type='hidden' name='hfIsSpecEnabled' value='" + isSpecEnabled + "' />";
                    content += "<input type='hidden' name='hfStockID' value='" + stockID.ToString() + "' />";
                    content += "</td>";
                    content += "<td align='center'>";
                    content += HttpUtility.HtmlEncode(itemCode);
                    content += "</td>";
                    content += "<td align='left'>";
                    content += HttpUtility.HtmlEncode(itemName);
                    content += "</td>";
                    content += "<td align='center'>";
                    content += HttpUtility.HtmlEncode(itemUnit);
                    content += "</td>";
                    content += "<td align='center'>";
                    content += price;
                    content += "</td>";
                    content += "<td align='center'>";
                    content += itemStockCount;
                    content += "</td>";
                    content += "</tr>";
                }

                content += "</table>";
            }

            
            // Joins the three parts with "|", e.g. with 3 rows "3|<table>...</table>|" plus the
            // hint that only the first 50 rows are shown and a keyword finds more.
            content = recordCount + "|" + content + "|默认只显示前" + maxCount.ToString() + "条数据，请输入关键词检索更多！";

            return content;
        }
    }
}
