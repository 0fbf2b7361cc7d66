/*
 * Answers an autocomplete request for the stock-out screen. It returns up to 50 stock rows of the
 * current shop that still have a positive count, optionally filtered by keyword, and includes the
 * price and the stock on hand. The response is plain text in the form "count|table HTML|hint",
 * built the same way as for stock-in, and the client-side ObvaLinSmartDropDownList handlers
 * consume it. Any exception in LoadData makes the response "error".
 */
using System;

namespace PRINENOR.Modules.ObneVel.goods
{
    public class get_chargeitem_forstockout : WebBase.BasePage
    {

        #region 页面初始操作
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = this.Request.QueryString["keywords"];
            string output = string.Empty;
            
            // A missing keywords parameter becomes "", which means no keyword filter.
            keywords = keywords == null ? "" : keywords;
            keywords = Utils.SecurityHelper.FiltrateSqlInjectionCharacters(keywords);
            
            try
            {
                output = LoadData(keywords);
            }
            catch (Exception)
            {
                // Response.End stops the request here, so the normal output below is written only
                // on success.
                this.Response.Write("error");
                this.Response.End();
            }

            this.Response.Write(output);
            this.Response.End();
        }
        #endregion

        #region LoadData:自动完成检索列表加载数据方法======================================
        /// <summary>
        /// LoadData:自动完成检索列表加载数据方法
        /// </summary>
        private string LoadData(string keywords)
        {
            Core.Business.Goods.Stock stockBus = new Core.Business.Goods.Stock();

            // Only items with stock left (Stock_Count > 0) in this shop's stock can be picked for
            // stock-out.
            string sqlCondition = "Stock_Count>0 AND Stock_Shop_Code='" + this.ShopCode + "'";
            if (!string.IsNullOrEmpty(keywords))
            {
                // Doubles single quotes so the keyword stays inside the SQL string literal.
                string keywordLiteral = keywords.Replace("'", "''");
                // The keyword matches anywhere in the name, the item code or the input code.
                sqlCondition += " AND (Item_Name LIKE '%" + keywordLiteral + "%'"
                                    + " OR Item_Code LIKE '%" + keywordLiteral + "%'"
                                    + " OR Input_Code LIKE '%" + keywordLiteral + "%')";
            }
            
            // Caps the list at 50 rows, ordered by Stock_ID; the hint at the end reports the same
            // number.
            int topN = 50;
            System.Data.DataTable dataList = stockBus.GetTopXDataList(topN, sqlCondition, "Stock_ID ASC");
            
            int resultCount = dataList.Rows.Count;
            string dropdownList = "";
            if (dataList.Rows.Count > 0)
            {
                // The header adds two columns, unit price and stock, to the four used for
                // stock-in.
                dropdownList += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";
                dropdownList += "<thead>";
                dropdownList += "<td width='30'>类型</td>";
                dropdownList += "<td width='60'>项目代码</td>";
                dropdownList += "<td>项目名称</td>";
                dropdownList += "<td width='50'>单位</td>";
                dropdownList += "<td width='50'>单价</td>";
                dropdownList += "<td width='50'>库存</td>";
                dropdownList += "</thead>";

                //填充列表数据
                for (int i = 0; i < dataList.Rows.Count; i++)
                {
                    System.Data.DataRow rowItem = dataList.Rows[i];
                    string item_Type = rowItem["Item_Type"].ToString();
                    string item_Category = rowItem["Category_Code"].ToString();
                    string item_Code = rowItem["Item_Code"].ToString();
                    string item_Name = rowItem["Item_Name"].ToString();
                    string item_Unit = rowItem["Unit"].ToString();
                    // The price is shown with two decimals; for example, 12.5 becomes "12.50".
                    decimal price = Convert.ToDecimal(rowItem["Price"]);
                    string priceStr = price.ToString("F2");
                    string stockCount = rowItem["Stock_Count"].ToString();
                    
                    dropdownList += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    dropdownList += "<td align='center'>";
                    dropdownList += Core.Enums.ChargeItemTypeConverter.Convert_Value_ToText(item_Type);
                    // Hidden inputs carry the raw type and category values for the client's row
                    // handlers.
                    dropdownList += "<input type='hidden' name='hfItemType' value='" + System.Web.HttpUtility.HtmlEncode(item_Type) + "' />";
                    dropdownList += "<input type='hidden' name='hfItemCategory' value='" + System.Web.HttpUtility.HtmlEncode(item_Category) + "' />";
                    dropdownList += "</td>";
                    dropdownList += "<td align='center'>";
                    dropdownList += System.Web.HttpUtility.HtmlEncode(item_Code);
                    dropdownList += "</td>";
                    dropdownList += "<td align='left'>";
                    dropdownList += System.Web.HttpUtility.HtmlEncode(item_Name);
                    dropdownList += "</td>";
                    dropdownList += "<td align='center'>";
                    dropdownList += System.Web.HttpUtility.HtmlEncode(item_Unit);
                    dropdownList += "</td>";
                    dropdownList += "<td align='center'>";
                    dropdownList += priceStr;
                    dropdownList += "</td>";
                    dropdownList += "<td align='center'>";
                    dropdownList += stockCount;
                    dropdownList += "</td>";
                    dropdownList += "</tr>";
                }

                dropdownList += @"</table>";
            }

            // For example, 2 rows give "2|<table>…</table>|默认只显示前50条…", and no rows give
            // "0||默认只显示前50条…".
            dropdownList = resultCount + "|" + dropdownList + "|默认只显示前" + topN.ToString() + "条数据，请输入关键词检索更多！";
            return dropdownList;
        }
        #endregion

    }
}
