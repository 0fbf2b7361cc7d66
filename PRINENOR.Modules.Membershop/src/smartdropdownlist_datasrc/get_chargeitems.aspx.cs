/*
 * Answers a smart dropdown's lookup request for charge items with a plain-text reply. Page_Load
 * reads keywords, range and itemType and passes them to LoadData. LoadData builds the filter,
 * fetches at most 50 rows and renders them as an HTML table whose rows carry the dropdown's mouse
 * handlers. It returns "count|table|hint". Any exception makes the reply just "error".
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Basic;

namespace PRINENOR.Modules.Membershop.smartdropdownlist_datasrc
{
    public partial class get_chargeitems : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
            string range = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["range"]);
            string itemType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["itemType"]);
            string result = string.Empty;

            // A missing keyword becomes "" so that LoadData adds no keyword clause.
            keywords = (keywords == null ? "" : keywords);
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            try
            {
                result = LoadData(keywords, range, itemType);
            }
            catch (System.Exception)
            {
                // Response.End ends the request here, so the Write after the try does not run on
                // failure.
                Response.Write("error");
                Response.End();
            }

            Response.Write(result);
            Response.End();
        }

        private string LoadData(string keywords, string range, string itemType)
        {
            ChargeItem sysBiz = new ChargeItem();
            // Only items with normal status are listed, and service items and the three fixed
            // codes 00000, 00001 and 00002 are left out.
            string sqlWhere = "Status='" + ((int)(PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Normal)).ToString("d") +
                              "' AND Item_Code<>'00000' AND Item_Code<>'00001' AND Item_Code<>'00002' AND Item_Type<>'" +
                              ((int)(PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.ServiceItem)).ToString("d") + "'";
            // Range "1" lists only this shop's items, "2" only shop "000", and any other value,
            // including none, lists both.
            if (range == "1")
            {
                sqlWhere += " AND Shop_Code='" + ShopCode + "'";
            }
            else if (range == "2")
            {
                sqlWhere += " AND Shop_Code='000'";
            }
            else
            {
                sqlWhere += " AND (Shop_Code='" + ShopCode + "' OR Shop_Code='000')";
            }
            if (!string.IsNullOrEmpty(keywords))
            {
                sqlWhere += " AND (Item_Name LIKE '%" + keywords + "%' OR Item_Code LIKE '%" + keywords + "%' OR Input_Code LIKE '%" + keywords + "%')";
            }
            // itemType is appended only when it is a comma list of digits, each optionally in
            // single quotes. "1,2" and "'1','3'" pass; "1;2" is ignored.
            if (!string.IsNullOrEmpty(itemType) && System.Text.RegularExpressions.Regex.IsMatch(itemType, @"^\s*'?\d+'?(\s*,\s*'?\d+'?)*\s*$"))
            {
                sqlWhere += " AND Item_Type IN(" + itemType + ")";
            }
            int topN = 50;
            DataTable dt = sysBiz.GetTopXDataList(topN, sqlWhere, "RID ASC");
            // The count is of rows returned, so it is at most 50 even when more items match.
            int totalRCD = dt.Rows.Count;
            string data = "";
            if (dt.Rows.Count > 0)
            {
                data += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";
                data += "<thead>";
                data += "<td width='30'>类型</td>";
                data += "<td width='120' style='text-align:center;'>项目编码</td>";
                data += "<td>项目名称</td>";
                data += "<td width='50'>单位</td>";
                data += "<td width='50'>单价</td>";
                data += "</thead>";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    string dtlItemType = dr["Item_Type"].ToString();
                    string dtlCategory = dr["Category_Code"].ToString();
                    string dtlCode = dr["Item_Code"].ToString();
                    string dtlName = dr["Item_Name"].ToString();
                    string dtlUnit = dr["Unit"].ToString();
                    string dtlIsSpecEnabled = dr["Is_Spec_Enabled"].ToString();
                    string dtlPrice = (Convert.ToDecimal(dr["Price"])).ToString("F2");

                    data += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    data += "<td align='center'>";
                    data += PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemTypeConverter.Convert_Value_ToText(dtlItemType);
                    // The hidden inputs carry type, category and spec flag in each row for the
                    // client to read when an item is picked.
                    data += "<input type='hidden' name='hfItemType' value='" + dtlItemType + "' />";
                    data += "<input type='hidden' name='hfItemCategory' value='" + dtlCategory + "' />";
                    data += "<input type='hidden' name='hfIsSpecEnabled' value='" + dtlIsSpecEnabled + "' />";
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
                    data += dtlPrice;
                    data += "</td>";
                    data += "</tr>";
                }
                data += "</table>";
            }
            // Reply format is count|table|hint. Two rows give "2|<table>…</table>|…", and no rows
            // give "0||…" with an empty middle part.
            data = totalRCD + "|" + data + "|默认只显示前" + topN + "条数据，请输入关键词检索更多！";

            return data;
        }
    }
}
