namespace PRINENOR.Modules.Portal.WebBase
{
    /// <summary>
    /// 门户后台的一般页面（导航、导入日志等只读页面）
    /// </summary>
    public class BasePage_Admin : BasePage
    {
    }
}
