namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_WAP
{
    public partial class config
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::PRINENOR.Controls.TextBox txtPartner;

        protected global::PRINENOR.Controls.TextBox txtSellerID;

        protected global::PRINENOR.Controls.TextBox txtSellerAccountNo;

        protected global::PRINENOR.Controls.TextBox txtMD5Key;

        protected global::PRINENOR.Controls.TextBox txtNotifyURL;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;
    }
}
