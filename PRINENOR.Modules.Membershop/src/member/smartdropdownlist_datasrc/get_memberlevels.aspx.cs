/*
 * Serves rows for a smart drop-down list of member levels. Page_Load reads the optional "keywords"
 * value, defaults it to "" and filters it through SecurityHelper.FiltrateSqlInjectionCharacters.
 * LoadData then lists enabled levels, optionally narrowed by level name. Its reply is "count|table
 * html|", or only "error" when LoadData throws. Unlike its sibling pages, it HTML-encodes the cell
 * text.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.BizComponents.Member.API;
namespace PRINENOR.Modules.Membershop.member.smartdropdownlist_datasrc
{
    public partial class get_memberlevels : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = Request.QueryString["keywords"];
            string result = string.Empty;

            // A null query value is replaced with "" so the filter and the empty test below work
            // on a string.
            keywords = (keywords == null ? "" : keywords);
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            try
            {
                result = LoadData(keywords);
            }
            catch (System.Exception)
            {
                // Response.End ends the request; the client then gets only "error" and result is
                // never written.
                Response.Write("error");
                Response.End();
            }

            Response.Write(result);
            Response.End();
        }

        private string LoadData(string keywords)
        {
            MemberLevelDict sysBiz = new MemberLevelDict();
            // Only levels whose status equals the integer value of MemberLevel.Status.Enabled are
            // listed. No shop condition is applied.
            string sqlWhere = "Status='" + ((int)PRINENOR.BizComponents.Member.Entities.Enums.MemberLevel.Status.Enabled).ToString("d") + "'";
            if (!string.IsNullOrEmpty(keywords))
            {
                sqlWhere += " AND Level_Name LIKE '%" + keywords + "%'";
            }
            // Level_Code is cast to int for sorting, so codes "2" and "10" come out as 2 then 10
            // rather than in text order. A code that cannot be cast makes the query fail, and the
            // page then answers "error".
            DataTable dt = sysBiz.GetDataList(sqlWhere, "cast(Level_Code as int) ASC");
            int totalRCD = dt.Rows.Count;
            string data = "";
            if (dt.Rows.Count > 0)
            {
                data += "<table class='listTable' width='100%' border='0' cellspacing='0' celpadding='3'>";
                data += "<thead>";
                data += "<td width='60'>级别代码</td>";
                data += "<td>级别名称</td>";
                data += "</thead>";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    string dtlCode = dr["Level_Code"].ToString();
                    string dtlName = dr["Level_Name"].ToString();

                    data += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    data += "<td>";
                    data += HttpUtility.HtmlEncode(dtlCode);
                    data += "</td>";
                    data += "<td>";
                    // The name is decoded before encoding so that stored text is encoded exactly
                    // once. "A&amp;B" decodes to "A&B" and encodes back to "A&amp;B", and a raw
                    // "A&B" also becomes "A&amp;B".
                    data += HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(dtlName));
                    data += "</td>";
                    data += "</tr>";
                }
                data += "</table>";
            }
            // The result is always count|html|, with an empty html part when nothing matched.
            data = totalRCD + "|" + data + "|";

            return data;
        }
    }
}
