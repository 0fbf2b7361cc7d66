/*
 * Serves a mobile page for entering gift stock receipts for the current shop, and answers AJAX
 * calls chosen by the act query value. On a first GET, Page_Load checks whether the shop's gift
 * stock has been initialised. If it has not, the page hides the receipt-class and counterpart
 * pickers and fixes the counterpart to the shop itself, so the receipt becomes the initial
 * stock-in. It then fills the gift category repeater and the receipt-class list, whose option
 * values carry both the class code and the counterpart type. A post with act=add runs Add, which
 * rebuilds the bill from comma-separated form fields, recomputes the amounts and saves through
 * InBill.Add_AutoSplitBill. The reply is ok| plus the bill numbers, or an error through
 * ResponseError.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Controls;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage.Product;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;

using PRINENOR.BizComponents.CommonEntities.Enums;

using PRINENOR.Modules.Membershop.Core.Enums.StockManage.Gift;

namespace PRINENOR.Modules.MembershopMobile.gift
{
    public partial class gift_in : BasePage_Admin
    {
        /// <summary>
        /// Set from the stock init check during a first GET; as a plain page field it lasts only
        /// for the current request.
        /// </summary>
        private bool stockIsInited;

        public gift_in()
        { }

        #region Event handlers

        /// <summary>
        /// 加载页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act marks an AJAX call, and the normal page set-up below is skipped for
            // it.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool ajaxIfOK = false;
                List<string> billNoList = null;
                string errPrefix = null;
                switch (act)
                {
                    case "add": // 入库
                        // Add fills billNoList only on success; on failure errPrefix carries the
                        // message, such as a 01|... validation text.
                        ajaxIfOK = Add(out billNoList, out errPrefix);
                        break;
                    case "loadSpecs": // 读取指定商品的规格列表
                        // Looks up the charge item by code, lists its specs by the item's RID and
                        // writes them as a JSON array of {specCode, specValue} objects; with no
                        // rows the body stays empty.
                        string itemCode = Request.Form["itemCode"];
                        PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem objChg = new PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem();
                        ChargeItemInfo chgItem = objChg.GetEntityByItemCode(itemCode);
                        DataTable dt = objChg.GetSpecDataList(chgItem.RID);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            List<string> list = new List<string>();
                            foreach (DataRow dr in dt.Rows)
                            {
                                string specCode = dr["Spec_Code"].ToString();
                                string specValue = dr["Spec_Value"].ToString();
                                list.Add("{\"specCode\":\"" + specCode + "\", \"specValue\":\"" + specValue + "\"}");
                            }
                            Response.Write("[" + string.Join(",", list.ToArray()) + "]");
                        }
                        // Response.End stops the request here, so the shared ok/error reply below
                        // never runs for loadSpecs.
                        Response.End();
                        return;
                    default: break;
                }

                // The success reply is ok| followed by every number in billNoList joined with
                // commas, e.g. two numbers A and B give ok|A,B.
                if (ajaxIfOK)
                {
                    string retBillNos = String.Join(",", billNoList.ToArray());
                    Response.Write("ok|" + retBillNos);
                    Response.End();
                    return;
                }

                // An unknown act leaves errPrefix null, so the error message names the act value
                // instead.
                if (string.IsNullOrEmpty(errPrefix))
                {
                    errPrefix = "未知的参数值：act=" + act;
                }
                ResponseError(errPrefix);
            }
            else if (!Page.IsPostBack)
            {
                var bnHelper = new PRINENOR.Modules.Membershop.Core.Business.Gift.BillNoHelper();
                bnHelper.GetNewBillNo(ShopCode, "1", SystemConfig);

                bool booStockIsInited = false;
                PRINENOR.Modules.Membershop.Core.Business.Gift.Stock objStock = new PRINENOR.Modules.Membershop.Core.Business.Gift.Stock();
                // The out flag reports whether this shop's gift stock has been initialised, and it
                // chooses the form layout below.
                objStock.CheckStockInitStatus(ShopCode, out booStockIsInited);
                stockIsInited = booStockIsInited;
                if (!booStockIsInited)
                {
                    // Before initialisation the page offers only the initial stock-in: the class
                    // and counterpart pickers are hidden, and the counterpart is fixed read-only
                    // to this shop (text 本店, hidden value ShopCode) with type Zongbu; Add falls
                    // back to class 01 when no class name is posted.
                    ddlInClass.Visible = false;
                    lblInitText.Text = "初始入库";
                    ddlTradingObject.Visible = false;
                    txtTradingObject.Text = "本店";
                    txtTradingObject_hiddenValue.Value = ShopCode;
                    txtTradingObject.AddAttributes("readonly", "readonly");
                    hfTradingObjectType.Value = ((int)PRINENOR.Modules.Membershop.Core.Enums.StockManage.Gift.TradingObjectType.Zongbu).ToString();
                }
                else
                {
                    lblInitText.Visible = false;
                }

                // Both lists are loaded only on a first GET, never for AJAX calls or postbacks.
                LoadCategories();

                LoadInClass();
            }
        }

        /* 业务处理相关的方法 */
        private void LoadCategories()
        {
            // Lists only the categories with Normal status, ordered by Category_Code.
            string sqlCondition = "Status='" + (int)DictDataStatus.Normal + "'";
            DataTable dt = GiftCategory.GetDataList(sqlCondition, "Category_Code ASC");
            rpCategories.DataSource = dt;
            rpCategories.DataBind();
        }

        private void LoadInClass()
        {
            // Lists visible classes owned by Membershop or All, ordered by Class_Code.
            string sqlCondition = "IS_Show='1' AND (Owner='" + (int)PRINENOR.Modules.Membershop.Core.Enums.StockManage.Gift.InOutClassOwner.Membershop + "' OR Owner='" + (int)PRINENOR.Modules.Membershop.Core.Enums.StockManage.Gift.InOutClassOwner.All + "')";
            PRINENOR.Modules.Membershop.Core.Business.Gift.InClass objInClassInfo = new PRINENOR.Modules.Membershop.Core.Business.Gift.InClass();
            DataTable dt = objInClassInfo.GetDataList(sqlCondition, "Class_Code ASC");

            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    string classCode = dr["Class_Code"].ToString();
                    string className = dr["Class_Name"].ToString();
                    string tradingObjType = dr["TradingObject_Type"].ToString();
                    // The option value packs the code and the counterpart type, e.g. class 03 with
                    // type 2 gives 03|2; Add splits on | and keeps the part before it.
                    string val = classCode + "|" + tradingObjType;
                    ddlInClass.Items.Add(new ListItem(className, val));
                }
            }
        }

        /// <summary>
        /// 保存入库
        /// </summary>
        /// <param name="billNoList"></param>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        bool Add(out List<string> billNoList, out string errorInfo)
        {
            // The out values are reset first so that every return path, including the early
            // validation returns, leaves them defined.
            billNoList = null;
            errorInfo = string.Empty;
            InBillInfo bill = new InBillInfo();
            try
            {
                string className = Request.Form["hfInClassName"]; //入库类别
                string classCode = string.Empty;
                // When no class name is posted, this is the initial stock-in case, and it uses the
                // fixed class 01.
                if (string.IsNullOrEmpty(className))
                {
                    className = "初始入库";
                    classCode = "01";
                }
                else
                {
                    classCode = Request.Form["ddlInClass"].Split('|')[0];
                }

                string tradingObjType = Request.Form["hfTradingObjectType"];		//往来对象类型

                string toName = string.Empty; //往来单位名称
                string toCode = string.Empty; //往来单位代码
                // The posted counterpart type decides where the name comes from. For supplier,
                // shop or employee, the code is the selected ddlTradingObject value and the name
                // is read from the matching entity. Any other type takes both from the free-text
                // box and its hidden value.
                if (tradingObjType == ((int)PRINENOR.Modules.Membershop.Core.Enums.StockManage.Gift.TradingObjectType.Supplier).ToString("d"))
                {		//供应商
                    toCode = Request.Form["ddlTradingObject"];
                    toName = PRINENOR.BizComponents.SystemBasic.DataInterface.Supplier.GetEntity(toCode).Supplier_Name;
                }
                else if (tradingObjType == ((int)PRINENOR.Modules.Membershop.Core.Enums.StockManage.Gift.TradingObjectType.Membershop).ToString("d"))
                {		//门店
                    toCode = Request.Form["ddlTradingObject"];
                    toName = PRINENOR.BizComponents.SystemBasic.DataInterface.Shop.GetEntity(toCode).Shop_Name;
                }
                else if (tradingObjType == ((int)PRINENOR.Modules.Membershop.Core.Enums.StockManage.Gift.TradingObjectType.Employee).ToString("d"))
                {		//员工
                    toCode = Request.Form["ddlTradingObject"];
                    toName = PRINENOR.BizComponents.SystemBasic.DataInterface.Employee.GetEntity(toCode).Employee_Name;
                }
                else
                {		//其他
                    toName = Request.Form["txtTradingObject"];
                    toCode = Request.Form["txtTradingObject_hiddenValue"];
                }
                // The remark is HTML-encoded before it is stored.
                string remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);//备注

                //>>取明细
                string itemName = Request.Form["hfItemName"];
                string itemCode = Request.Form["hfItemCode"];
                string units = Request.Form["hfUnit"];
                string prices = Request.Form["hfPrice"];
                string quantities = Request.Form["txtQuantity"];
                string amounts = Request.Form["hfAmount"];
                string totalAmountText = Request.Form["hfTotalAmount"];
                string[] itemNameArr = itemName.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries); //no line added: its fields are posted empty
                string[] itemCodeArr = itemCode.Split(',');
                string[] unitArr = units.Split(',');
                string[] priceArr = prices.Split(',');
                string[] quantityArr = quantities.Split(',');
                string[] amountArr = amounts.Split(',');
                List<BillItemInfo> billItems = new List<BillItemInfo>();
                BillItemInfo billItem = null;
                // hfTotalAmount must parse as a decimal, or the whole Add fails through the catch;
                // the bill amount saved is realTotalAmount, summed below.
                decimal totalAmount = decimal.Parse(totalAmountText);
                decimal realTotalAmount = 0;
                // The loop count comes from the item names, and each other field array is read at
                // the same index. Each must have at least as many entries, or an
                // IndexOutOfRangeException is reported by the outer catch.
                for (int i = 0; i < itemNameArr.Length; i++)
                {		//处理如没有到仓库商品表的商品
                    string iName = itemNameArr[i];
                    string iCode = itemCodeArr[i];
                    string unit = unitArr[i];
                    string price = priceArr[i];
                    string quantity = quantityArr[i];
                    string amount = amountArr[i];
                    billItem = new BillItemInfo();
                    billItem.Item_Name = iName;
                    billItem.Item_Code = iCode;
                    // The pinyin input code is optional: if it fails, Input_Code stays unset and
                    // the line is still added.
                    try { billItem.Input_Code = PRINENOR.Utils.CodeChangeHelper.GetPinYinCodeUpper(iName); }
                    catch { } //"中英对照表"配置文件在一些市场项目部署时可能会有配置异常
                    billItem.Unit = unit;
                    billItem.Price = decimal.Parse(price);
                    billItem.Quantity = decimal.Parse(quantity);
                    // The line amount is recomputed from price times quantity rather than taken
                    // from the posted amount, e.g. price 2.50 and quantity 4 give 10.00, which is
                    // added to realTotalAmount.
                    billItem.Amount = billItem.Price * billItem.Quantity;
                    realTotalAmount += billItem.Amount;
                    billItems.Add(billItem);
                }

                // These checks run after the items are parsed, so a parse error is reported before
                // them; the 01| prefix is part of the error text returned to the client.
                if (string.IsNullOrEmpty(toName))
                {
                    errorInfo = "01|往来单位不能为空!";
                    return false;
                }

                if (billItems.Count == 0)
                {
                    errorInfo = "01|入库商品清单不能为空!";
                    return false;
                }

                // Fields this page does not collect are stored as empty strings; the counterpart
                // goes into the Supplier_* fields whatever its type.
                bill.Out_Bill_No = "";
                bill.Invoice_No = "";
                bill.Storage_Code = "";
                bill.Storage_Name = "";
                bill.In_Class_Code = classCode;
                bill.In_Class_Name = className;
                bill.Supplier_Code = toCode;
                bill.Supplier_Name = toName;
                bill.Supplier_Type = tradingObjType;
                //针对门店，Register_Code/Register_Name存储 收货人id/名称  |  Operator存储操作员id  | *_Date存在 日期  | Remark记录操作备注
                bill.Register_Code = EmployeeID;
                bill.Register_Name = EmployeeName;
                bill.Register_Date = DateTime.Now;
                // The current employee is recorded as both registrant and checker, and Status is
                // Checked, so the bill is saved already checked rather than as a draft.
                bill.Checker_Code = EmployeeID; //审核人编码
                bill.Checker_Name = EmployeeName; //审核人姓名
                bill.Check_Date = DateTime.Now; //审核日期
                bill.Bill_Amount = realTotalAmount; //单据金额
                bill.Print_Count = 0; //打印次数
                // A bill that has never been printed has print count 0 and DateHelper.NULL_DATE as
                // its last print date.
                bill.Last_Print_Date = DateHelper.NULL_DATE; //最近一次打印日期
                bill.Last_Print_Operator = string.Empty; //最近一次打印操作员ID
                bill.Status = ((int)BillStatus.Checked).ToString("d"); //状态：草稿、已审核
                bill.Remark = remark;
                bill.Shop_Code = ShopCode;
                bill.Shop_Name = ShopName;
                bill.Items = billItems;
            }
            catch (Exception ex)
            {
                // This prefix marks a failure while reading or checking the form, which keeps it
                // distinct from the save-stage prefix below.
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                // 执行处理，保存数据到数据库
                string alterContent = null;
                // Saves the bill and returns its numbers through billNoList; on failure the
                // returned alterContent becomes the error text.
                bool addResult = new PRINENOR.Modules.Membershop.Core.Business.Gift.InBill().Add_AutoSplitBill(bill, SystemConfig, out billNoList, out alterContent);
                if (addResult)
                {
                    return true;
                }

                errorInfo = alterContent;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion
    }
}
