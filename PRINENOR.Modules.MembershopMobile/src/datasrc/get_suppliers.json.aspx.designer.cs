namespace PRINENOR.Modules.MembershopMobile.datasrc {
    
    
    public partial class get_suppliers_json {
        /// <summary>
        /// rpMain control.
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
