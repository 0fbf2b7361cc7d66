namespace PRINENOR.Modules.ObneVel.pointcard
{
    public partial class pointcard_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::System.Web.UI.WebControls.RadioButtonList rbnCardType;

        protected global::PRINENOR.Controls.TextBox txtCardName;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow tr_ValidTerm;

        protected global::PRINENOR.Controls.TextBox txtValidTermNumber;

        protected global::System.Web.UI.WebControls.DropDownList ddlValidTermUnit;

        protected global::System.Web.UI.WebControls.DropDownList ddlEnableRule;

        protected global::PRINENOR.Controls.TextBox txtItemName;

        protected global::System.Web.UI.WebControls.HiddenField txtItemName_hiddenValue;

        protected global::System.Web.UI.WebControls.HiddenField txtItemName_CustomParms;

        protected global::PRINENOR.Controls.TextBox txtSrvCount;

        protected global::System.Web.UI.WebControls.Label lblCardPrice;

        protected global::System.Web.UI.WebControls.HiddenField hfCardPrice;

        protected global::PRINENOR.Controls.TextBox txtRemark;

        protected global::System.Web.UI.WebControls.RadioButtonList rbnStatus;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnUpdate;

        protected global::System.Web.UI.WebControls.Label lblNote;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;

        protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
    }
}
