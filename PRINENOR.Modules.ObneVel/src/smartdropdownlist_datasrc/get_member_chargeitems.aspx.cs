/*
 * Answers a dropdown's AJAX request with a member's remaining product charge items as an HTML
 * table. Page_Load reads the member ID and search keywords from the query string and passes them
 * through SecurityHelper. It then hands them to LoadData, which builds a WHERE clause, fetches the
 * rows with prices and renders them. The reply is the row count and the table joined by '|'
 * characters, or the single word "error" if loading throws.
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
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business;
namespace PRINENOR.Modules.ObneVel.smartdropdownlist_datasrc
{
    public class get_member_chargeitems : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string memberID = Request.QueryString["memberid"];
            string keywords = Request.QueryString["keywords"];
            string data = string.Empty;
            // A missing parameter becomes an empty string, so the filter call and the
            // concatenation in LoadData never see null. An empty keywords value later skips the
            // keyword condition entirely.
            memberID = memberID == null ? "" : memberID;
            memberID = SecurityHelper.FiltrateSqlInjectionCharacters(memberID);
            keywords = keywords == null ? "" : keywords;
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);
            try
            {
                data = LoadData(memberID, keywords);
            }
            catch (Exception)
            {
                // Response.End ends the request here, so the empty data below is never written
                // after an error and the caller gets only "error".
                Response.Write("error");
                Response.End();
            }

            Response.Write(data);
            Response.End();
        }
        private string LoadData(string memberID, string keywords)
        {
            MemberChargeItem dal = new MemberChargeItem();
            // Restricts rows to this member and to items whose type is the Product enum value,
            // written as its integer digits.
            string strWhere = "MemberID='" + memberID + "' AND mc.Item_Type='" + ((int)Core.Enums.ChargeItemType.Product).ToString("d") + "'";
            // Keeps only items with something left. For example, Quantity 10 with
            // Consumed_Quantity 10 gives 0, and that row is dropped.
            strWhere += " AND (Quantity-Consumed_Quantity)>0";
            strWhere += " AND (d.Shop_Code='" + ShopCode + "' or d.Shop_Code='000')";//本店或总部的
            if (!string.IsNullOrEmpty(keywords))
            {
                // The one keyword is matched as a substring against the item name, the item code
                // and the input code; a match in any of the three keeps the row.
                strWhere += " AND (mc.Item_Name LIKE '%" + keywords + "%' OR mc.Item_Code LIKE '%" + keywords + "%' OR d.Input_Code LIKE '%" + keywords + "%')";
            }
            DataTable rst = dal.GetDataListWithPrice(strWhere, "mc.RID ASC");
            int totalRecords = rst.Rows.Count;
            string strHtml = "";
            if (rst.Rows.Count > 0)
            {
                strHtml += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";
                strHtml += "<thead>";
                strHtml += "<td width='30'>类型</td>";
                strHtml += "<td width='50'>代码</td>";
                strHtml += "<td>项目名称</td>";
                strHtml += "<td width='50'>单位</td>";
                strHtml += "<td width='60'>剩余数量</td>";
                strHtml += "<td width='50'>单价</td>";
                strHtml += "</thead>";
                for (int i = 0; i < rst.Rows.Count; i++)
                {
                    DataRow row = rst.Rows[i];
                    string type = row["Item_Type"].ToString();
                    string code = row["Item_Code"].ToString();
                    string name = row["Item_Name"].ToString();
                    string unit = row["Unit"].ToString();
                    string qty=row["Quantity"].ToString();
                    // Price is always shown with two decimals, so 12.5 becomes "12.50". A DBNull
                    // price makes Convert.ToDecimal throw, and Page_Load turns that into "error".
                    string price = Convert.ToDecimal(row["Price"]).ToString("F2");
                    strHtml += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                        strHtml += "<td align='center'>";
                            // The stored type value is turned into display text rather than shown
                            // raw.
                            strHtml += Core.Enums.ChargeItemTypeConverter.Convert_Value_ToText(type);
                        strHtml += "</td>";
                        strHtml += "<td align='center'>";
                            strHtml += code;
                        strHtml += "</td>";
                        strHtml += "<td align='left'>";
                            strHtml += name;
                        strHtml += "</td>";
                        strHtml += "<td align='center'>";
                            strHtml += unit;
                        strHtml += "</td>";
                        strHtml += "<td align='center'>";
                            strHtml += qty;
                        strHtml += "</td>";
                        strHtml += "<td align='center'>";
                            strHtml += price;
                        strHtml += "</td>";
                    strHtml += "</tr>";
                }
                strHtml += "</table>";
            }
            // With no rows the table is skipped and the reply is "0||". With three rows it is
            // "3|<table ...>...</table>|", so the client can split the count from the markup on
            // '|'.
            strHtml = totalRecords + "|" + strHtml + "|";
            return strHtml;
        }
    }
}
