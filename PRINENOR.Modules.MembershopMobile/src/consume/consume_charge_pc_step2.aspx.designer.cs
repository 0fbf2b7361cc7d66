namespace PRINENOR.Modules.MembershopMobile.consume
{
    public partial class consume_charge_pc_step2
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.DropDownList ddlPointCards;

        protected global::PRINENOR.Controls.TextBox txtConsumeQuantity;

        protected global::System.Web.UI.WebControls.DropDownList ddlWaiters;

        protected global::PRINENOR.Controls.TextBox txtRemark;

        protected global::System.Web.UI.WebControls.HiddenField hfMemberID;

        protected global::System.Web.UI.WebControls.HiddenField hfVerifyPassword;

        protected global::PRINENOR.Controls.TextBox txtPassword;

        protected global::System.Web.UI.WebControls.CheckBox ckbNotify;
    }
}
