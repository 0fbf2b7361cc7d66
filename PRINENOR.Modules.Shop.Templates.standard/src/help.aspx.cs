using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Portal.Core.Business.CM;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    public partial class help : PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.BasePage
    {
    }
}
