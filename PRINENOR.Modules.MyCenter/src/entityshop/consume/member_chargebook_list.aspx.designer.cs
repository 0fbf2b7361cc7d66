namespace PRINENOR.Modules.MyCenter.entityshop.consume {
    public partial class member_chargebook_list {
        
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        
        protected global::System.Web.UI.WebControls.DropDownList ddlDateRule;
        
        protected global::PRINENOR.Controls.TextBox txtBeginDate;
        
        protected global::PRINENOR.Controls.TextBox txtEndDate;
        
        protected global::System.Web.UI.WebControls.Button btnSearch;
        
        protected global::System.Web.UI.WebControls.Repeater rpMain;
        
        protected global::System.Web.UI.WebControls.HiddenField hfCurrPage;
    }
}
