namespace PRINENOR.Modules.MembershopMobile.walletcharge {
    
    
    public partial class wallet_charge_suc {
        /// <summary>
        /// Form1 control.
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
