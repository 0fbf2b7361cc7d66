using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.Member.Core.DataAccess;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.Utils;

namespace PRINENOR.BizComponents.Member.ClassLibrary
{
    /// <summary>
    /// 基页面类：编辑页面专用
    /// <br />使用说明：将要编辑的元素统一放入<span name="input" value="{WebControlID}">{EditControl}</span>
    /// </summary>
    public class BasePage_Edit : BasePage
    {
    }
}
