namespace PRINENOR.Modules.MembershopMobile.query.shop
{
    public partial class ordercharges_stat_bymonth
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Literal ltStatDateRange;
        protected global::System.Web.UI.WebControls.Repeater rpMain;
        protected global::System.Web.UI.WebControls.Label lblHidden;
        protected global::PRINENOR.Controls.TextBox txtBeginDate;
        protected global::PRINENOR.Controls.TextBox txtEndDate;
    }
}
