/*
 * Handles the gift-exchange entry page: a request with act=add reads the posted member and gift
 * list, rebuilds each gift line and the points total on the server, and saves the bill, while a
 * plain first load only sets up the gift lookup box. Add returns true on success and reports
 * failure through errorInfo, and Page_Load turns that into an "ok|bizNo" reply or an error reply.
 * Checks run in a fixed order: parse and line checks, total match, non-empty list, then
 * non-negative points. Operator and shop stamping and the save come only after all of them pass.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Sale;
using PRINENOR.Modules.ObneVel.Core.Model.Sale;

namespace PRINENOR.Modules.ObneVel.sale
{
    public partial class gift_exchange : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act marks a script call that expects a short text reply instead of the
            // page markup.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool errorFlag = false;
                string bizNo = null;
                string errorInfo = null;
                switch (act)
                {
                    case "add":
                        // Despite its name, errorFlag is true when the bill was saved.
                        errorFlag = this.Add(out bizNo, out errorInfo);
                        break;
                }
                if (errorFlag)
                {
                    // The caller reads the part after "ok|" as the new bill number; End stops the
                    // page from rendering after the reply.
                    this.Response.Write("ok|" + bizNo);
                    this.Response.End();
                    return;
                }
                if (string.IsNullOrEmpty(act))
                    errorInfo = "未知的参数值：act=" + act;
                // Any act other than "add", or a failed add, ends here with whatever errorInfo
                // holds.
                this.ResponseError(errorInfo);
                return;
            }
            if (!this.Page.IsPostBack)
            {
                // The lookup source depends on whether gift stock is managed, so with stock
                // management on, the list can come from a stock-aware page.
                if (this.SystemConfig.BizConfigInfo.Gift_Apply_StockManage)
                {
                    txtItemName.AddAttributes("onfocus", "ObvaLinSmartDropDownList_OnfocusHandler(this, 'get_gift_forexchange_withstock.aspx',true,true,450,180)");
                }
                else
                {
                    txtItemName.AddAttributes("onfocus", "ObvaLinSmartDropDownList_OnfocusHandler(this, 'get_gift_forexchange.aspx',true,true,450,180)");
                }


            }


        }

        #region 添加礼品兑换单
        private bool Add(out string bizNo, out string errorInfo)
        {
            bizNo = string.Empty;
            errorInfo = string.Empty;

            GiftExchangeInfo entity = new GiftExchangeInfo();
            try
            {
                entity.Name = Request.Form["hfMemberName"];
                entity.MemberID = Request.Form["hfMemberID"];
                entity.CardNo = Request.Form["hfCardNo"];
                entity.MobileNo = Request.Form["hfMobileNo"];
                // Cost_Points must be a whole number; a value such as "12.5" makes int.Parse
                // throw, which the catch below turns into an error reply.
                entity.Cost_Points = int.Parse(Request.Form["hfTotalAmount"]);
                entity.Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);

                //no item picked: none of its fields is posted
                string Item_Types = Request.Form["hfItemType"] ?? string.Empty;
                string Item_Names = Request.Form["hfItemName"] ?? string.Empty;
                string Item_Codes = Request.Form["hfItemCode"] ?? string.Empty;
                string Units = Request.Form["hfUnit"] ?? string.Empty;
                string Prices = Request.Form["txtPrice"] ?? string.Empty;
                string Quantitys = Request.Form["txtQuantity"] ?? string.Empty;
                string Amounts = Request.Form["hfAmount"] ?? string.Empty;
                string TotalAmount = Request.Form["hfTotalAmount"];

                // Each hidden field carries one comma-separated entry per gift line, in the same
                // order across all fields.
                string[] str_Item_Types = Item_Types.Split(',');
                // Only names drop empty entries, and their count sets the number of lines; every
                // other list must have at least as many entries, or the index throws and is caught
                // below. An empty post gives zero lines.
                string[] str_Item_Names = Item_Names.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] str_Item_Codes = Item_Codes.Split(',');
                string[] str_Units = Units.Split(',');
                string[] str_Prices = Prices.Split(',');
                string[] str_Quantitys = Quantitys.Split(',');
                string[] str_Amounts = Amounts.Split(',');

                List<GiftExchangeItemInfo> gifts = new List<GiftExchangeItemInfo>();
                GiftExchangeItemInfo model = null;

                decimal TotalAmount_http = decimal.Parse(TotalAmount);
                decimal TotalAmount_client = 0;
                for (int i = 0; i < str_Item_Names.Length; i++)
                {
                    string Item_Type = str_Item_Types[i];
                    string Item_Name = str_Item_Names[i];
                    string Item_Code = str_Item_Codes[i];
                    string Unit = str_Units[i];
                    string Price = str_Prices[i];
                    string Quantity = str_Quantitys[i];
                    string Amount = str_Amounts[i];

                    model = new GiftExchangeItemInfo();
                    model.Item_Type = Item_Type;
                    model.Item_Name = Item_Name;
                    model.Item_Code = Item_Code;
                    model.Unit = Unit;
                    model.Price = decimal.Parse(Price);
                    model.Quantity = decimal.Parse(Quantity);
                    // The line amount is recomputed as price times quantity, so a price of 10 and
                    // a quantity of 3 give 30 whatever amount was posted.
                    model.Amount = model.Price * model.Quantity;

                    // The check runs after parsing, so a negative value aborts the whole bill
                    // through the catch with this message.
                    if (model.Price < 0 || model.Quantity < 0)
                    {
                        throw new Exception("兑换分值和数量均不能为负数！");
                    }

                    gifts.Add(model);

                    TotalAmount_client += model.Amount;
                }
                entity.Gifts = gifts;
                // The posted total must equal the server sum, compared as decimals: lines of 30
                // and 20 need a posted total of 50, and "50.00" also matches. With no lines the
                // server sum is 0, so a non-zero total fails here before the empty-list check.
                if (TotalAmount_http != TotalAmount_client)
                {
                    errorInfo = "服务前端计算的总积分与客户端计算的总积分不相等，不能兑换礼品！";
                    return false;
                }
                if (entity.Gifts.Count == 0)
                {
                    errorInfo = "兑换礼品清单不能为空！";
                    return false;
                }
                if (entity.Cost_Points < 0)
                {
                    errorInfo = "兑换积分不能小于0！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                // A new exchange always starts as not settled, stored as the enum's number in text
                // form.
                entity.Settle_Account_Flag = Convert.ToInt32(OperatorSettleAccountFlag.NotSettleAccount).ToString();
                entity.Operate_Date = System.DateTime.Now;
                entity.Operator_Code = this.EmployeeID;
                entity.Operator_Name = this.EmployeeName;
                entity.Shop_Code = this.ShopCode;
                entity.Shop_Name = ShopName;

                string errMsg = null;
                // GiftExchange.Add assigns bizNo; on failure its message is passed back unchanged.
                bool added = new GiftExchange().Add(entity, this.SystemConfig, out bizNo, out errMsg);
                if (added)
                    return true;
                else
                {
                    errorInfo = errMsg;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The two catches keep their own prefixes so the reply shows whether input
                // checking or saving failed.
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion

    }
}
