/*
 * Holds no logic of its own: the page class derives from BasePage, and its only member is an empty
 * Page_Load handler, which runs nothing on a GET or on a postback.
 */
namespace PRINENOR.Modules.ObneVel.pointcard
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

    public class pointcard_generateterms : BasePage
    {
        #region 自定义方法

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        #endregion 自定义方法
    }
}
