namespace PRINENOR.Controls
{
    /// <summary>
    /// 表单验证摘要（页面以 prn:ValidationSummary 使用），即 ASP.NET 的 ValidationSummary。
    /// </summary>
    public class ValidationSummary : System.Web.UI.WebControls.ValidationSummary
    {
    }
}
