namespace PRINENOR.Modules.ObneVel.member
{


    public partial class member_change_introducer
    {

        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblOldIntroducerName;

        protected global::System.Web.UI.WebControls.Label lblOldIntroducerID;

        protected global::System.Web.UI.WebControls.HiddenField hfOldIntroducerID;

        protected global::System.Web.UI.WebControls.TextBox txtIntroducerName;

        protected global::System.Web.UI.WebControls.TextBox txtIntroducerID;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;
    }
}
