/*
 * Declares an empty class with no members, base type or behavior.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.SessionState;

namespace PRINENOR.FX.Web.entry
{
	public class Logout
	{

	}
}
