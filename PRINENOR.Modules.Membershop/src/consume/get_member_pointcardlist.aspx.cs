/*
 * Lists a member's point cards that can still be used and binds them to the page's repeater.
 * Page_Load reads the member id from the query string and hands it to LoadData. LoadData keeps
 * cards in Normal status that still have a remaining count, where fixed-consume cards must also be
 * valid today. FormatExpireDate gives free-consume cards a fixed label in place of their date.
 */
using System;
using System.Data;

using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.PointCard;

namespace PRINENOR.Modules.Membershop.consume
{
    public partial class get_member_pointcardlist : System.Web.UI.Page
    {
        #region UI BIND
        protected void Page_Load(object sender, EventArgs e)
        {
            string query_AttrString = Request.QueryString["memberid"].Trim();

            try
            {
                LoadData(query_AttrString);

            }
            catch (Exception ex)
            {
                // Any failure while loading replaces the page output with the exception message
                // and ends the response.
                Response.Write(ex.Message);
                Response.End();
            }
        }

        private void LoadData(string memberID)
        {
            MemberPointCard ActObj = new MemberPointCard();

            DataTable dt = null;

            // Culture-independent, fixed-width date text, so it compares in order with the stored
            // begin and end dates.
            string curDate = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

            // Enum values go in as integer text. Single quotes in the member id are doubled so the
            // id stays inside its quoted literal.
            string sqlWhere = "MemberID='" + memberID.Replace("'", "''") + "' AND Status='" + Convert.ToInt32(MemberPointCardStatus.Normal).ToString("d") + "' " +
                "AND ((PointCard_Type='" + Convert.ToInt32(PointCardType.FreeConsume).ToString("d") + "' AND PointCard_RemainingCount>0) " +
                "OR (PointCard_Type='" + Convert.ToInt32(PointCardType.FixedConsume).ToString("d") + "' AND PointCard_Begin_Date<='" + curDate + "' AND PointCard_End_Date>='" + curDate + "' AND PointCard_RemainingCount>0))";

            

            dt = ActObj.GetDataList(sqlWhere, "RID ASC");
            if (dt != null)
            {
                rpMain.DataSource = dt;
                rpMain.DataBind();
            }

            if (dt.Rows.Count > 0)//查询到有纪录
            {
                this.tbNoRecord.Visible = false;
            }
            else//没有查询到相应的纪录
            {
                this.tbNoRecord.Visible = true;
            }
        }

        protected string FormatExpireDate(string expireDate, string pointCardType)
        {
            // Compares against the same integer text form of FreeConsume that the query filter
            // uses.
            if (pointCardType == Convert.ToInt32(PointCardType.FreeConsume).ToString("d"))
            {
                return "永不过期";
            }
            else
            {
                return expireDate;
            }
        }

        #endregion
    }
}
