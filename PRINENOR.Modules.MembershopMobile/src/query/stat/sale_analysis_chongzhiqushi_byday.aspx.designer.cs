namespace PRINENOR.Modules.MembershopMobile.query.stat
{
    public partial class sale_analysis_chongzhiqushi_byday
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Literal ltStatDateRange;

        protected global::System.Web.UI.WebControls.RadioButtonList rblChargeType;

        protected global::System.Web.UI.WebControls.Repeater rpMain;

        protected global::System.Web.UI.WebControls.Label lblHidden;

        protected global::PRINENOR.Controls.TextBox txtBeginDate;

        protected global::PRINENOR.Controls.TextBox txtEndDate;
    }
}
