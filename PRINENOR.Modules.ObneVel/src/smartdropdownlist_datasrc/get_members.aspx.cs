/*
 * Serves data for a smart drop-down list by finding members whose name, card number or mobile
 * number contains the keywords query value, then replying in plain text as count|html|. Page_Load
 * filters the keywords, calls LoadData and writes either its result or the word error, ending the
 * response in both cases.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using Dalrora.UPMS.API;
using PRINENOR.FX.Core;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.smartdropdownlist_datasrc
{
	public class get_members : BasePage
	{
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = (Request.QueryString["keywords"] ?? "").Trim();
			string html = string.Empty;

            // The keywords are filtered here, before LoadData builds them into the condition text.
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            try
            {
                html = LoadData(keywords);
            }
            catch (Exception)
            {
                // Response.End stops the request here, so the write below runs only when LoadData
                // succeeded.
                Response.Write("error");
                Response.End();
            }

            Response.Write(html);
            Response.End();
        }

        private string LoadData(string keywords)
        {
			Member business = new Member();
			string condition = string.Empty;
			// Empty keywords leave the condition empty, so the lookup gets no filter from this
			// method.
			if (!string.IsNullOrEmpty(keywords))
			{
				condition = "(Member_Name LIKE '%" + keywords + "%' OR CardNo LIKE '%" + keywords + "%' OR MobileNo LIKE '%" + keywords + "%')";
			}
			// At most 200 rows come back, ordered by MemberID ascending.
			DataTable dt = business.GetMemberDataList(200, condition, "MemberID ASC");
			int rdCnt = dt.Rows.Count;
			string html = "";
			if (dt.Rows.Count > 0)
			{
				html += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";
                html += "<thead>";
                html += "<td>姓名</td>";
                html += "<td>会员卡号</td>";
                html += "<td>手机号</td>";
                html += "</thead>";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
					string memId = dr["MemberID"].ToString();
					string name = dr["Member_Name"].ToString();
					string cardNo = dr["CardNo"].ToString();
					string mobile = dr["MobileNo"].ToString();
					// Each row carries the client-side handlers that let the drop-down highlight
					// and pick it.
					html += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    html += "<td>";
                    html += name;
                    html += "</td>";
                    html += "<td>";
                    html += cardNo;
                    html += "</td>";
                    html += "<td>";
                    html += mobile;
                    html += "</td>";
					html += "</tr>";
                }
				html += "</table>";
			}
			// The count always comes first, even when zero: two rows give "2|<table>…</table>|",
			// and no rows give "0||".
			html = rdCnt + "|" + html + "|";
			return html;
        }
    }
}
