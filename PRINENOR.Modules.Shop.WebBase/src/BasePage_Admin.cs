namespace PRINENOR.Modules.Shop.WebBase
{
    /// <summary>
    /// 商城后台的一般页面（导入日志等只读页面）
    /// </summary>
    public class BasePage_Admin : BasePage
    {
    }
}
