/*
 * Holds no logic of its own: the page declares only its form control field and an empty Page_Load
 * handler on top of BasePage.
 */
namespace PRINENOR.Modules.ObneVel.member.memberinfo
{
	#region 引用命名空间


    using System;


















    using PRINENOR.FX.Core.Config;


    using PRINENOR.FX.Core.DataAccess;


    using PRINENOR.Modules.ObneVel.Core.DataAccess;


    using PRINENOR.Modules.ObneVel.Core.Model;


    using PRINENOR.Modules.ObneVel.Core.Business;



    using PRINENOR.Utils;


    using PRINENOR.FX.Core;




    using PRINENOR.Controls;





    using PRINENOR.Modules.ObneVel.WebBase;



    using static PRINENOR.FX.Core.SystemInfo;

	#endregion 引用命名空间

    public class member_pointcard_nav : BasePage
    {
        #region 自动生成的代码

        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        #endregion 自动生成的代码

        #region 自定义方法

        /// <summary>
        /// Left empty, so nothing runs here on a GET or on a postback.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        #endregion 自定义方法
    }
}
