/*
 * Writes, as plain comma-separated text, the terms of a member's most recent charges for one point
 * card. At most 10 rows are read newest first by RID and written out in reverse, so the output
 * runs from oldest to newest.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.pointcard
{
    public class pointcard_getchargehistory : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string memberid = context.GetStringFromQueryString("memberid");
            string pointcardid = context.GetStringFromQueryString("pointcardid");

            // Both values are filtered; a missing value becomes an empty string before apostrophes
            // are doubled for the quoted SQL text.
            memberid = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(memberid);
            pointcardid = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(pointcardid);

            Member memberBll = new Member();
            DataTable dt = memberBll.GetTopXPointCardDataList(10, "MemberID='" + (memberid ?? string.Empty).Replace("'", "''") + "' AND PointCard_ID='" + (pointcardid ?? string.Empty).Replace("'", "''") + "'", "RID DESC");
            List<string> list = new List<string>();
            string term = null;
            // Rows arrive in RID DESC order, so walking from the last row gives ascending order:
            // RIDs 9, 7, 4 yield the terms of 4, 7 and 9 in that order.
            for (int i = dt.Rows.Count - 1; i >= 0; i--)
            {
                term = dt.Rows[i]["PointCard_Term"].ToString();
                list.Add(term);
            }
            // The reply is just the joined terms with no brackets or quotes; no matching rows
            // gives an empty body.
            string json = string.Join(",", list.ToArray());
            this.Response.Write(json);
            this.Response.End();
        }
    }
}
