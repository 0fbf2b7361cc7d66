/*
 * Creates a new stocktaking bill when called with act=add and answers with ok| followed by the new
 * bill's key. Without act, nothing is processed and the page simply renders. Add fills a
 * StocktakingBillInfo with the current employee, the shop and the starting status values. It then
 * passes that to Stocktaking.CreateStocktakingBill together with SystemConfig, which reports the
 * key back through keyID.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.Modules.Membershop.Core.Models.Goods;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;

namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_stocktaking_step1 : BasePage_Edit
    {
        #region 页面事件处理
        protected void Page_Load(object sender, EventArgs e)
        {
            #region 数据处理
            string act = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {
                // act is lower-cased, so ADD and add are treated the same.
                act = act.ToLower();
                bool ifSuccess = false;
                int keyID = 0;
                string errorInfo = null;
                switch (act)
                {
                    case "add":
                        ifSuccess = Add(out keyID, out errorInfo);
                        break;
                    default:
                        break;
                }

                if (ifSuccess)
                {
                    // A successful add replies with the key, for example ok|42, and ends the
                    // response without going through ResponseOk.
                    if (act == "add")
                    {
                        Response.Write("ok|" + keyID);
                        Response.End();
                        return;
                    }
                    ResponseOk();
                    return;
                }
                // Any act other than add leaves ifSuccess false and ends in ResponseError.
                if (string.IsNullOrEmpty(act)) errorInfo = "未知的参数值：act=" + act;
                ResponseError(errorInfo);
            }
            #endregion 数据处理
        }
        #endregion

        #region 数据处理
        /// <summary>
        /// 执行添加
        /// </summary>
        /// <param name="keyID">返回添加记录的主键值</param>
        /// <param name="errorInfo">如果操作失败，获取出错信息</param>
        /// <returns>True：操作成功；False：操作失败</returns>
        private bool Add(out int keyID, out string errorInfo)
        {
            // keyID stays 0 unless the create call succeeds.
            keyID = 0;
            errorInfo = string.Empty;
            Stocktaking stock = new Stocktaking();
            StocktakingBillInfo stockBillInfo = new StocktakingBillInfo();
            try
            {
                stockBillInfo.Create_Date = DateTime.Now;
                stockBillInfo.Operator_Code = EmployeeID;
                stockBillInfo.Operator_Name = EmployeeName;
                // The finish date starts as DateHelper.NULL_DATE.
                stockBillInfo.Finish_Date = Utils.DateHelper.NULL_DATE;
                // Status and the yes/no flags are stored as numeric strings, each enum value
                // formatted with d. A new bill starts as NotBegin, with creation not finished and
                // no adjustment.
                stockBillInfo.Status = ((int)StocktakingBillStatus.NotBegin).ToString("d");
                stockBillInfo.Is_Created = ((int)YesNo.No).ToString("d");
                stockBillInfo.Is_Adjusted = ((int)YesNo.No).ToString("d");
                stockBillInfo.Adjust_Type = "";
                stockBillInfo.Shop_Code = ShopCode;//暂时不对辖区门店的数据进行处理，随便记录该条记录的门店编号
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                string eInfo = null;
                // The business layer assigns the key. On refusal, its message in eInfo is passed
                // back unchanged.
                bool ifSuccess = stock.CreateStocktakingBill(stockBillInfo, SystemConfig, out keyID, out eInfo);
                if (ifSuccess) return true;

                errorInfo = eInfo;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion 数据处理
    }
}
