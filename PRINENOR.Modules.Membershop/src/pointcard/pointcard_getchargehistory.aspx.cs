/*
 * Writes out, as plain comma-separated text, the terms of at most ten charge records for one
 * member's point card. The memberid and pointcardid query values are filtered, quote-escaped and
 * placed into a condition string. GetTopXDataList returns rows ordered by RID descending, and the
 * loop reverses them before joining.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.PointCard;
using PRINENOR.Modules.Membershop.Core.Models.PointCard;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Business.Basic;

namespace PRINENOR.Modules.Membershop.pointcard
{
    public class pointcard_getchargehistory : PRINENOR.Modules.Membershop.WebBase.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string memberId = context.GetStringFromQueryString("memberid");
            string pointCardId = context.GetStringFromQueryString("pointcardid");

            // Both values go through the filter before being embedded in the condition string
            // below.
            memberId = SecurityHelper.FiltrateSqlInjectionCharacters(memberId);
            pointCardId = SecurityHelper.FiltrateSqlInjectionCharacters(pointCardId);

            MemberPointCard memberPointCard = new MemberPointCard();
            // Top 10 by "RID DESC" keeps the ten rows with the highest RIDs, matching both the
            // member and the card.
            DataTable dt = memberPointCard.GetTopXDataList(10, "MemberID='" + EscapeLiteral(memberId) + "' AND PointCard_ID='" + EscapeLiteral(pointCardId) + "'", "RID DESC");

            List<string> listTerm = new List<string>();
            // Walking backwards turns the descending order into ascending. Rows with RID 30, 20,
            // 10 give their terms in the order of RID 10, 20, 30. No rows gives an empty string.
            for (int i = dt.Rows.Count - 1; i >= 0; i--)
            {
                string term = dt.Rows[i]["PointCard_Term"].ToString();
                listTerm.Add(term);
            }

            string result = string.Join(",", listTerm.ToArray());

            Response.Write(result);
            // Ends the response so that nothing is written after the term list.
            Response.End();
        }

        /// <summary>
        /// Doubles each single quote, so a'b becomes a''b and stays inside the quoted literal. A
        /// null value is returned unchanged.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }
    }
}
