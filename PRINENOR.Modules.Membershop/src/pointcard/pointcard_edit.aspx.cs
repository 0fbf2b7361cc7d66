/*
 * Creates and edits point cards (计次卡). The `act` values `add` and `update` are posted as AJAX
 * calls, and a plain render with `cardid` loads an existing card into the form. `Add` and `Update`
 * follow the same path. They copy the posted fields into a `PointCardInfo`, apply fixed validity
 * defaults by card type, and build the charge-item list from parallel comma-separated form fields.
 * They then check the server-side total against the client's total, run the field rules, and hand
 * the entity to `PointCard.Add` or `PointCard.Update`, which report errors through an out string.
 * `Update` keeps the stored card type and passes along the card's previous name. The edit render
 * disables the type choice and hides the update button once the card has sales records.
 */
using System;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.PointCard;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.PointCard;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.PointCard;
using PRINENOR.Modules.Membershop.WebBase;
using System.Collections.Generic;

namespace PRINENOR.Modules.Membershop.pointcard
{
    public partial class pointcard_edit : BasePage_Edit
    {
        /// <summary>
        /// Holds the card loaded for the edit render, or the entity built by `Add`/`Update` during
        /// an AJAX call.
        /// </summary>
        public PointCardInfo cardInfo = new PointCardInfo();
        PointCard pointCard = new PointCard();
        /// <summary>
        /// Set to 0 for a new card and 1 when `cardid` is present, meaning an existing card is
        /// being edited.
        /// </summary>
        public int editMode;
        private string cardID;

        protected void Page_Load(object sender, EventArgs e)
        {
            var act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Lowercased so that "Add", "ADD" and similar forms also match.
                act = act.ToLower();
                var succeeded = false;
                string errorInfo = null;
                switch (act)
                {
                    case "add":
                        succeeded = Add(out errorInfo);
                        break;
                    case "update":
                        succeeded = Update(out errorInfo);
                        break;
                }

                // Any failure goes to `ResponseError` with the method's message, and so does an
                // unmatched `act`, which leaves `errorInfo` null. The plain render is skipped in
                // every case.
                if (succeeded)
                {
                    ResponseOk();
                    return;
                }
                if (string.IsNullOrEmpty(act)) errorInfo = "未知的参数值：act=" + act;
                ResponseError(errorInfo);
                return;
            }

            cardID = context.GetStringFromQueryString("cardid");
            if (!string.IsNullOrEmpty(cardID))
            {
                this.editMode = 1;
            }

            if (!Page.IsPostBack && this.editMode == 1)
            {
                // A missing record is detected by an empty `PointCard_ID` rather than a null
                // entity. The response ends with a message instead of showing an empty form.
                cardInfo = pointCard.GetEntity(cardID, true);
                if (string.IsNullOrEmpty(cardInfo.PointCard_ID))
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }

                try
                {
                    rbnCardType.ClearSelection();
                    // `FindByValue` returns null when the stored value is not among the items. The
                    // resulting NullReferenceException is caught and the selection is cleared. The
                    // three dropdowns below follow the same pattern.
                    rbnCardType.Items.FindByValue(cardInfo.PointCard_Type).Selected = true;
                }
                catch
                {
                    rbnCardType.SelectedIndex = -1;
                }
                // A disabled control is not posted back. For that reason `Update` never reads
                // `rbnCardType` and keeps the stored type.
                rbnCardType.Enabled = false;
                txtCardName.Text = PRINENOR.Utils.StringHelper.HtmlDecode(cardInfo.PointCard_Name);
                txtValidTermNumber.Text = cardInfo.PointCard_ValidTerm_Number.ToString();

                try
                {
                    ddlValidTermUnit.ClearSelection();
                    ddlValidTermUnit.Items.FindByValue(cardInfo.PointCard_ValidTerm_Unit).Selected = true;
                }
                catch
                {
                    ddlValidTermUnit.SelectedIndex = -1;
                }

                try
                {
                    ddlEnableRule.ClearSelection();
                    ddlEnableRule.Items.FindByValue(cardInfo.PointCard_Enable_Rule).Selected = true;
                }
                catch
                {
                    ddlEnableRule.SelectedIndex = -1;
                }
                
                txtSrvCount.Text = cardInfo.PointCard_SrvCount.ToString();
                // Formatted with two decimals, for example 120 becomes "120.00".
                lblCardPrice.Text = cardInfo.PointCard_Price.ToString("F2");
                txtRemark.Text = PRINENOR.Utils.StringHelper.HtmlDecode(cardInfo.Remark);

                try
                {
                    rbnStatus.ClearSelection();
                    rbnStatus.Items.FindByValue(cardInfo.Status).Selected = true;
                }
                catch
                {
                    rbnStatus.SelectedIndex = -1;
                }



                // The card ID travels in `hfKey` because `Update` reads the key from the posted
                // form, not from the query string.
                hfKey.Value = cardInfo.PointCard_ID.ToString();
                this.lblFormTitle.Text = "修改计次卡";

                PRINENOR.Modules.Membershop.Core.Business.MemberPointCard memberPointCardB = new Core.Business.MemberPointCard();
                // Any MemberPointCard row for this card means it has been sold. The form is then
                // shown read-only: the update button is hidden and a note is displayed.
                var dt = memberPointCardB.GetDataList("PointCard_ID=" + cardInfo.PointCard_ID.ToString(), "RID ASC");
                if (dt != null && dt.Rows.Count > 0)
                {
                    btnUpdate.Visible = false;
                    lblNote.Visible = true;
                    lblNote.Text = "该卡已存在销售记录，不允许再修改";
                }
            }
        }



        #region Add

        private bool Add(out string errorInfo)
        {
           
            errorInfo = string.Empty;

            // Starts from a fresh entity, so nothing from an earlier state carries over.
            cardInfo = new PointCardInfo();

            #region 获取、校验数据
            try
            {
                cardInfo.PointCard_Type = Request.Form["rbnCardType"];
                cardInfo.PointCard_Name = Request.Form["txtCardName"];

                // The validity term is never read from the form. It defaults to 1 month here and
                // becomes 100 years below for a FixedConsume card.
                cardInfo.PointCard_ValidTerm_Number = 1;
                cardInfo.PointCard_ValidTerm_Unit = "月";

                cardInfo.PointCard_Enable_Rule = Request.Form["ddlEnableRule"];
                // A FreeConsume card is forced to the next-month enable rule, so the enable-rule
                // check further down always passes in `Add`.
                if (cardInfo.PointCard_Type == ((int)PointCardType.FreeConsume).ToString("d"))
                    cardInfo.PointCard_Enable_Rule = ((int)PointCardEnableRule.Enable_NextMonth).ToString("d");
                
                // An empty or non-numeric value throws here. The outer catch turns it into
                // "数据赋值及校验失败：" plus the exception message.
                cardInfo.PointCard_SrvCount = Int32.Parse(Request.Form["txtSrvCount"]);
                cardInfo.PointCard_Price = decimal.Parse(Request.Form["hfCardPrice"]);
                cardInfo.Remark = PRINENOR.Utils.StringHelper.HtmlDecode(Request.Form["txtRemark"]);
                cardInfo.Status = Request.Form["rbnStatus"];
                // A missing status defaults to `DictDataStatus.Normal`.
                if (string.IsNullOrEmpty(cardInfo.Status))
                {
                    cardInfo.Status = ((int)DictDataStatus.Normal).ToString("d");
                }
                
                if (cardInfo.PointCard_Type == ((int)PointCardType.FixedConsume).ToString("d"))
                {
                    cardInfo.PointCard_ValidTerm_Number = 100;
                    cardInfo.PointCard_ValidTerm_Unit = "年";
                }

                #region 提取卡设置收费项目
                // Each field holds one value per item, separated by commas, and position i in
                // every array describes the same item. For example, hfItemName "A,B" pairs with
                // txtQuantity "2,1". The loop runs over `item_names.Length`. If another array is
                // shorter, an IndexOutOfRangeException is caught as a validation failure. A
                // missing field fails the same way through Split on null.
                string[] item_types = Request.Form["hfItemType"].Split(new char[] { ',' });
                string[] item_names = Request.Form["hfItemName"].Split(new char[] { ',' });
                string[] item_codes = Request.Form["hfItemCode"].Split(new char[] { ',' });
                string[] units = Request.Form["hfUnit"].Split(new char[] { ',' });
                string[] prices = Request.Form["hfPrice"].Split(new char[] { ',' });
                string[] discounted_prices = Request.Form["txtDiscountedPrice"].Split(new char[] { ',' });
                string[] quantitys = Request.Form["txtQuantity"].Split(new char[] { ',' });
                string[] amounts = Request.Form["hfAmount"].Split(new char[] { ',' });
                string totalAmount = Request.Form["hfTotalAmount"];
                List<PointCardChargeItemInfo> lstChargeItems = new List<PointCardChargeItemInfo>();
                PointCardChargeItemInfo chargeItemInfo = null;
                decimal dTotalAmount = decimal.Parse(totalAmount);
                decimal dRealAmount = 0;
                for (int i = 0; i < item_names.Length; i++)
                {
                    string item_type = item_types[i];
                    string item_name = item_names[i];
                    string item_code = item_codes[i];
                    string unit = units[i];
                    string price = prices[i];
                    string discounted_price = discounted_prices[i];
                    string quantity = quantitys[i];
                    string amount = amounts[i];

                    chargeItemInfo = new PointCardChargeItemInfo();
                    chargeItemInfo.Item_Type = item_type;
                    chargeItemInfo.Item_Name = item_name;
                    chargeItemInfo.Item_Code = item_code;
                    chargeItemInfo.Unit = unit;
                    chargeItemInfo.Price = decimal.Parse(price);
                    chargeItemInfo.Discounted_Price = decimal.Parse(discounted_price);
                    chargeItemInfo.Quantity = decimal.Parse(quantity);
                    // A negative discounted price or quantity aborts through the catch below, with
                    // the message prefixed.
                    if(chargeItemInfo.Discounted_Price < 0 || chargeItemInfo.Quantity < 0)
                    {
                        throw new Exception("单价和数量均不能为负数！");

                    }
                    // The server-side total uses only discounted price × quantity. The posted
                    // per-item amount and list price play no part in it.
                    dRealAmount += chargeItemInfo.Discounted_Price * chargeItemInfo.Quantity;

                    lstChargeItems.Add(chargeItemInfo);
                }
                cardInfo.ChargeItems = lstChargeItems;
                #endregion

                // The field rules run only after every item has parsed, so a malformed item is
                // reported before an empty name.
                if (string.IsNullOrEmpty(cardInfo.PointCard_Name))
                {
                    errorInfo = "01|[卡名称]该项不能为空!";
                    return false;
                }
                if (cardInfo.PointCard_Type == ((int)PointCardType.FreeConsume).ToString("d"))
                {
                    if (cardInfo.PointCard_ValidTerm_Number == 0)
                    {
                        errorInfo = "01|[有效期]该项不能为0!";
                        return false;
                    }
                    if (string.IsNullOrEmpty(cardInfo.PointCard_ValidTerm_Unit))
                    {
                        errorInfo = "01|[有效期单位]该项不能为空!";
                        return false;
                    }
                    if (cardInfo.PointCard_Enable_Rule != ((int)PointCardEnableRule.Enable_NextMonth).ToString("d"))
                    {
                        errorInfo = "01|当卡类型为“包期消费卡”时，生效规则必须为“下月初生效”！";
                        return false;
                    }
                }

                // These zero checks reject 0 only. Negative counts or prices are not caught here.
                if (cardInfo.PointCard_SrvCount == 0)
                {
                    errorInfo = "01|[可用次数]该项不能为空!";
                    return false;
                }

                if (cardInfo.PointCard_Price == 0)
                {
                    errorInfo = "01|[售价]该项不能为0!";
                    return false;
                }

                

                // This is an exact decimal comparison that ignores trailing zeros. For example, 2
                // × 12.50 + 1 × 5 gives 30.00, so a posted "30" matches but "29.99" is rejected.
                if (dTotalAmount != dRealAmount)
                {
                    errorInfo = "服务前端计算的总金额与客户端计算的总金额不相等，不能保存！这可能是由于四舍五入的误差导致的！";
                    return false;
                }

                if(cardInfo.ChargeItems.Count == 0)
                {
                    errorInfo = "商品/服务项目不能为空！";
                    return false;
                }

            }
            catch (Exception exp)
            {
                errorInfo = "数据赋值及校验失败：" + exp.Message;
                return false;
            }
            #endregion

            #region 执行业务操作
            try
            {
                // The creation time, operator and shop come from the page's current employee and
                // shop, not from the form.
                cardInfo.Create_Date = System.DateTime.Now;
                cardInfo.Operator_Code = EmployeeID;
                cardInfo.Operator_Name = EmployeeName;
                cardInfo.Shop_Code = ShopCode;
                cardInfo.Shop_Name = ShopName;

                string temp_errorInfo = null;
                // `pointCard.Add` reports its own failure message through `temp_errorInfo`, which
                // is copied out unchanged.
                var succeeded = pointCard.Add(cardInfo, out temp_errorInfo);
                if (succeeded)
                {
                    return true;

                }
                errorInfo = temp_errorInfo;
                return false;
            }
            catch (Exception exp)
            {
                // Any exception during the save falls through to the final return of false.
                errorInfo = "执行添加时发生异常：" + exp.Message;
            }
            return false;
            #endregion

        }

        #endregion

        #region Update

        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            // `hfKey` carries the card ID written during the edit render.
            var cardID = Request.Form["hfKey"];
            string oldCardName = null;
            try
            {
                // Loads the stored card and overwrites the editable fields on it. Properties this
                // method does not set, such as the type, keep their stored values.
                this.cardInfo = pointCard.GetEntity(cardID, false);
            }
            catch (Exception exp)
            {
                errorInfo = "获取源数据失败：" + exp.Message;
                return false;
            }
            // Captured before the name is overwritten, then passed to `pointCard.Update` next to
            // the changed entity.
            oldCardName = this.cardInfo.PointCard_Name;

            #region 获取、校验数据
            try
            {
                cardInfo.PointCard_Name = Request.Form["txtCardName"];

                cardInfo.PointCard_ValidTerm_Number = 1;
                cardInfo.PointCard_ValidTerm_Unit = "月";

                // Unlike `Add`, this method does not force the enable rule. A FreeConsume card
                // must post the next-month rule, or the check further down rejects the update.
                cardInfo.PointCard_Enable_Rule = Request.Form["ddlEnableRule"];
                
                cardInfo.PointCard_SrvCount = Int32.Parse(Request.Form["txtSrvCount"]);
                cardInfo.PointCard_Price = decimal.Parse(Request.Form["hfCardPrice"]);
                cardInfo.Remark = PRINENOR.Utils.StringHelper.HtmlDecode(Request.Form["txtRemark"]);
                cardInfo.Status = Request.Form["rbnStatus"];
                if (string.IsNullOrEmpty(cardInfo.Status))
                {
                    cardInfo.Status = ((int)DictDataStatus.Normal).ToString("d");
                }

                // This uses the stored `PointCard_Type`, because the type is not posted during an
                // edit.
                if (cardInfo.PointCard_Type == ((int)PointCardType.FixedConsume).ToString("d"))
                {
                    cardInfo.PointCard_ValidTerm_Number = 100;
                    cardInfo.PointCard_ValidTerm_Unit = "年";
                }

                #region 提取卡设置收费项目
                // This item parsing matches `Add`: parallel comma-separated fields, with a parse
                // failure or a shorter array ending in the catch below.
                string[] item_types = Request.Form["hfItemType"].Split(new char[] { ',' });
                string[] item_names = Request.Form["hfItemName"].Split(new char[] { ',' });
                string[] item_codes = Request.Form["hfItemCode"].Split(new char[] { ',' });
                string[] units = Request.Form["hfUnit"].Split(new char[] { ',' });
                string[] prices = Request.Form["hfPrice"].Split(new char[] { ',' });
                string[] discounted_prices = Request.Form["txtDiscountedPrice"].Split(new char[] { ',' });
                string[] quantitys = Request.Form["txtQuantity"].Split(new char[] { ',' });
                string[] amounts = Request.Form["hfAmount"].Split(new char[] { ',' });
                string totalAmount = Request.Form["hfTotalAmount"];
                List<PointCardChargeItemInfo> lstChargeItems = new List<PointCardChargeItemInfo>();
                PointCardChargeItemInfo chargeItemInfo = null;
                decimal dTotalAmount = decimal.Parse(totalAmount);
                decimal dRealAmount = 0;
                for (int i = 0; i < item_names.Length; i++)
                {
                    string item_type = item_types[i];
                    string item_name = item_names[i];
                    string item_code = item_codes[i];
                    string unit = units[i];
                    string price = prices[i];
                    string discounted_price = discounted_prices[i];
                    string quantity = quantitys[i];
                    string amount = amounts[i];

                    chargeItemInfo = new PointCardChargeItemInfo();
                    chargeItemInfo.Item_Type = item_type;
                    chargeItemInfo.Item_Name = item_name;
                    chargeItemInfo.Item_Code = item_code;
                    chargeItemInfo.Unit = unit;
                    chargeItemInfo.Price = decimal.Parse(price);
                    chargeItemInfo.Discounted_Price = decimal.Parse(discounted_price);
                    chargeItemInfo.Quantity = decimal.Parse(quantity);
                    if(chargeItemInfo.Discounted_Price < 0 || chargeItemInfo.Quantity < 0)
                    {
                        throw new Exception("单价和数量均不能为负数！");

                    }
                    dRealAmount += chargeItemInfo.Discounted_Price * chargeItemInfo.Quantity;

                    lstChargeItems.Add(chargeItemInfo);
                }
                cardInfo.ChargeItems = lstChargeItems;
                #endregion


                if (string.IsNullOrEmpty(cardInfo.PointCard_Name))
                {
                    errorInfo = "01|[卡名称]该项不能为空!";
                    return false;
                }

                if (cardInfo.PointCard_Type == ((int)PointCardType.FreeConsume).ToString("d"))
                {
                    if (cardInfo.PointCard_ValidTerm_Number == 0)
                    {
                        errorInfo = "01|[有效期]该项不能为0!";
                        return false;
                    }
                    if (string.IsNullOrEmpty(cardInfo.PointCard_ValidTerm_Unit))
                    {
                        errorInfo = "01|[有效期单位]该项不能为空!";
                        return false;
                    }
                    if (cardInfo.PointCard_Enable_Rule != ((int)PointCardEnableRule.Enable_NextMonth).ToString("d"))
                    {
                        errorInfo = "01|当卡类型为“包期消费卡”时，生效规则必须为“下月初生效”！";
                        return false;
                    }
                }

                if (cardInfo.PointCard_SrvCount == 0)
                {
                    errorInfo = "01|[可用次数]该项不能为空!";
                    return false;
                }

                if (cardInfo.PointCard_Price == 0)
                {
                    errorInfo = "01|[售价]该项不能为0!";
                    return false;
                }

                // This applies the same exact comparison of the posted total against the sum of
                // discounted price × quantity as in `Add`.
                if (dTotalAmount != dRealAmount)
                {
                    errorInfo = "服务前端计算的总金额与客户端计算的总金额不相等，不能保存！这可能是由于四舍五入的误差导致的！";
                    return false;
                }

                if(cardInfo.ChargeItems.Count == 0)
                {
                    errorInfo = "商品/服务项目不能为空！";
                    return false;
                }
            }
            catch (Exception exp)
            {
                errorInfo = "数据赋值及校验失败：" + exp.Message;
                return false;
            }
            #endregion

            #region 执行业务操作
            try
            {
                string temp_errorInfo = null;
                // Passes the previous name along with the changed entity. A false result carries
                // the message from `pointCard.Update`.
                var succeeded = pointCard.Update(cardInfo, oldCardName, out temp_errorInfo);
                
                if (succeeded)
                {
                    return true;
                }
                errorInfo = temp_errorInfo;
                return false;
            }
            catch (Exception exp)
            {
                errorInfo = "执行更新时发生异常：" + exp.Message;
            }
            return false;
            #endregion

        }

        #endregion

    }
}
