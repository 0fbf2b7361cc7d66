namespace PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE
{
    public partial class config
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::PRINENOR.Controls.TextBox txtAppID;

        protected global::PRINENOR.Controls.TextBox txtAppSecret;

        protected global::PRINENOR.Controls.TextBox txtMerchantID;

        protected global::PRINENOR.Controls.TextBox txtAPIKey;

        protected global::PRINENOR.Controls.TextBox txtSSLCertPath;

        protected global::PRINENOR.Controls.TextBox txtSSLCertPassword;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;
    }
}
