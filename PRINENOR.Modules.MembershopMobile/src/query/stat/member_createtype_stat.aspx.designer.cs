namespace PRINENOR.Modules.MembershopMobile.query.stat
{
    public partial class member_createtype_stat
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Literal ltStatDateRange;
        protected global::System.Web.UI.WebControls.Repeater rpMain;
        protected global::System.Web.UI.WebControls.Label lblHidden;
        protected global::PRINENOR.Controls.TextBox txtBeginDate;
        protected global::PRINENOR.Controls.TextBox txtEndDate;
        protected global::System.Web.UI.WebControls.HiddenField hfOrderBy;
    }
}
