namespace PRINENOR.Modules.MembershopMobile.pointcard
{
    public partial class charge_cx
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.DropDownList ddlCXReason;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::System.Web.UI.WebControls.HiddenField hfMemberID;

        protected global::System.Web.UI.WebControls.HiddenField hfPayTypeCode;

        protected global::System.Web.UI.WebControls.HiddenField hfPayTypeName;

        protected global::System.Web.UI.WebControls.HiddenField hfVerifyPassword;

        protected global::System.Web.UI.WebControls.HiddenField hfOperatorCode;

        protected global::System.Web.UI.WebControls.HiddenField hfOperatorName;

        protected global::System.Web.UI.WebControls.HiddenField hfActType;
    }
}
