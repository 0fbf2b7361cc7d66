/*
 * Serves a mobile page for recording gift stock-outs for the current shop. A first GET fills the
 * gift category repeater and the stock-out class list, whose option values pack the class code and
 * the counterpart type. A post with act=add runs Add, which reads the counterpart and the
 * comma-separated item fields and recomputes each line amount. It then saves an already-checked
 * OutBillInfo through OutBill.Add_AutoSplitBill. The reply is ok| with the bill numbers, or an
 * error through ResponseError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web;
using System.Reflection.Emit;
using PRINENOR.Utils;
using PRINENOR.Controls;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage.Gift;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage.Product;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.Business.Gift;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;

namespace PRINENOR.Modules.MembershopMobile.gift
{
  public class gift_out : BasePage_Admin
  {
    #region 控件

    protected System.Web.UI.HtmlControls.HtmlForm Form1;
    protected System.Web.UI.WebControls.Repeater rpCategories;
    protected System.Web.UI.WebControls.DropDownList ddlOutClass;
    protected System.Web.UI.WebControls.DropDownList ddlTradingObject;
    protected PRINENOR.Controls.TextBox txtTradingObject;
    protected System.Web.UI.WebControls.HiddenField txtTradingObject_hiddenValue;
    protected PRINENOR.Controls.TextBox txtRemark;
    protected PRINENOR.Controls.TextBox txtQuantity2;
    protected PRINENOR.Controls.TextBox txtPrice2;
    protected PRINENOR.Controls.TextBox txtPriceEditor;
    protected PRINENOR.Controls.TextBox txtQuantityEditor;

    #endregion

    #region 页面加载

    protected void Page_Load(object sender, EventArgs e)
    {
      string act = Request.QueryString["act"];
      // Any act makes this an AJAX call, and both branches below return, so the page set-up never
      // runs for it.
      if (!string.IsNullOrEmpty(act))
      {
					// 处理AJAX请求
					bool ifSuccess = false;
					List<string> billNoList = null;
					string invokeErrorInfo = null;
					switch (act)
					{
						#region add
						case "add":
							// Add fills billNoList only when it returns true.
							ifSuccess = Add(out billNoList, out invokeErrorInfo);
							break;
						#endregion

						default:
							break;
					}

					if (ifSuccess)
					{
						// Bill numbers are joined with commas after ok|, e.g. two numbers A and B
						// give ok|A,B.
						string theBillNos = string.Join(",", billNoList.ToArray());
						Response.Write("ok|" + theBillNos);
						this.Response.End();
						return;
					}
					else
					{
						// An unknown act leaves the message null, so the error names the act
						// instead.
						if (string.IsNullOrEmpty(invokeErrorInfo))
						{
							invokeErrorInfo = "未知的参数值：act=" + act;
						}
						ResponseError(invokeErrorInfo);
						return;
					}
				}

			//--------------------------------------------------------
			//****** 加载页面数据 ******
			if (!Page.IsPostBack)
			{
				//1、加载储值礼品类别
				LoadCategories();

				//2、加载出库类别
				LoadOutClass();
			}
		}

		/// <summary>
		/// 加载储值礼品类别
		/// </summary>
		private void LoadCategories()
		{
			//****** 1、初始化变量 ******
			//查询条件
			string sqlCondition = "Status='" + ((int)DictDataStatus.Normal).ToString() + "'";

			//2、加载类别
			DataTable categoryList = GiftCategory.GetDataList(sqlCondition, "Category_Code ASC");

			// Binds only the categories with Normal status, ordered by Category_Code.
			rpCategories.DataSource = categoryList;
			rpCategories.DataBind();
		}
		
		private void LoadOutClass()
		{
			//****** 1、初始化变量 ******
			//查询条件
			string sqlCondition = "IS_Show='1' AND (Owner='" + ((int)PRINENOR.Modules.Membershop.Core.Enums.StockManage.Gift.InOutClassOwner.Membershop).ToString()
				+ "' OR Owner='" + ((int)PRINENOR.Modules.Membershop.Core.Enums.StockManage.Gift.InOutClassOwner.All).ToString() + "')";

			//2、加载类别
			PRINENOR.Modules.Membershop.Core.Business.Gift.OutClass outClassBll = new PRINENOR.Modules.Membershop.Core.Business.Gift.OutClass();
			// Uses the same owner filter as the stock-in page: visible classes owned by Membershop
			// or All.
			DataTable outClasses = outClassBll.GetDataList(sqlCondition, "Class_Code ASC");

			if (outClasses != null && outClasses.Rows.Count > 0)
			{
				foreach (DataRow row in outClasses.Rows)
				{
					string outClassCode = row["Class_Code"].ToString();
					string outClassName = row["Class_Name"].ToString();
					string tradingObjectType = row["TradingObject_Type"].ToString();

					// The option value is code|type, e.g. 05|3; Add keeps only the part before |.
					string val = outClassCode + "|" + tradingObjectType;
					this.ddlOutClass.Items.Add(new System.Web.UI.WebControls.ListItem(outClassName, val));
				}
			}
		}

    #endregion

		#region 数据处理

		private bool Add(out List<string> billNoList, out string errorInfo)
		{
			// The out values are set first so that every early return leaves them defined.
			billNoList = null;
			errorInfo = string.Empty;

			//****** 1、赋值 ******
			OutBillInfo bill = new OutBillInfo();
			try
			{
				//---------------------------------------
				//出库类别
				string outClassName = Request.Form["hfOutClassName"];
				// Unlike stock-in, there is no default class: a missing ddlOutClass value throws
				// on Split, and the catch reports it.
				string outClassCode = Request.Form["ddlOutClass"].Split('|')[0];

				//往来单位
				string tradingObjectType = Request.Form["hfTradingObjectType"];
				// The counterpart type picks the source. Supplier, shop and employee codes come
				// from ddlTradingObject, with the name read from the matching entity. Any other
				// type uses the typed name and its hidden code.
				string tradingObjectName = string.Empty;
				string tradingObjectCode = string.Empty;

				//经销商
				if (tradingObjectType == ((int)PRINENOR.Modules.Membershop.Core.Enums.StockManage.Gift.TradingObjectType.Supplier).ToString())
				{
					tradingObjectCode = Request.Form["ddlTradingObject"];
					tradingObjectName = PRINENOR.BizComponents.SystemBasic.DataInterface.Supplier.GetEntity(tradingObjectCode).Supplier_Name;
				}

				//门店
				else if (tradingObjectType == ((int)PRINENOR.Modules.Membershop.Core.Enums.StockManage.Gift.TradingObjectType.Membershop).ToString())
				{
					tradingObjectCode = Request.Form["ddlTradingObject"];
					tradingObjectName = PRINENOR.BizComponents.SystemBasic.DataInterface.Shop.GetEntity(tradingObjectCode).Shop_Name;
				}

				//职员
				else if (tradingObjectType == ((int)PRINENOR.Modules.Membershop.Core.Enums.StockManage.Gift.TradingObjectType.Employee).ToString())
				{
					tradingObjectCode = Request.Form["ddlTradingObject"];
					tradingObjectName = Employee.GetEntity(tradingObjectCode).Employee_Name;
				}

				//直接输入
				else
				{
					tradingObjectName = Request.Form["txtTradingObject"];
					tradingObjectCode = Request.Form["txtTradingObject_hiddenValue"];
				}

				// The remark is HTML-encoded before it is stored.
				string remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);

				//出库礼品清单
				string itemNames = Request.Form["hfItemName"];
				string itemCodes = Request.Form["hfItemCode"];
				string units = Request.Form["hfUnit"];
				string prices = Request.Form["hfPrice"];
				string quantitys = Request.Form["txtQuantity"];
				string amounts = Request.Form["hfAmount"];
				string theTotalAmount = Request.Form["hfTotalAmount"];

				// Unlike stock-in, empty names are kept, and every other array is read at the same
				// position as the names. Each must have at least as many entries as the names, or
				// the index throws and the catch reports it.
				string[] itemNameArray = itemNames.Split(',');
				string[] itemCodeArray = itemCodes.Split(',');
				string[] unitArray = units.Split(',');
				string[] priceArray = prices.Split(',');
				string[] quantityArray = quantitys.Split(',');
				string[] amountArray = amounts.Split(',');
				List<BillItemInfo> itemList = new List<BillItemInfo>();
				BillItemInfo item = null;
				// hfTotalAmount must parse as a decimal, or Add fails through the catch; the
				// stored amount is the recomputed realTotalAmount.
				decimal totalAmountNow = decimal.Parse(theTotalAmount);
				decimal realTotalAmount = 0.00M;
				for (int i = 0; i < itemNameArray.Length; i++)
				{
          string giftName = itemNameArray[i];
					string giftCode = itemCodeArray[i];
					string unit = unitArray[i];
					string price = priceArray[i];
					string quantity = quantityArray[i];
					string amount = amountArray[i];

          item = new BillItemInfo();
					item.Item_Name = giftName;
					item.Item_Code = giftCode;
          // If the pinyin code fails, Input_Code stays unset but the line is still kept.
          try
          {
            item.Input_Code = CodeChangeHelper.GetPinYinCodeUpper(giftName);
          }
          catch
          {
          }
					item.Unit = unit;
					item.Price = decimal.Parse(price);
					item.Quantity = decimal.Parse(quantity);
					// Line amounts come from price times quantity, e.g. 3 at 1.20 gives 3.60, and
					// each is summed into realTotalAmount.
					item.Amount = item.Price * item.Quantity;

					realTotalAmount += item.Amount;
          
					itemList.Add(item);
        }

        //---------------------------------------
				//校验字段输入
				if (string.IsNullOrEmpty(tradingObjectName))
				{
					// Errors carry a 01| prefix as part of the text sent back to the client.
					errorInfo = "01|往来单位不能为空!";
					return false;
				}

				if (itemList.Count == 0)
				{
					errorInfo = "01|出库礼品清单不能为空!";
					return false;
				}

				// The stock-in link and storage fields are not collected here and are stored
				// empty; the counterpart goes into the Receiver_* fields.
				bill.In_Bill_No = "";
				bill.Storage_Code = "";
				bill.Storage_Name = "";

				bill.Out_Class_Code = outClassCode;
				bill.Out_Class_Name = outClassName;

				bill.Receiver_Code = tradingObjectCode;
				bill.Receiver_Name = tradingObjectName;
				bill.Receiver_Type = tradingObjectType;

				bill.Register_Code = EmployeeID;
				bill.Register_Name = EmployeeName;
				bill.Register_Date = DateTime.Now;
				// The current employee is both registrant and checker, and Status is Checked, so
				// the bill is saved already checked.
				bill.Checker_Code = EmployeeID;
				bill.Checker_Name = EmployeeName;
				bill.Check_Date = DateTime.Now;

				bill.Bill_Amount = realTotalAmount;
				bill.Print_Count = 0;
				// A bill that has never been printed has print count 0 and DateHelper.NULL_DATE as
				// its last print date.
				bill.Last_Print_Date = DateHelper.NULL_DATE;
				bill.Last_Print_Operator = string.Empty;
				bill.Status = ((int)BillStatus.Checked).ToString();
				bill.Remark = remark;
				bill.Shop_Code = ShopCode;
				bill.Shop_Name = ShopName;

				bill.Items = itemList;
			}
			catch (Exception exc)
			{
				// This prefix marks a failure while reading or checking the form, which keeps it
				// distinct from the save-stage prefix below.
				errorInfo = "数据赋值及校验失败：" + exc.Message;
				return false;
			}

			//****** 2、执行逻辑 ******
			try
			{
				string invokeErrorInfo = null;
				// Saves the bill and returns its numbers through billNoList; on failure the
				// returned message becomes errorInfo.
				bool ifOk = new OutBill().Add_AutoSplitBill(bill, base.SystemConfig, out billNoList, out invokeErrorInfo);

				if (ifOk)
				{
					return true;
				}
				else
				{
					//处理失败
					errorInfo = invokeErrorInfo;
					return false;
				}

			}
			catch (Exception exc)
			{
				errorInfo = "执行处理时发生异常：" + exc.Message;
				return false;
			}
		}

		#endregion
	}
}
