/*
 * Creates a new stocktaking sheet through an AJAX call. Page_Load acts only when act is given. For
 * act=add, in any letter case, it builds a StocktakingBillInfo from the current employee and shop
 * with fixed starting values and passes it to CreateStocktakingBill. On success it writes "ok|"
 * followed by the new key and ends the response. On failure the message goes out through
 * ResponseError. A request without act runs no code, so only the markup renders.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;

namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_stocktaking_step1 : BasePage_Edit
    {
        #region 页面加载

        protected void Page_Load(object sender, EventArgs e)
        {
            //===处理参数'act'=============================================================
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Lowercased first, so "Add" and "ADD" both match the add case.
                act = act.ToLower();
                #region 分支参数value

                bool actRet = false;
                // Stays 0 unless Add succeeds, and it is written out only on the success path.
                int keyID = 0;
                string actResultDesc = null;
                switch (act)
                {
                    case "add":
                        actRet = Add(out keyID, out actResultDesc);
                        break;
                }
                #endregion
                if (actRet)
                {
                    // On success "add" replies "ok|" followed by the new key, so the client can go
                    // on with that sheet's id.
                    if (act == "add")
                    {
                        //添加时，返回添加成功提示和主键ID
                        Response.Write("ok|" + keyID.ToString());
                        Response.End();
                        return;
                    }
                    //其他情况返回OK
                    ResponseOk();
                }
                else
                {
                    // act is known to be non-empty here, so an unknown act gives ResponseError
                    // with a null message.
                    if (string.IsNullOrEmpty(act))
                    {
                        actResultDesc = "未知的参数值：act=" + act;
                    }
                    // The failure message comes from Add: a validation message, the business
                    // layer's resultDesc, or the exception text.
                    ResponseError(actResultDesc);                }
            }
            //===========================================================================
        }


        #endregion

        #region 添加


        /// <summary>
        /// 添加
        /// </summary>
        private bool Add(out int keyID, out string errorInfo)
        {
            // Both out values are set up front. keyID stays 0 on every failure path.
            keyID = 0;
            errorInfo = string.Empty;

            // A new business object is created for each call. Add shares no state with Page_Load
            // except its out values.
            PRINENOR.Modules.Membershop.Core.Business.Gift.Stocktaking instance = new PRINENOR.Modules.Membershop.Core.Business.Gift.Stocktaking();
            //===================================================================================================================================
            StocktakingBillInfo instanceInfo = new StocktakingBillInfo();
            //--------------------------------------------------
            //数据赋值及校验-开始
            //--------------------------------------------------
            try
            {
                // A new sheet starts in Create status, with no difference found, not yet created
                // or adjusted, and an empty adjust type. NULL_DATE marks that it is not finished.
                instanceInfo.Create_Date = DateTime.Now;
                instanceInfo.Operator_Code = base.EmployeeID;
                instanceInfo.Operator_Name = base.EmployeeName;
                instanceInfo.Finish_Date = DateHelper.NULL_DATE;
                // Enum values are stored as the string of their numeric value through
                // ToString("d"). Step 2 and step 3 compare Status in the same form.
                instanceInfo.Stocktaking_Result = StocktakingResult.Zhangshixiangfu.ToString("d");
                instanceInfo.Status = StocktakingBillStatus.NotBegin.ToString("d");
                instanceInfo.Is_Created = PRINENOR.BizComponents.CommonEntities.Enums.YesNo.No.ToString("d");
                // Is_Created and Is_Adjusted both start as YesNo.No in its "d" string form.
                instanceInfo.Is_Adjusted = PRINENOR.BizComponents.CommonEntities.Enums.YesNo.No.ToString("d");
                instanceInfo.Adjust_Type = "";
                instanceInfo.Shop_Code = base.ShopCode;
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            //--------------------------------------------------
            //数据赋值及校验-结束
            //--------------------------------------------------

            //--------------------------------------------------
            //执行处理-开始
            //--------------------------------------------------
            try
            {
                // Receives the business layer's reason when creation is refused. It then becomes
                // errorInfo.
                string resultDesc = null;
                // keyID is set by CreateStocktakingBill and becomes the id returned to the client.
                bool succeeded = instance.CreateStocktakingBill(instanceInfo,base.SystemConfig, out keyID, out resultDesc);
                if (succeeded)
                {
                    //成功
                    return true;
                }
                else
                {
                    //提示错误
                    errorInfo = resultDesc;

                    return false;
                }
            }
            catch (Exception ex)
            {
                // An exception during creation is reported with its message, so the client gets
                // ResponseError.
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
            //--------------------------------------------------
            //执行处理-结束
            //--------------------------------------------------
        }

        #endregion

    }
}
