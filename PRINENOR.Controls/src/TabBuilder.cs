using System.Web.UI;

namespace PRINENOR.Controls
{
	/// <summary>
	/// Summary description for TabBuilder.
	/// </summary>
	internal class TabBuilder : ControlBuilder
	{
        /// <summary>
        /// Whitespace between tags in markup creates no literal child controls.
        /// </summary>
        public override bool AllowWhitespaceLiterals()
        {
            return false;

        }
	}
}
