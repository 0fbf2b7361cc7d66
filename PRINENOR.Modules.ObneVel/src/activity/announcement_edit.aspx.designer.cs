namespace PRINENOR.Modules.ObneVel.activity
{
    public partial class announcement_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label lblFormTitle;
        protected global::PRINENOR.Controls.TextBox txtTitle;
        protected global::System.Web.UI.WebControls.CheckBox ckbHighlight;
        protected global::System.Web.UI.WebControls.CheckBox ckbSetTop;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trRelease;
        protected global::System.Web.UI.WebControls.RadioButtonList rblStatus;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
        protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
    }
}
