/*
 * Exposes the signed-in member stored in session under "MEMBER_LOGININFO". MemberID and MemberName
 * are copied from that object on load and are read-only; all three stay null when the session has
 * no entry.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


using PRINENOR.BizComponents.Member.Entities.Models;

namespace PRINENOR.Modules.Shop.Templates.standard.usercontrols.library.ControlBase
{
    /// <summary>
    /// 登录用户的信息
    /// </summary>
    public partial class Current_MemberInfo : UserControlBase
    {
        
      

        private string _MemberID;
        public string MemberID
        {
            get
            {
                return _MemberID;
            }
      
        }

        private string _MemberName;
        public string MemberName
        {
            get
            {
                return _MemberName;
            }
           
        }

        /// <summary>
        /// Has a public setter, but Page_Load overwrites it whenever the session entry exists.
        /// </summary>
        public MemberBasicInfo MemberInfo
        {
            get;
            set;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            //组件_已登录_读取Entity_START
            if (Session["MEMBER_LOGININFO"] != null)
            {
                // The session value must be a MemberBasicInfo; any other type makes this cast
                // throw.
                MemberInfo = (MemberBasicInfo)Session["MEMBER_LOGININFO"];
                _MemberID = MemberInfo.MemberID;
                _MemberName = MemberInfo.MemberName;
            }
            //组件_已登录_读取Entity_END
        }
    }
}
