/*
 * Answers a search drop-down with the service items a member still has left to consume, as plain
 * text. Page_Load reads memberid and keywords, LoadData filters the member's charge items and
 * formats them as an HTML table, and Page_Load writes the result and ends the response. The reply
 * is the row count, a '|', the table markup and a trailing '|'. Any exception in LoadData makes
 * the reply just "error".
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Business;

namespace PRINENOR.Modules.Membershop.smartdropdownlist_datasrc
{
    public partial class get_member_chargeitems : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string memberID = Request.QueryString["memberid"];

            string keywords = Request.QueryString["keywords"];

            string result = string.Empty;

            // A missing query value becomes an empty string before filtering, so both values are
            // strings from here on.
            memberID = (memberID == null ? "" : memberID);
            memberID = SecurityHelper.FiltrateSqlInjectionCharacters(memberID);
            keywords = (keywords == null ? "" : keywords);
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            try
            {
                result = LoadData(memberID, keywords);
            }
            catch (System.Exception)
            {
                // Response.End in the catch stops the page before the later write.
                Response.Write("error");
                Response.End();
            }

            Response.Write(result);
            Response.End();
        }

        private string LoadData(string memberID, string keywords)
        {
            MemberChargeItem mciBiz = new MemberChargeItem();
            // Keeps only this member's service items that still have quantity left (Quantity minus
            // Consumed_Quantity above zero), have not expired, and are defined for this shop or
            // for shop '000'. The current time is written with the invariant culture as yyyy-MM-dd
            // HH:mm, so the comparison text does not depend on the server culture.
            string sqlWhere = "MemberID='" + memberID + "' AND mc.Item_Type='" + ((int)(PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.ServiceItem)).ToString("d") + "' " +
                                "AND (Quantity-Consumed_Quantity)>0 AND Expire_Date>'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "' " +
                                "AND (d.Shop_Code='" + ShopCode + "' or d.Shop_Code='000')";
            // A keyword matches anywhere in the item name, the item code or the input code.
            if (!string.IsNullOrEmpty(keywords))
            {
                sqlWhere += " AND (mc.Item_Name LIKE '%" + keywords + "%' OR mc.Item_Code LIKE '%" + keywords + "%' OR d.Input_Code LIKE '%" + keywords + "%')";
            }
            // Sorted by code and then by expiry, so entries for the same item appear with the
            // earliest expiry first.
            DataTable dt = mciBiz.GetDataListWithPrice(sqlWhere, "mc.Item_Code ASC,mc.Expire_Date ASC");
            // No row cap is applied, so every matching entry is counted and listed.
            int totalRCD = dt.Rows.Count;
            string data = "";
            if (dt.Rows.Count > 0)
            {
                data += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";
                data += "<thead>";
                data += "<td width='30'>类型</td>";
                data += "<td width='120' style='text-align:center;'>编码</td>";
                data += "<td>项目名称</td>";
                data += "<td width='50'>单位</td>";
                data += "<td width='60'>剩余数量</td>";
                data += "<td width='120' style='text-align:center;'>过期时间</td>";
                data += "</thead>";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    string itemType = dr["Item_Type"].ToString();
                    string dtlCategory = dr["Category_Code"].ToString();
                    string dtlCode = dr["Item_Code"].ToString();
                    string dtlName = dr["Item_Name"].ToString();
                    string dtlUnit = dr["Unit"].ToString();
                    string dtlQuantity = dr["Quantity"].ToString();
                    // The price is not shown as a column; it goes into the hidden hfPrice input,
                    // and a null Price makes Convert.ToDecimal throw, so the reply becomes
                    // "error".
                    string dtlPrice = (Convert.ToDecimal(dr["Price"])).ToString("F2");
                    // The expiry is shown to the minute in the same format used for the expiry
                    // check.
                    string dtlExpireDate = string.Format("{0:yyyy-MM-dd HH:mm}", dr["Expire_Date"]);

                    data += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    data += "<td align='center'>";
                    data += PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemTypeConverter.Convert_Value_ToText(itemType);
                    data += "<input type='hidden' name='hfItemType' value='" + itemType + "' />";
                    data += "<input type='hidden' name='hfItemCategory' value='" + dtlCategory + "' />";
                    // Hidden inputs carry the type, category and price inside the row markup,
                    // alongside the visible columns.
                    data += "<input type='hidden' name='hfPrice' value='" + dtlPrice + "' />";
                    data += "</td>";
                    data += "<td align='center'>";
                    data += dtlCode;
                    data += "</td>";
                    data += "<td align='left'>";
                    data += dtlName;
                    data += "</td>";
                    data += "<td align='center'>";
                    data += dtlUnit;
                    data += "</td>";
                    data += "<td align='center'>";
                    data += dtlQuantity;
                    data += "</td>";
                    data += "<td align='center'>";
                    data += dtlExpireDate;
                    data += "</td>";
                    data += "</tr>";
                }
                data += "</table>";
            }
            // With no rows the reply is "0||"; unlike the count and table, there is no hint text
            // after the final separator.
            data = totalRCD + "|" + data + "|";

            return data;
        }
    }
}
