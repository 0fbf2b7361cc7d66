/*
 * Answers a keyword lookup of gift in-classes with plain text: the row count, a '|', an HTML table
 * of the matches, and a closing '|'. Page_Load cleans the keywords, and LoadData queries the
 * InClass business object and builds the table. Each table row calls the
 * ObvaLinSmartDropDownList_DataItem handlers on the client and carries its code in hidden inputs.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data;

namespace PRINENOR.Modules.Membershop.gift
{
    public class get_gift_inclass : Modules.Membershop.WebBase.BasePage
    {
        #region 控件声明
        protected HtmlForm form1;
        #endregion

        #region form_load
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = Request.QueryString["keywords"];

            string content = string.Empty;

            // A missing keywords parameter becomes an empty string, which lists every shown class
            // of the two owners.
            keywords = keywords == null ? "" : keywords.Trim();

            keywords = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            try
            {
                content = LoadData(keywords);
            }
            catch (Exception)
            {
                // Any failure answers just 'error', and Response.End stops the request before the
                // normal write.
                Response.Write("error");
                Response.End();
            }

            Response.Write(content);
            Response.End();
        }
        #endregion

        #region 绑定数据
        private string LoadData(string keywords)
        {
            PRINENOR.Modules.Membershop.Core.Business.Gift.InClass business = new PRINENOR.Modules.Membershop.Core.Business.Gift.InClass();

            // Only shown classes owned by Membershop or Zongbu are listed, with both owners
            // written as their enum numbers.
            string sqlCondition = "IS_Show='1' AND ("
               + "Owner='" + PRINENOR.Modules.Membershop.Core.Enums.StockManage.Gift.InOutClassOwner.Membershop.ToString("d") + "'"
               + " OR Owner='" + PRINENOR.Modules.Membershop.Core.Enums.StockManage.Gift.InOutClassOwner.Zongbu.ToString("d") + "')";

            if (!string.IsNullOrEmpty(keywords))
            {
                // Keywords match the class name or the input code as a substring.
                sqlCondition += " AND (Class_Name LIKE '%" + keywords + "%' OR Input_Code LIKE '%" + keywords + "%')";
            }

            DataTable tb = business.GetDataList(sqlCondition, "Class_Code ASC");

            int rowCount = tb.Rows.Count;

            string content = "";

            if (tb.Rows.Count > 0)
            {
                content += "<table class='listTable' width='100%' border='0' cellspacing='0' celpadding='3'>";
                content += "<thead>";
                content += "<td width='30'>编码</td>";
                content += "<td>类别名称</td>";
                content += "</thead>";
                for (int i = 0; i < tb.Rows.Count; i++)
                {
                    DataRow dr = tb.Rows[i];

                    string code = dr["Class_Code"].ToString();
                    string name = dr["Class_Name"].ToString();
                    string tradingObjectType = dr["TradingObject_Type"].ToString();

                    content += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    content += "<td align='center'>";
                    content += code;
                    // Hidden inputs put the code and TradingObject_Type into each row's markup
                    // next to the visible code.
                    content += "<input type='hidden' name='code' value='" + code + "' />";
                    content += "<input type='hidden' name='tradingObjectType' value='" + tradingObjectType + "' />";
                    content += "</td>";
                    content += "<td>";
                    content += name;
                    content += "</td>";
                    content += "</tr>";
                }
                content += "</table>";
            }

            // Sets the response format: two matches give '2|<table>...</table>|', and none give
            // '0||', because the table is built only when rows exist.
            content = rowCount + "|" + content + "|";

            return content;
        }
        #endregion
    }
}
