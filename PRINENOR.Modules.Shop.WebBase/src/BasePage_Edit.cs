namespace PRINENOR.Modules.Shop.WebBase
{
    /// <summary>
    /// 商城后台编辑页基类（Ajax 应答 ResponseOk/ResponseError 由框架的 BasePage 提供）
    /// </summary>
    public class BasePage_Edit : BasePage
    {
    }
}
