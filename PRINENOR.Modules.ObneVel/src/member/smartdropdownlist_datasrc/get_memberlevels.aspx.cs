/*
 * Answers a lookup request from a smart drop-down list with the enabled member levels whose name
 * contains the keywords query parameter. Page_Load cleans the keywords, LoadData queries
 * MemberLevelDict and renders an HTML table fragment, and the page writes that text as its whole
 * response, or the word error if loading throws.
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
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Modules.ObneVel.Core.Enums;
namespace PRINENOR.Modules.ObneVel.member.smartdropdownlist_datasrc
{
    public class get_memberlevels : BasePage
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = Request.QueryString["keywords"];
            string data = string.Empty;
            // A missing keywords parameter becomes an empty string, so the filter below is skipped
            // and every enabled level is returned.
            keywords = keywords == null ? "" : keywords;
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);
            try
            {
                data = LoadData(keywords);
            }
            catch (Exception)
            {
                Response.Write("error");
                Response.End();
            }

            Response.Write(data);
            Response.End();
        }
        private string LoadData(string keywords)
        {
            MemberLevelDict dal = new MemberLevelDict();
            // Only enabled levels are listed; the enum value is written as its decimal number
            // inside quotes.
            string strWhere = "Status='" + ((int)Core.Enums.MemberLevel.Status.Enabled).ToString("d") + "'";
            if (!string.IsNullOrEmpty(keywords))
            {
                // Keywords match anywhere in the level name.
                strWhere += " AND Level_Name LIKE '%" + keywords + "%'";
            }
            // Level_Code is cast to int so codes sort as numbers, for example 2 before 10.
            DataTable rst = dal.GetDataList(strWhere, "cast(Level_Code as int) ASC");
            int totalRecords = rst.Rows.Count;
            string strHtml = "";
            if (rst.Rows.Count > 0)
            {
                strHtml += "<table class='listTable' width='100%' border='0' cellspacing='0' celpadding='3'>";
                strHtml += "<thead>";
                strHtml += "<td width='60'>级别代码</td>";
                strHtml += "<td>级别名称</td>";
                strHtml += "</thead>";
                for (int i = 0; i < rst.Rows.Count; i++)
                {
                    DataRow row = rst.Rows[i];
                    string code = row["Level_Code"].ToString();
                    string name = row["Level_Name"].ToString();
                    // Each row calls the drop-down's client-side handlers on mouse over, mouse out
                    // and mouse down.
                    strHtml += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                        strHtml += "<td>";
                            strHtml += HttpUtility.HtmlEncode(code);
                        strHtml += "</td>";
                        strHtml += "<td>";
                            // The name is decoded and then encoded again, so a stored &amp;
                            // becomes & and is encoded back to &amp;, and it displays as & rather
                            // than as the literal text &amp;.
                            strHtml += HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(name));
                        strHtml += "</td>";
                    strHtml += "</tr>";
                }
                strHtml += "</table>";
            }
            // The reply is count|html|, for example 3|<table>…</table>| for three rows, or 0||
            // when nothing matches because the table is built only when rows exist.
            strHtml = totalRecords + "|" + strHtml + "|";
            return strHtml;
        }
    }
}
