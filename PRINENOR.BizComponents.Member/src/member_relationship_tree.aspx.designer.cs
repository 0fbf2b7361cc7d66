namespace PRINENOR.BizComponents.Member
{
    public partial class member_relationship_tree
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Literal ltTree;
    }
}
