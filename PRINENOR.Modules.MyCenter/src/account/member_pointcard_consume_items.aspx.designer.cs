namespace PRINENOR.Modules.MyCenter.account {
    public partial class member_pointcard_consume_items {
        
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl searchBar;
        
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        
        protected global::System.Web.UI.WebControls.DropDownList ddlDateRule;
        
        protected global::PRINENOR.Controls.TextBox txtBeginDate;
        
        protected global::PRINENOR.Controls.TextBox txtEndDate;
        
        protected global::System.Web.UI.WebControls.Button btnSearch;
        
        protected global::System.Web.UI.WebControls.Repeater rpMain;
        
        protected global::System.Web.UI.WebControls.HiddenField hfCurrPage;
    }
}
