namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_PC
{
    public partial class config
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected System.Web.UI.WebControls.Label lblFormTitle;

        protected PRINENOR.Controls.TextBox txtPartner;

        protected PRINENOR.Controls.TextBox txtSellerID;

        protected PRINENOR.Controls.TextBox txtSellerAccountNo;

        protected PRINENOR.Controls.TextBox txtMD5Key;

        protected PRINENOR.Controls.TextBox txtNotifyURL;

        protected System.Web.UI.WebControls.HiddenField hfKey;
    }
}
