/*
 * Answers a smart dropdown's lookup request for gifts as plain text. Page_Load hands the keyword
 * to LoadData, which fetches at most 50 product gifts of normal status from shop "000" or the
 * current shop. It renders them as an HTML table of code, name and unit and returns
 * "count|table|hint". Any exception makes the reply "error".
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
using PRINENOR.Modules.Membershop.Core.Business.Basic;

namespace PRINENOR.Modules.Membershop.smartdropdownlist_datasrc
{
    public partial class get_gifts : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = Request.QueryString["keywords"];
            string result = string.Empty;

            // A missing keyword becomes "", so no keyword clause is added below.
            keywords = (keywords == null ? "" : keywords);
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            try
            {
                result = LoadData(keywords);
            }
            catch (System.Exception)
            {
                Response.Write("error");
                // Ending the response here keeps the later Write from running after a failure.
                Response.End();
            }

            Response.Write(result);
            Response.End();
        }

        private string LoadData(string keywords)
        {
            Gift sysBiz = new Gift();
            // Only gifts with normal status and of product type are listed, from the shared shop
            // "000" or the current shop.
            string sqlWhere = "Status='" + ((int)(PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Normal)).ToString("d") + "' AND Item_Type='" + ((int)(PRINENOR.BizComponents.SystemBasic.Entities.Enums.Gift.GiftType.Product)).ToString("d") +
                                "' AND (Shop_Code='000' OR Shop_Code='" + ShopCode + "')";
            if (!string.IsNullOrEmpty(keywords))
            {
                // The keyword is matched as a substring of name, code or input code.
                sqlWhere += " AND (Item_Name LIKE '%" + keywords + "%' OR Item_Code LIKE '%" + keywords + "%' OR Input_Code LIKE '%" + keywords + "%')";
            }
            int topN = 50;//只读取前50条
            DataTable dt = sysBiz.GetTopXDataList(topN, sqlWhere, "RID ASC");
            // Counts only returned rows, so the value never exceeds topN.
            int totalRCD = dt.Rows.Count;
            string data = "";
            if (dt.Rows.Count > 0)
            {
                data += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";
                data += "<thead>";
                data += "<td width='120'>礼品编码</td>";
                data += "<td>礼品名称</td>";
                data += "<td width='50' align='center'>单位</td>";
                data += "</thead>";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    string dtlCode = dr["Item_Code"].ToString();
                    string dtlName = dr["Item_Name"].ToString();
                    string dtlUnit = dr["Unit"].ToString();
                    string dtlPrice = (Convert.ToDecimal(dr["Purchase_Price"])).ToString("F2");

                    data += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    data += "<td align='center'>";
                    data += dtlCode;
                    data += "</td>";
                    data += "<td align='left'>";
                    data += dtlName;
                    data += "</td>";
                    data += "<td align='center'>";
                    data += dtlUnit;
                    data += "</td>";
                    data += "</tr>";
                }
                data += "</table>";
            }
            // Same reply format as the other lookups: count, table HTML, then the hint; no rows
            // give "0||…".
            data = totalRCD + "|" + data + "|默认只显示前" + topN + "条数据，请输入关键词检索更多！";

            return data;
        }
    }
}
