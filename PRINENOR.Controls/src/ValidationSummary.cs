using System.Web.UI.WebControls;

namespace PRINENOR.Controls
{
    /// <summary>
    /// 验证汇总控件：网页以 prn:ValidationSummary 引用（asp:ValidationSummary 的同名控件）
    /// </summary>
    public class ValidationSummary : System.Web.UI.WebControls.ValidationSummary
    {
    }
}
