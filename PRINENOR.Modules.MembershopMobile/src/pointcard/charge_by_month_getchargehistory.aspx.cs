/*
 * Writes a comma-separated list of the PointCard_Term values from a member's ten newest records
 * for one point card, oldest first, and then ends the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Enums.PointCard;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.MembershopMobile.pointcard
{
    public partial class charge_by_month_getchargehistory : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string memberId = context.GetStringFromQueryString("memberid");
            int pointCardId = context.GetIntFromQueryString("pointcardid");

            // The member ID is filtered because it is placed inside quotes in the condition text,
            // while the card ID is already an int.
            memberId = SecurityHelper.FiltrateSqlInjectionCharacters(memberId);

            MemberPointCard memberPointCard = new MemberPointCard();
            DataTable dt = memberPointCard.GetTopXDataList(10, "MemberID='" + memberId + "' " + "AND PointCard_ID=" + pointCardId.ToString(), "RID DESC");
            List<string> result = new List<string>();
            // Rows come back newest first, so walking backward gives oldest first: rows with RIDs
            // 9, 7 and 5 yield their terms in the order 5, 7, 9.
            for (int i = dt.Rows.Count - 1; i >= 0; i--)
            {
                string term = dt.Rows[i]["PointCard_Term"].ToString();

                result.Add(term);
            }
            string strResult = String.Join(",", result.ToArray());

            Response.Write(strResult);
            Response.End();
        }
    }
}
