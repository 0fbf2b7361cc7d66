/*
 * Answers a smart drop-down list's lookup request with the in-classes that are marked shown and
 * whose Owner is All or Membershop. Page_Load reads and filters the keywords query value, then
 * LoadData queries InClass, optionally narrowing by a substring of Class_Name or Input_Code.
 * LoadData renders the rows as an HTML table and prefixes the row count. The whole response body
 * is the text "count|table|", or the bare text "error" if loading throws.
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
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage.Product;

namespace PRINENOR.Modules.Membershop.member.smartdropdownlist_datasrc
{
    public partial class get_chargeitem_inclass : BasePage
    {
        /// <summary>
        /// Writes only raw text and ends the response itself, so no page markup follows the data.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing keywords parameter becomes an empty string, which LoadData treats as no
            // text filter and so returns every shown class.
            string keywords = (Request.QueryString["keywords"] ?? "").Trim();
            string result = string.Empty;

            keywords = (keywords == null ? "" : keywords);
            // The filtered text is later placed inside both LIKE patterns in LoadData.
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            try
            {
                result = LoadData(keywords);
            }
            catch (System.Exception)
            {
                // Response.End stops the request here, so the client receives only "error" and
                // never the count-and-table text below.
                Response.Write("error");
                Response.End();
            }

            Response.Write(result);
            Response.End();
        }

        private string LoadData(string keywords)
        {
            PRINENOR.Modules.Membershop.Core.Business.Goods.InClass sysBiz = new PRINENOR.Modules.Membershop.Core.Business.Goods.InClass();
            // The Owner enum members are cast to int and formatted as decimal digits, then
            // compared as quoted strings.
            string sqlWhere = "IS_Show='1' AND (Owner='" + ((int)(InOutClassOwner.All)).ToString("d") +
                              "' OR Owner='" + ((int)(InOutClassOwner.Membershop)).ToString("d") + "')";
            if (!string.IsNullOrEmpty(keywords))
            {
                // For example, keywords "ab" adds Class_Name LIKE '%ab%' OR Input_Code LIKE
                // '%ab%', so a match in either column qualifies.
                sqlWhere += " AND (Class_Name LIKE '%" + keywords + "%' OR Input_Code LIKE '%" + keywords + "%')";
            }
            // Sorting by Class_Code ascending fixes the order in which rows appear in the list.
            DataTable dt = sysBiz.GetDataList(sqlWhere, "Class_Code ASC");
            int totalRCD = dt.Rows.Count;
            string data = "";
            // With no rows, data stays empty and the response becomes "0||".
            if (dt.Rows.Count > 0)
            {
                data += "<table class='listTable' width='100%' border='0' cellspacing='0' celpadding='3'>";
                data += "<thead>";
                data += "<td width='30'>编码</td>";
                data += "<td>类别名称</td>";
                data += "</thead>";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    string code = dr["Class_Code"].ToString();
                    string dtlName = dr["Class_Name"].ToString();
                    string tradingObjectType = dr["TradingObject_Type"].ToString();

                    // These handler names must match functions defined in the client-side
                    // drop-down script, which receives the row element.
                    data += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    data += "<td align='center'>";
                    data += code;
                    // The hidden inputs put each row's code and trading object type inside the row
                    // element that the handlers receive.
                    data += "<input type='hidden' name='code' value='" + code + "' />";
                    data += "<input type='hidden' name='tradingObjectType' value='" + tradingObjectType + "' />";
                    data += "</td>";
                    data += "<td>";
                    data += dtlName;
                    data += "</td>";
                    data += "</tr>";
                }
                data += "</table>";
            }
            // For example, three rows give "3|<table...>|"; the count comes first and the table
            // sits between the two pipes.
            data = totalRCD + "|" + data + "|";

            return data;
        }
    }
}
