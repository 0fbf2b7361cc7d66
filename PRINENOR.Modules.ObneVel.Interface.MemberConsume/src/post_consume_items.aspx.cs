/*
 * Receives a form post of consumed items for one business number and checks the interface key from
 * the query string. It then turns the comma-joined form fields into MCItemInfo objects and saves
 * them in one batch through MCItem.AddBatchlly. Each posted field carries one value per item, and
 * the loop pairs the values by position. The reply is plain text: the key error, "error:" with a
 * message, or "ok".
 */
using System;
using System.Collections.Generic;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary;
using PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Business;
using PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Model;

namespace PRINENOR.Modules.ObneVel.Interface.MemberConsume
{
    public partial class post_consume_items : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The wildcard origin lets browser scripts on any site read the text reply of this
            // cross-site post.
            Response.AddHeader("Access-Control-Allow-Origin", "*");

            string interfaceKey = Request.QueryString["interfacekey"];
            string errorMsg = null;
            bool bResult = false;
            try
            {
                bResult = InterfaceUtils.InterfacePasswordCheck(interfaceKey, out errorMsg);
            }
            catch (System.Exception ex)
            {
                Response.Write("校验密码失败：" + ex.Message);
                // Response.End raises a ThreadAbortException that ends the request, so the code
                // below never runs after an error reply.
                Response.End();
            }
            if (!bResult)
            {
                this.Response.Write(errorMsg);
                this.Response.End();
            }

            List<MCItemInfo> itemInfoList = new List<MCItemInfo>();
            string bizNo = this.Request.QueryString["bizno"];
            string itemTypes,category,itemNames,itemCodes,unit, currentPrice, finalPrice, quantity,
                sumAmount, waiterName, waiterCode, giveStatus;
            itemTypes = this.Request.Form["hfItemType"];
            category = this.Request.Form["hfItemCategory"];
            itemNames = this.Request.Form["hfItemName"];
            itemCodes = this.Request.Form["hfItemCode"];
            unit = this.Request.Form["hfUnit"];
            currentPrice = this.Request.Form["hfPrice"];
            finalPrice = this.Request.Form["txtFinalPrice"];
            quantity = this.Request.Form["txtQuantity"];
            sumAmount = this.Request.Form["hfAmount"];

            waiterName = this.Request.Form["txtWaiterName"];
            waiterCode = this.Request.Form["hfWaiterCode"];

            giveStatus = this.Request.Form["hfDonate"];

            string hfTotalAmount = this.Request.Form["hfTotalAmount"];
            string hfTotalCharges = this.Request.Form["hfTotalCharges"];

            // Every field is split on commas with no trimming, so item values must not themselves
            // contain commas, or later positions would no longer line up. A missing form field
            // leaves a null string, and Split then throws before anything is saved.
            string[] itemTypeList = itemTypes.Split(new char[] { ',' });
            string[] categorylist = category.Split(new char[] { ',' });
            string[] nameList = itemNames.Split(new char[] { ',' });
            string[] codeList = itemCodes.Split(new char[] { ',' });
            string[] unitList = unit.Split(new char[] { ',' });
            string[] curPriceList = currentPrice.Split(new char[] { ',' });
            string[] finalPriceList = finalPrice.Split(new char[] { ',' });
            string[] quantityList = quantity.Split(new char[] { ',' });
            string[] amountList = sumAmount.Split(new char[] { ',' });

            string[] waiterNameList = waiterName.Split(new char[] { ',' });
            string[] waiterCodeList = waiterCode.Split(new char[] { ',' });

            string[] donateList = giveStatus.Split(new char[] { ',' });
            MCItemInfo item = null;
            // nameList sets the item count, so every other list must have at least that many
            // entries. A shorter one throws IndexOutOfRangeException outside the try, before the
            // batch save runs.
            for (int i = 0; i < nameList.Length; i++)
            {
                string itemType = itemTypeList[i];
                string itemCategory = categorylist[i];
                string itemName = nameList[i];
                string itemCode = codeList[i];
                string itemUnit = unitList[i];
                string curPrice = curPriceList[i];
                string finPrice = finalPriceList[i];
                string itemQuantity = quantityList[i];
                string amount = amountList[i];
                string itemWaiterName = waiterNameList[i];
                string itemWaiterCode = waiterCodeList[i];
                string donate = donateList[i];

                item = new MCItemInfo();

                item.Item_Type = itemType;
                item.Item_Category = itemCategory;

                item.Item_Name = itemName;
                item.Item_Code = itemCode;
                item.Unit = itemUnit;
                // decimal.Parse uses the server's current culture and throws on empty or
                // non-numeric text, which also ends the request before saving.
                item.Price = decimal.Parse(curPrice);
                item.Quantity = decimal.Parse(itemQuantity);
                // Costs is the list price times quantity and Charges is the final price times
                // quantity. For hfPrice 30, txtFinalPrice 25 and txtQuantity 2 this gives Costs
                // 60, Charges 50 and Discounts 10. A final price above the list price makes
                // Discounts negative.
                item.Costs = item.Price * item.Quantity;
                item.Charges = decimal.Parse(finPrice) * item.Quantity;
                item.Discounts = item.Costs - item.Charges;
                item.Discount_Desc = "";
                item.Waiter_Name = itemWaiterName;
                item.Waiter_Code = itemWaiterCode;
                // Every item takes the bizno query value, the same query key the master and
                // payments pages store as BizNo.
                item.BizNo = bizNo;
                itemInfoList.Add(item);
            }
            try
            {
                MCItem itemBll = new MCItem();
                bResult = itemBll.AddBatchlly(itemInfoList, out errorMsg);
                if (!bResult)
                {
                    // A false result is turned into an exception so both failure paths share the
                    // "error:" reply below.
                    throw new Exception("添加失败！");
                }
            }
            catch (Exception ex)
            {
                Response.Write("error:" + ex.Message);
                Response.End();

            }
            Response.Write("ok");
            Response.End();
        }
    }
}
