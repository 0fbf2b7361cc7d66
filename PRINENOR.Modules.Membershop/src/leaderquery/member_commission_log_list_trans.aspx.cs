/*
 * Turns a memberid, membername and an optional year-month value into a redirect to
 * member_commission_log_list.aspx, passing that month's first and last day as begindate and
 * enddate; without monthstr both dates are sent empty.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.WebBase;

//——————————————————————————————————————————————————————————————————————
// 功能说明：业绩流水查询
//——————————————————————————————————————————————————————————————————————
namespace PRINENOR.Modules.Membershop.leaderquery
{
    public class member_commission_log_list_trans : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            string memberid = Request.QueryString["memberid"];
            string membername = Request.QueryString["membername"];
            string monthstr = Request.QueryString["monthstr"];
            string begindateval = null, enddateval = null;
            if (!string.IsNullOrEmpty(monthstr))
            {
                // monthstr is read as four year digits then two month digits; the end date is the
                // first of the next month minus one day, the month's last day, so February yields
                // the 28th or the 29th.
                string yearStr = monthstr.Substring(0, 4);
                string monStr = monthstr.Substring(4, 2);
                DateTime begindate = new DateTime(int.Parse(yearStr), int.Parse(monStr), 1);
                DateTime nextMonFirstDay = begindate.AddMonths(1);
                DateTime enddate = nextMonFirstDay.AddDays(-1);
                begindateval = begindate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                enddateval = enddate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            }
            
            Response.Redirect("member_commission_log_list.aspx?memberid=" + memberid + "&memberName=" + Server.UrlEncode(membername) + "&begindate=" + begindateval + "&enddate=" + enddateval, true);
        }





    }
}
