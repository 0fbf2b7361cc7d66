/*
 * Answers smart drop-down keyword lookups for suppliers on an admin page. The keyword flows from
 * the query string through SecurityHelper's filter into LoadData. LoadData selects the current
 * shop's enabled suppliers and renders their code and name as HTML table rows. The reply is
 * count|table|hint, or just "error" when LoadData throws.
 */
using System;
using System.Data;
using System.Web;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.FX.WebBase;


using PRINENOR.Utils;

using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.member.smartdropdownlist_datasrc
{
    public class get_suppliers : PRINENOR.FX.WebBase.BasePage_Admin
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            //关键词
            string keywords = Request.QueryString["keywords"];
            // A missing keywords value becomes an empty string, so LoadData's IsNullOrEmpty test
            // skips the keyword clause.
            keywords = keywords == null ? "" : keywords;
            //过滤SQL注入关键词
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            string strForRsp = string.Empty;
            try
            {
                strForRsp = LoadData(keywords);
            }
            catch (Exception)
            {
                // Response.End ends the request, so the normal write after the catch is not
                // reached on this path.
                Response.Write("error");
                Response.End();
            }
            Response.Write(strForRsp);
            Response.End();
        }

        private string LoadData(string keywords)
        {
            // Only suppliers whose status equals the Enabled enum value, written as an integer
            // string, and that belong to the current shop are listed.
            string whereSql = "Status='" + ((int)PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Enabled).ToString("d") + "' AND Shop_Code='" + this.ShopCode + "'";
            if (!string.IsNullOrEmpty(keywords))
            {
                string likeValue = keywords.Replace("'", "''");
                // Quotes are doubled, then the keyword is matched as a substring of either the
                // supplier name or its input code.
                whereSql += " AND (Supplier_Name LIKE '%" + likeValue + "%' OR Input_Code LIKE '%" + likeValue + "%')";
            }

            DataTable dtData = PRINENOR.BizComponents.SystemBasic.DataInterface.Supplier.GetDataList(whereSql, "Supplier_Code ASC");
            int count = dtData.Rows.Count;

            string dataList = "";
            if (dtData.Rows.Count > 0)
            {
                dataList += "<table class='listTable' width='100%' border='0' cellspacing='0' celpadding='3'>";
                dataList += "<thead>";
                dataList += "<td width='30'>代码</td>";
                dataList += "<td>供应商名称</td>";
                dataList += "</thead>";

                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    DataRow dr = dtData.Rows[i];

                    string Supplier_Code = dr["Supplier_Code"].ToString();
                    string Supplier_Name = dr["Supplier_Name"].ToString();
                    dataList += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    dataList += "<td align='center'>" + HttpUtility.HtmlEncode(Supplier_Code) + "</td>";
                    // Decoding before encoding keeps stored names from being encoded twice. Both
                    // "A&B" and an already-encoded "A&amp;B" come out as A&amp;B.
                    dataList += "<td>" + HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(Supplier_Name)) + "</td>";
                    dataList += "</tr>";
                }

                dataList += "</table>";
            }

            //格式：符合条件的结果个数|结果数据（HTML字符串）|提示
            return count + "|" + dataList + "|";
        }
    }
}
