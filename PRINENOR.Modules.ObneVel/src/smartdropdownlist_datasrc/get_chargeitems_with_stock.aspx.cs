/*
 * Returns the dropdown data for a charge-item lookup as one plain-text response: up to 50 enabled
 * items with stock that match a keyword, rendered as a small HTML table. Page_Load reads keywords
 * and range, calls LoadData and writes its text as the whole response, or the word error if
 * LoadData throws. The text has three |-separated parts: the row count, the table HTML (empty when
 * nothing matches) and a notice about the row limit.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.smartdropdownlist_datasrc
{
    public partial class get_chargeitems_with_stock : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = this.Request.QueryString["keywords"];
            string range = this.Request.QueryString["range"];
            string res = string.Empty;

            // A missing keywords parameter becomes an empty string, so no keyword clause is added.
            keywords = keywords == null ? "" : keywords;
            keywords = Utils.SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            try
            {
                // If LoadData throws, the catch writes error and Response.End stops the request,
                // so res is never written.
                res = LoadData(keywords,range);
            }
            catch (Exception)
            {
                this.Response.Write("error");
                this.Response.End();
            }
            this.Response.Write(res);
            this.Response.End();
        }

        private string LoadData(string keywords,string range)
        {
            ChargeItemDict citem = new ChargeItemDict();
            // By default the scope is the current shop's items plus those of shop code 000. range
            // 1 narrows it to the current shop, range 2 to shop 000 only, and any other value
            // keeps the default.
            string where = " (Shop_Code='" + this.ShopCode + "' OR Shop_Code='000')";
            if (!string.IsNullOrEmpty(range))
            {
                if (range == "1")
                {
                    where = " Shop_Code='" + this.ShopCode + "'";
                }
                else if (range == "2")
                {
                    where = " Shop_Code='000'";
                }
            }

            // Status is compared with the Enabled member's integer as written by ToString("D"),
            // and item codes 00000 and 00001 are always excluded.
            string whereSql = "Status='" + ((int)Core.Enums.ChargeItemStatus.Enabled).ToString("D") 
                + "' AND Item_Code<>'00000' AND Item_Code<>'00001'";
            if (!string.IsNullOrEmpty(keywords))
            {
                // Single quotes are doubled so they stay inside the LIKE literal; for example,
                // O'Neil becomes O''Neil. The keyword is matched against the name, the code or the
                // input code.
                string literal = keywords.Replace("'", "''");
                whereSql += " AND (Item_Name LIKE '%" + literal + "%' OR Item_Code LIKE '%" + literal + "%' OR Input_Code LIKE '%" + literal + "%')";
            }

            // count is both the row limit passed to the query and the number quoted in the notice.
            int count = 50;
            DataTable dt = citem.GetDataList_With_Stock(count, where, this.ShopCode, whereSql, "RID ASC");
            int rowCount = dt.Rows.Count;
            string res = string.Empty;
            if (dt.Rows.Count > 0)
            {
                res += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";
                res += "<thead>";
                res += "<td width='30'>类型</td>";
                res += "<td width='60'>项目代码</td>";
                res += "<td>项目名称</td>";
                res += "<td width='50'>单位</td>";
                res += "<td width='50'>单价</td>";
                res += "<td width='50'>库存</td>";
                res += "</thead>";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    string Item_Type = dr["Item_Type"].ToString();
                    string Category_Code = dr["Category_Code"].ToString();
                    string Item_Code = dr["Item_Code"].ToString();
                    string Item_Name = dr["Item_Name"].ToString();
                    string Unit = dr["Unit"].ToString();
                    // The price is shown with two decimals, so 12.5 becomes 12.50. A DBNull price
                    // makes Convert.ToDecimal throw, which Page_Load turns into the error
                    // response.
                    string Price = Convert.ToDecimal(dr["Price"]).ToString("F2");
                    string Stock_Count = dr["Stock_Count"].ToString();

                    res += "<tr onmouseover='JTongSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='JTongSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='JTongSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    res += "<td align='center'>";
                    res += Core.Enums.ChargeItemTypeConverter.Convert_Value_ToText(Item_Type);
                    // The hidden inputs keep the raw type code and category code in the row,
                    // beside the converted type text that is displayed.
                    res += "<input type='hidden' name='hfItemType' value='" + Item_Type + "' />";
                    res += "<input type='hidden' name='hfItemCategory' value='" + Category_Code + "' />";
                    res += "</td>";
                    res += "<td align='center'>";
                    res += Item_Code;
                    res += "</td>";
                    res += "<td align='left'>";
                    res += Item_Name;
                    res += "</td>";
                    res += "<td align='center'>";
                    res += Unit;
                    res += "</td>";
                    res += "<td align='center'>";
                    res += Price;
                    res += "</td>";
                    res += "<td align='center'>";
                    res += Stock_Count;
                    res += "</td>";
                    res += "</tr>";
                }
                res += "</table>";
            }
            // Three matches give 3|<table…>|notice. No matches give 0||notice, since the table is
            // built only when rows exist.
            res = rowCount + "|" + res + "|默认只显示前" + count.ToString() + "条数据，请输入关键词检索更多！";
            return res;
        }       
    }
}
