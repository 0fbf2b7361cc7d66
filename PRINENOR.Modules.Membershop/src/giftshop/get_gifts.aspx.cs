/*
 * Answers a keyword lookup with up to 50 gifts rendered as an HTML table fragment, which is
 * written as plain text and followed by Response.End. Page_Load reads and filters the keywords and
 * calls LoadData, which builds the SQL condition, queries the gifts and renders the rows. Any
 * exception from LoadData is answered with the text "error" instead.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.giftshop
{
    public partial class get_gifts : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = Request.QueryString["keywords"];
            string jsonString = string.Empty;
            // A missing keywords value becomes empty, which returns the first gifts with no
            // keyword filter.
            keywords = keywords == null ? "" : keywords;
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);
            try 
	        {
                jsonString = LoadData(keywords);
	        }
	        catch (Exception ex)
	        {
                // Response.End stops the request, so the empty jsonString is never written after
                // "error".
                Response.Write("error");
                Response.End();
	        }
            Response.Write(jsonString);
            Response.End();
        }

        private string LoadData(string keywords)
        {
            Gift bll = new Gift();
            //列表 
            string Condition = "Status='" + ((int)PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Normal).ToString("D") + "' AND Item_Type='" + ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Gift.GiftType.Product).ToString("d") + "' AND Item_Image<>'' AND (Shop_Code='000' OR Shop_Code='" + ShopCode + "')";
            // Items already in the prefixed GiftShop_Gifts table are left out.
            Condition = Condition + " AND Item_Code NOT IN(SELECT Item_Code FROM " + DBConfig.Tb_Prefix + "GiftShop_Gifts)";
            if (!string.IsNullOrEmpty(keywords))
            {
                string keywordsLiteral = keywords.Replace("'", "''");
                // A keyword matches anywhere in Item_Name, Item_Code or Input_Code.
                Condition = Condition + " AND (Item_Name LIKE '%" + keywordsLiteral + "%' OR Item_Code LIKE '%" + keywordsLiteral + "%' OR Input_Code LIKE '%" + keywordsLiteral + "%')";
            }
            // Total caps the query at 50 rows and also appears in the hint text.
            int Total = 50;
            DataTable dt = bll.GetTopXDataList(Total, Condition, "RID ASC");

            int rdCnt = dt.Rows.Count;
            string content = "";
            // With no rows the table part stays empty, giving "0||" followed by the hint.
            if (dt.Rows.Count > 0)
            {
                content += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";
                content += "<thead>";
                content += "<td width='60'>礼品编码</td>";
                content += "<td>礼品名称</td>";                
                content += "<td width='80'>店内兑换分值</td>";
                content += "<td width='50'>单位</td>";
                content += "</thead>";
                for (int k = 0; k < dt.Rows.Count; k++)
                {
                    DataRow dr = dt.Rows[k];
                    string rid = dr["Item_Code"].ToString();
                    string item_name = dr["Item_Name"].ToString();
                    string unit = dr["Unit"].ToString();
                    decimal price = System.Convert.ToDecimal(dr["Purchase_Price"]);
                    string cost_points = dr["Cost_Points"].ToString();
                    content += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    content += "<td align='center'>";
                    content += rid;
                    // Hidden inputs hfItemCode and hfCostPoints repeat the code and points inside
                    // each row's first cell.
                    content += "<input type='hidden' name='hfItemCode' value='" + rid + "' />";
                    content += "<input type='hidden' name='hfCostPoints' value='" + cost_points + "' />";
                    content += "</td>";
                    content += "<td align='left'>";
                    content += item_name;
                    content += "</td>";                    
                    content += "<td align='center'>";
                    content += cost_points;
                    content += "</td>";
                    content += "<td align='center'>";
                    content += unit;
                    content += "</td>";
                    content += "</tr>";
                }
                content += "</table>";
            }

            // The reply is "count|table|hint"; for example, 3 matches give "3|<table>...</table>|"
            // followed by the hint.
            content = rdCnt + "|" + content + "|默认只显示前" + Total.ToString() + "条数据，请输入关键词检索更多！";
            return content;
        }
    }
}
