/*
 * Page_Load treats any act query value as an endpoint call. It sends add to Add and replies
 * through ResponseOk or ResponseError, and any other act gets an unknown-parameter message.
 * Without act, it only stores the RID query value in the RID field.
 */
using System;
using PRINENOR.Utils;
using System.Data.Common;
using System.Data.SqlClient;
using System.Dynamic;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy;
using PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy;
using static PRINENOR.Modules.ObneVel.Core.Enums.SaleStrategyConverter;
using static PRINENOR.Modules.ObneVel.Core.Enums.SaleStrategy;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.WebBase;
using System.Web.UI;
using PRINENOR.Controls;

namespace PRINENOR.Modules.ObneVel.sale
{
    public partial class salestrategy_view : BasePage_Edit
    {
        int RID;

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];

            // A non-empty act makes the request an endpoint call that replies and returns
            // immediately.
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool success = false;
                string errorInfo = null;
                switch (act)
                {
                    case "add":
                        success = Add(out errorInfo);
                        break;
                }

                if (success)
                {
                    ResponseOk();
                }
                else
                {
                    // Only act values other than add replace errorInfo, which the switch left null
                    // for them.
                    if (act != "add")
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }
                return;
            }

            // GetIntFromQueryString reads RID as an integer for this request.
            this.RID = context.GetIntFromQueryString("RID");
        }

        /// <summary>
        /// 执行添加操作
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            try
            {
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
