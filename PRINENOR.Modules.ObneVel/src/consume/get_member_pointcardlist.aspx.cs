/*
 * Shows the point cards a member can still use, for the member ID given in the memberid query
 * string. Page_Load hands that ID to LoadData, which builds a filter for usable cards and fetches
 * them through Member.GetPointCardDataList ordered by RID. LoadData then binds them to the
 * repeater and toggles the no-record table. Any exception is written to the response.
 * FormatExpireDate is a helper for the markup that replaces the expiry text of free-consume cards.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.ObneVel.Core.Business;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.Enums;
using System.Globalization;

namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class get_member_pointcardlist : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string memberID = Request.QueryString["memberid"].Trim();

            try
            {
                this.LoadData(memberID);
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
                Response.End();
            }
        }

        private void LoadData(string memberID)
        {
            Member memberObj = new Member();

            DataTable dt = null;

            //读取会员可用的计次卡或时段卡...
            string currDate = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            // A card qualifies only with Normal status and a remaining count above zero.
            // Fixed-consume cards must also have today's date between their begin and end dates,
            // while free-consume cards have no date check. Dates are compared as yyyy-MM-dd text
            // built with the invariant culture.
            string sqlWhere = "(Status='" + ((int)MemberPointCardStatus.Normal).ToString("d") + "' AND ("
                    + "(PointCard_Type='" + ((int)PointCardType.FreeConsume).ToString("d") + "' AND PointCard_RemainingCount>0)" + " OR "
                    + "(PointCard_Type='" + ((int)PointCardType.FixedConsume).ToString("d") + "' AND PointCard_Begin_Date<='" + currDate + "' AND PointCard_End_Date>='" + currDate + "' AND PointCard_RemainingCount>0)))";
            dt = memberObj.GetPointCardDataList(memberID, sqlWhere, "RID ASC");

            if (dt != null)
            {
                myRepeater.DataSource = dt;
                myRepeater.DataBind();
            }

            // The no-record table is shown only when the query returned zero rows.
            if (dt.Rows.Count > 0)
            {
                this.tbNoRecord.Visible = false;
            }
            else
            {
                this.tbNoRecord.Visible = true;
            }
        }

        protected string FormatExpireDate(string expireDate, string pointCardType)
        {
            // The type is compared as the decimal string of the PointCardType value. A
            // free-consume card gets the never-expires text, and any other type gets its expiry
            // date unchanged.
            if (pointCardType == ((int)PointCardType.FreeConsume).ToString("d"))
            {
                return "永不过期";
            }

            return expireDate;
        }
    }
}
