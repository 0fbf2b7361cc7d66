namespace PRINENOR.Modules.MyCenter.personal {
    public partial class personalinfo {
        
        protected global::System.Web.UI.WebControls.Label lblFormTitle;
        
        protected global::System.Web.UI.WebControls.Label lblStatus;
        
        protected global::System.Web.UI.WebControls.Label lblName;
        
        protected global::System.Web.UI.WebControls.Label lblSex;
        
        protected global::System.Web.UI.WebControls.Label lblBirthDate;
        
        protected global::System.Web.UI.WebControls.Label lblIDCardNo;
        
        protected global::System.Web.UI.WebControls.Label lblMobileNo;
        
        protected global::System.Web.UI.WebControls.Label lblWeixinNo;
        
        protected global::System.Web.UI.WebControls.Label lblEmail;
        
        protected global::System.Web.UI.WebControls.Label lblContactAddress;
        
        protected global::System.Web.UI.WebControls.Label lblCardNo;
        
        protected global::System.Web.UI.WebControls.Label lblLevelName;
        
        protected global::System.Web.UI.WebControls.Label lblAccountBalance;
        
        protected global::System.Web.UI.WebControls.Label lblPoints;
        
        protected global::System.Web.UI.WebControls.Label lblTotalChargeAmount;
        
        protected global::System.Web.UI.WebControls.Label lblTotalWithdrawAmount;
        
        protected global::System.Web.UI.WebControls.Label lblTotalConsumeAmount;
        
        protected global::System.Web.UI.WebControls.Label lblTotalPointCardChargeAmount;
        
        protected global::System.Web.UI.WebControls.Label lblTotalPointCardConsumeAmount;
        
        protected global::System.Web.UI.WebControls.Label lblTotalBeDonatedAmount;
        
        protected global::System.Web.UI.WebControls.Label lblTotalDonatedConsumeAmount;
        
        protected global::System.Web.UI.WebControls.Label lblCreateDate;
        
        protected global::System.Web.UI.WebControls.Label lblOperatorName;
        
        protected global::System.Web.UI.WebControls.Label lblIntroducerName;
        
        protected global::System.Web.UI.WebControls.Label lblSalesmanName;
        
        protected global::System.Web.UI.WebControls.Label lblRemark;
    }
}
