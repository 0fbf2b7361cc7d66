/*
 * Records a gift exchange, in which a member spends points on one or more gifts, from a posted
 * form. Page_Load acts only when the query string carries act. For act=add it calls Add and writes
 * "ok|" plus the new business number; otherwise the error text goes to ResponseError. Add reads
 * member fields and parallel comma-separated item lists from hidden form fields, and recomputes
 * each item's amount as price × quantity. It then checks the sum against the posted total, stamps
 * operator and shop details, and hands the record to GiftExchange.Add.
 */
using System;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Sale;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using System.Collections.Generic;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.sale
{
    public partial class gift_exchange : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            var act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // act is lowercased, so "ADD" or "Add" also reach the add case; any other value
                // leaves succeeded false and leads to ResponseError.
                act = act.ToLower();
                var succeeded = false;
                string bizNo = null;
                string errorInfo = null;
                switch (act)
                {
                    case "add":
                        succeeded = Add(out bizNo, out errorInfo);
                        break;
                }

                if (succeeded)
                {
                    Response.Write("ok|" + bizNo);
                    Response.End();
                    return;
                }
                if (string.IsNullOrEmpty(act)) errorInfo = "未知的参数值：act=" + act;
                ResponseError(errorInfo);
                return;
            }
            var IsPostBack = Page.IsPostBack;
        }

        #region Add

        /// <summary>
        /// Returns true with bizNo set by the business call on success; every failure path returns
        /// false with a message in errorInfo.
        /// </summary>
        private bool Add(out string bizNo, out string errorInfo)
        {
            bizNo = string.Empty;
            errorInfo = string.Empty;

            
            #region 获取、验证数据
            GiftExchangeInfo bizInfo = new GiftExchangeInfo();
            #region 获取、验证数据
            try
            {
                bizInfo.Name = Request.Form["hfMemberName"];
                bizInfo.MemberID = Request.Form["hfMemberID"];
                bizInfo.CardNo = Request.Form["hfCardNo"];
                bizInfo.MobileNo = Request.Form["hfMobileNo"];
                // hfTotalAmount is parsed twice: as an int for Cost_Points here and as a decimal
                // for the total check below. A value such as 10.5 throws here and ends in the
                // validation-failure message.
                bizInfo.Cost_Points = Int32.Parse(Request.Form["hfTotalAmount"]);
                bizInfo.Remark = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtRemark"]);

                //no item picked: none of its fields is posted
                string[] item_types = (Request.Form["hfItemType"] ?? string.Empty).Split(new char[] { ','});
                // Index i in every array describes the same gift, and the loop length comes from
                // item_names. With nothing posted, item_names is empty because of
                // RemoveEmptyEntries, so the loop is skipped.
                string[] item_names = (Request.Form["hfItemName"] ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] item_codes = (Request.Form["hfItemCode"] ?? string.Empty).Split(new char[] { ',' });
                string[] units = (Request.Form["hfUnit"] ?? string.Empty).Split(new char[] { ',' });
                string[] prices = (Request.Form["txtPrice"] ?? string.Empty).Split(new char[] { ',' });
                string[] quantitys = (Request.Form["txtQuantity"] ?? string.Empty).Split(new char[] { ',' });
                string[] amounts = (Request.Form["hfAmount"] ?? string.Empty).Split(new char[] { ',' });
                string totalAmount = Request.Form["hfTotalAmount"];
                List<GiftExchangeItemInfo> lstItems = new List<GiftExchangeItemInfo>();
                GiftExchangeItemInfo itemInfo = null;
                decimal dTotalAmount = decimal.Parse(totalAmount);
                decimal dRealAmount = 0;
                // If another list is shorter than item_names, indexing it throws, and the catch
                // below turns that into a validation error.
                for (int i = 0; i < item_names.Length; i++)
                {
                    string item_type = item_types[i];
                    string item_name = item_names[i];
                    string item_code = item_codes[i];
                    string unit = units[i];
                    string price = prices[i];
                    string quantity = quantitys[i];
                    string amount = amounts[i];

                    itemInfo = new GiftExchangeItemInfo();
                    itemInfo.Item_Type = item_type;
                    itemInfo.Item_Name = item_name;
                    itemInfo.Item_Code = item_code;
                    itemInfo.Unit = unit;
                    itemInfo.Price = decimal.Parse(price);
                    itemInfo.Quantity = decimal.Parse(quantity);
                    // The amount is recomputed from price and quantity instead of being taken from
                    // hfAmount. For example, price 50 and quantity 2 give 100.
                    itemInfo.Amount = itemInfo.Price * itemInfo.Quantity;
                    // A negative price or quantity aborts the whole exchange through the catch
                    // below.
                    if (itemInfo.Price < 0 || itemInfo.Quantity < 0)
                    {
                        throw new Exception("兑换分值和数量均不能为负数！");

                    }
                    lstItems.Add(itemInfo);

                    dRealAmount += itemInfo.Amount;
                }
                bizInfo.Gifts = lstItems;


                if (string.IsNullOrEmpty(bizInfo.Name))
                {
                    errorInfo = "01|[会员姓名]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(bizInfo.MemberID))
                {
                    errorInfo = "01|[会员ID]该项不能为空!";
                    return false;
                }

                // The posted total must equal the recomputed sum exactly. For example, items of
                // 50×2 and 30×1 add up to 130, so hfTotalAmount must be 130.
                if (dTotalAmount != dRealAmount)
                {
                    errorInfo = "服务前端计算的总积分与客户端计算的总积分不相等，不能兑换礼品！";
                    return false;
                }

                if (bizInfo.Gifts.Count == 0)
                {
                    errorInfo = "兑换礼品清单不能为空！";
                    return false;
                }
                if (bizInfo.Cost_Points < 0)
                {
                    errorInfo = "兑换积分不能小于0！";
                    return false;
                }

            }
            catch (Exception exp)
            {
                // Every parse, indexing or negative-value error ends here, reported with this
                // prefix.
                errorInfo = "数据赋值及校验失败：" + exp.Message;
                return false;
            }
            #endregion
            #endregion

            #region 执行业务操作
            try
            {
                // The record starts as not settled and is stamped with the current time and with
                // the operator and shop of the logged-in page context.
                bizInfo.Settle_Account_Flag = ((int)OperatorSettleAccountFlag.NotSettleAccount).ToString("d");
                bizInfo.Operate_Date = DateTime.Now;
                bizInfo.Operator_Code = EmployeeID;
                bizInfo.Operator_Name = EmployeeName;
                bizInfo.Shop_Code = ShopCode;
                bizInfo.Shop_Name = ShopName;

                
                string temp_bizNo = null;
                // When the business call fails, its last out parameter carries the message, which
                // is why it is copied into errorInfo.
                var succeeded = new PRINENOR.Modules.Membershop.Core.Business.Sale.GiftExchange().Add(bizInfo, this.SystemConfig, out bizNo, out temp_bizNo);
                if (succeeded)
                {
                    return true;
                }
                errorInfo = temp_bizNo;
                return false;
            }
            catch (Exception exp)
            {
                errorInfo = "执行处理时发生异常：" + exp.Message;
            }
            return false;
            #endregion

        }

        #endregion
    }
}
