/*
 * Handles a gift stock-in bill page in two modes. A request that carries an act query value gets a
 * short text reply. Otherwise the page shows a newly issued bill number, and it hides the action
 * bar and disables item entry while the shop's gift stock initialization is unfinished. For
 * act=add, Add reads the posted header fields and the comma-separated item columns and validates
 * them. It then builds an InBillInfo with its item list and hands it to InBill.Add_AutoSplitBill,
 * whose bill numbers go back to the client as "ok|" followed by the numbers joined with commas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Business;

using SystemInfo = PRINENOR.FX.Core.SystemInfo;
namespace PRINENOR.Modules.ObneVel.gift
{
	public partial class chargeitem_in : BasePage_Edit
	{
		protected void Page_Load(object sender, EventArgs e)
		{
			// The gift book user control is given the current shop before either mode runs.
			uc_gift_book1.ShopCode = ShopCode;
			string act = Request.QueryString["act"];
			if (!string.IsNullOrEmpty(act))
			{
				// Lower-casing makes the act match case-insensitive, so "ADD" and "Add" both reach
				// the add case.
				act = act.ToLower();
				bool blResult = false;
                List<string> billNoList = null;
				string result = null;

				switch (act)
				{
					case "add":
						blResult = Add(out billNoList, out result);
						if (blResult)
						{
							var strBillNos = string.Join(",", billNoList.ToArray());
							// On success the reply lists the saved bill numbers, so two bills A
							// and B give "ok|A,B". Response.End stops the request here, so the
							// shared ResponseOk below is not reached after a successful add.
							Response.Write("ok|" + strBillNos);
							Response.End();
						}
						break;

				}

				if (blResult)
                    ResponseOk();
				else
				{
					// An act that matches no case leaves result null, so the client gets the
					// unknown-parameter message that names the act; a failed add keeps the message
					// that Add produced.
					if (string.IsNullOrEmpty(result))
						result = "未知的参数值：act=" + act;
					ResponseError(result);
				}
			}
			else//没有act参数,则为页面访问处理流程
			{
				// This runs only on the first load, so a postback keeps the bill number already
				// shown.
				if (!Page.IsPostBack)
				{
					BillNoHelper billNoHelper = new BillNoHelper();
					string billNo = billNoHelper.GetNewBillNo(ShopCode, "1", SystemConfig);
					this.lblBillNo.Text = billNo;

					bool isInit = false;
					// Entry on this page needs a finished stock initialization; until then the
					// page stays read-only and shows the red note.
					new Stock().CheckStockInitStatus(ShopCode, out isInit);
					if (!isInit)
					{
						this.divActBar.Visible = false;
						this.txtItemName.Enabled = false;
						lblNote.Text = "礼品库存初始化尚未完成，请先完成库存初始化";
						lblNote.ForeColor = System.Drawing.Color.Red;
					}

				}
			}

		}


		#region 编辑数据处理方法

		/// <summary>
		/// 新增
		/// </summary>
		private bool Add(out List<string> billNoList, out string errorInfo)
		{
            // Both outputs are assigned first so that every return path leaves them set;
            // billNoList stays null unless the save succeeds.
            billNoList = null;
			errorInfo = string.Empty;

			//登记功能限制
			if (SystemInfo.SoftInfo.SoftLevel == "1" || SystemInfo.SoftInfo.SoftLevel == "2")//实例版、演示版
			{
				// Restricted software levels are refused before any form data is read, with a
				// message the base page builds from the level name.
				errorInfo = base.GetSoftFunctionLimitNoteMsg(SystemInfo.SoftInfo.SoftLevelName);
				return false;
			}

			InBillInfo newBill = new InBillInfo();

			try
			{
				string InClassName = Request.Form["txtInClass"];
				string InClassCode = Request.Form["txtInClass_hiddenValue"];
				string SupplierName = Request.Form["txtSupplier"];
				string SupplierCode = Request.Form["txtSupplier_hiddenValue"];
				string Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);
                var dealingUnitType = "";
                // Only class code "02" marks the counterparty as a supplier; every other class is
                // recorded with the Other supplier type.
                if(InClassCode == "02")
				    dealingUnitType = ((int)ChargeItemSupplierType.Supplier).ToString("d");
                else
                    dealingUnitType = ((int)ChargeItemSupplierType.Other).ToString("d");

				#region 入库清单数据校验和赋值

				//no row listed: none of its fields is posted
				//商品名称
                String itemNames = Request.Form["hfItemName"] ?? string.Empty;
				//商品代码
                String itemCodes = Request.Form["hfItemCode"] ?? string.Empty;
				//单位
                String units = Request.Form["hfUnit"] ?? string.Empty;
				//入库价
                String prices = Request.Form["txtPrice"] ?? string.Empty;
				//入库量
                String quantitys = Request.Form["txtQuantity"] ?? string.Empty;
				//入库金额
                String amounts = Request.Form["hfAmount"] ?? string.Empty;
				
				//入库金额合计
				string strTotalAmount = Request.Form["hfTotalAmount"];

                // The row count comes from the name column alone, and each other column is read at
                // the same index. A shorter column throws IndexOutOfRangeException, which the
                // outer catch reports as a validation failure. An empty posted list gives zero
                // rows.
                string[] itemNameArr = itemNames.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] itemCodeArr = itemCodes.Split(',');
                string[] unitArr = units.Split(',');
                string[] priceArr = prices.Split(',');
                string[] qtyArr = quantitys.Split(',');
                string[] amountArr = amounts.Split(',');

                List<BillItemInfo> list = new List<BillItemInfo>();
                BillItemInfo model = null;

				// The parsed total is not kept: a missing or non-numeric hfTotalAmount throws here
				// and ends in the outer catch, and the bill amount is summed from the rows
				// instead.
				decimal.Parse(strTotalAmount);
				decimal sumAmount = 0;

                for (int i = 0; i < itemNameArr.Length; i++)
                {
                    string itemName = itemNameArr[i];
                    string itemCode = itemCodeArr[i];
                    string unit = unitArr[i];
                    string price = priceArr[i];
                    string qty = qtyArr[i];
                    string amount = amountArr[i];

                    model = new BillItemInfo();
                    model.Item_Name = itemName;
                    model.Item_Code = itemCode;
					try
					{
						// If the upper-case pinyin input code cannot be derived, the failure is
						// ignored and Input_Code stays unset for that row.
						model.Input_Code = CodeChangeHelper.GetPinYinCodeUpper(itemName);
					}
					catch
					{ }
                    model.Unit = unit;
                    model.Price = decimal.Parse(price);
                    model.Quantity = decimal.Parse(qty);
                    // The posted amount column is not read. Each row amount is recomputed, so
                    // price 12.5 and quantity 4 give 50, which is then added to sumAmount.
                    model.Amount = model.Price * model.Quantity;
					sumAmount += model.Amount;

                    list.Add(model);
                }

				#endregion//入库清单数据校验和赋值

				#region 入库单基本数据校验

				// Header checks run after the rows are parsed, so a malformed number in a row is
				// reported before a missing class or supplier. "-9999" is handled the same way as
				// no selection.
				if (string.IsNullOrEmpty(InClassCode) || InClassCode == "-9999")
				{
					errorInfo = "01|入库分类不能为空，并且必须从列表中选择!";
					return false;
				}
				// Class "02" needs a supplier picked from the list, which provides its code; other
				// classes only need a typed supplier name.
				if (InClassCode == "02")
				{
					if (string.IsNullOrEmpty(SupplierCode) || SupplierCode == "-9999")
					{
						errorInfo = "01|当入库类型为‘采购入库’时，供货对象不能为空并且必须从列表中选择!";
						return false;
					}
				}
				else
				{
					if (string.IsNullOrEmpty(SupplierName))
					{
						errorInfo = "01|供货对象不能为空!";
						return false;
					}
				}
                if (list.Count == 0)
				{
					errorInfo = "01|入库礼品清单不能为空!";
					return false;
				}

				#endregion//入库单基本数据校验

				newBill.Out_Bill_No = "";
				newBill.Invoice_No = "";
				newBill.Storage_Code = "";
				newBill.Storage_Name = "";
				newBill.In_Class_Code = InClassCode;
				newBill.In_Class_Name = InClassName;
				newBill.Supplier_Code = SupplierCode;
				newBill.Supplier_Name = SupplierName;
                newBill.Supplier_Type = dealingUnitType;

				// The current employee is recorded as both registrar and checker, each stamped
				// with the current time.
				newBill.Register_Code = EmployeeID;
				newBill.Register_Name = EmployeeName;
				newBill.Register_Date = DateTime.Now;

				newBill.Checker_Code = EmployeeID;
				newBill.Checker_Name = EmployeeName;
				newBill.Check_Date = DateTime.Now;

                newBill.Bill_Amount = sumAmount;
				newBill.Print_Count = 0;
				// The bill starts unprinted, with the library's null date as its last print date,
				// and in NewBill status.
				newBill.Last_Print_Date = DateHelper.NULL_DATE;
				newBill.Status = ((int)ChargeItemBillStatus.NewBill).ToString("d");
				newBill.Remark = Remark;
				newBill.Shop_Code = ShopCode;
				newBill.Shop_Name = ShopName;
				newBill.Items = list;

			}
			catch (Exception ex)
			{
				errorInfo = "数据赋值及校验失败：" + ex.Message;
				return false;
			}


			// Saving has its own try block, so its errors get a different message prefix from
			// assignment and validation errors.
			try
			{
				string result = null;

				bool blEx = true;
				// On success Add_AutoSplitBill fills billNoList, which Page_Load joins into the
				// reply; on failure its result text becomes errorInfo.
				blEx = new InBill().Add_AutoSplitBill(newBill, SystemConfig, out billNoList, out result);
				if (blEx)
				{
					return true;
				}
				else
				{
					errorInfo = result;
					return false;
				}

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
