/*
 * Returns a gift lookup fragment for a client dropdown. Page_Load reads and cleans the keywords
 * query value, and LoadData queries up to 50 enabled product gifts for the shop and formats them
 * as a table. The result is written as plain text before the response ends. The reply is
 * "rowCount|table HTML|notice", or the single word "error" when loading fails.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Sale;

namespace PRINENOR.Modules.ObneVel.sale
{
    public partial class get_gift_forexchange : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = this.Request.QueryString["keywords"];
            string res = string.Empty;

            // A missing keywords parameter becomes an empty string, so LoadData applies no text
            // filter and simply returns the first rows.
            keywords = keywords == null ? "" : keywords;
            keywords = Utils.SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            try
            {
                res = LoadData(keywords);
            }
            catch (Exception)
            {
                // Any failure while loading yields only "error"; ending the response here stops
                // the request before the empty result below is written.
                this.Response.Write("error");
                this.Response.End();
            }
            this.Response.Write(res);
            this.Response.End();
        }

        private string LoadData(string keywords)
        {
            GiftDict gift = new GiftDict();

            // The base filter keeps rows with enabled status, the product item type, a shop code
            // of '000' or this page's shop, and a positive point cost.
            string where = "Status='" + ((int)Core.Enums.ChargeItemStatus.Enabled).ToString("d")
                + "' AND Item_Type='" + ((int)Core.Enums.GiftType.Product).ToString("d") + "' AND (Shop_Code='000' OR Shop_Code='" + this.ShopCode + "') AND Cost_Points>0";
            if (!string.IsNullOrEmpty(keywords))
            {
                // Doubling single quotes keeps a keyword like O'Neil inside the quoted literal;
                // the text is matched anywhere in the name, the code or the input code.
                string literal = keywords.Replace("'", "''");
                where += " AND (Item_Name LIKE '%" + literal + "%' OR Item_Code LIKE '%" + literal + "%' OR Input_Code LIKE '%" + literal + "%')";
            }

            int count = 50;
            DataTable dt = gift.GetTopXDataList(count, where, "RID ASC");
            int rowCount = dt.Rows.Count;
            string res = string.Empty;
            // With no rows the middle part stays empty, so the reply is "0||" followed by the
            // notice.
            if (dt.Rows.Count > 0)
            {
                res += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";
                res += "<thead>";
                res += "<td width='60'>礼品代码</td>";
                res += "<td>礼品名称</td>";
                res += "<td width='50' align='center'>单位</td>";
                res += "<td width='40' align='center'>分值</td>";
                res += "</thead>";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    string Item_Code = dr["Item_Code"].ToString();
                    string Item_Name = dr["Item_Name"].ToString();
                    string Unit = dr["Unit"].ToString();
                    // Points are shown as whole numbers; a null value makes Convert throw, which
                    // Page_Load turns into "error".
                    string Cost_Points = Convert.ToInt32(dr["Cost_Points"]).ToString();
                    res += "<tr onmouseover='JTongSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='JTongSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='JTongSmartDropDownList_DataItem_MouseDownHandler(this);' >";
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
                    res += Cost_Points;
                    res += "</td>";
                    res += "</tr>";
                }
                res += "</table>";
            }
            // For example, three matches give "3|<table>…</table>|" followed by the notice naming
            // the 50-row limit.
            res = rowCount + "|" + res + "|默认只显示前" + count.ToString() + "条数据，请输入关键词检索更多！";
            return res;
        }        
    }
}
