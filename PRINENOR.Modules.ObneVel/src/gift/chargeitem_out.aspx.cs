/*
 * Handles direct stock-out of charge items. With act=add it turns the posted form into an out bill
 * and saves it; otherwise it only shows a fresh bill number on first load. Add reads the header
 * fields and several comma-separated parallel lists, builds one BillItemInfo per position,
 * validates, fills an OutBillInfo and passes it to OutBill.Add_AutoSplitBill. The saved bill
 * numbers come back through Add's out list. Page_Load then replies with plain text "ok|" plus
 * those numbers, or passes the error text to ResponseError.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.gift {

	/// <summary>
	/// 创建时间：2008-12-23
	/// 文件名: chargeitem_out
	/// 功能描述:收费项目直接出库
	/// </summary>
	public partial class chargeitem_out : BasePage_Edit {

		protected void Page_Load(object sender, EventArgs e) {
			string act = Request.QueryString["act"];
			
			if (!String.IsNullOrEmpty(act)) {

				act = act.ToLower();

				bool ok = false;
				List<string> billNoList = null;
				string errorInfo = null;

				// Only "add" is handled. Any other non-empty act leaves ok false and errorInfo
				// null, so the unknown-parameter message below is used.
				switch(act) {

					case "add":
						ok = Add(out billNoList, out errorInfo);
						break;
				}

				// billNoList is read only on success. The save can return several numbers, which
				// are joined, so ["A","B"] gives the reply "ok|A,B".
				if (ok) {
					// 当处理没有发生错误时
					
					// 将新生成的单号连接成逗号分隔的字符串
					string billNos = String.Join(",", billNoList.ToArray());

					// 返回成功
					Response.Write("ok|" + billNos);
					// Response.End stops the page here, so nothing else is appended to the
					// plain-text reply.
					Response.End();
				}
				else {
					// 当处理有错误时，
					
					if (String.IsNullOrEmpty(errorInfo))
						errorInfo = "未知的参数值：act=" + act;
					
					this.ResponseError(errorInfo);
				}
			}
			else {
				// 当没有指定操作参数时
				
				if (!this.Page.IsPostBack) {
					// 初始化单据单号

					BillNoHelper helper = new BillNoHelper();
					// The number is only displayed. Add never reads lblBillNo; the numbers
					// actually used come back from the save call.
					string newBillNo = helper.GetNewBillNo(this.ShopCode, "2", this.SystemConfig);
					lblBillNo.Text = newBillNo;
				}
			}
		}

		/// <summary>
		/// Returns true only when the save call succeeds. Every earlier failure returns false with
		/// a message, and validation messages carry a "01|" prefix.
		/// </summary>
		bool Add(out List<string> billNoList, out string errorInfo) {

			billNoList = null;
			errorInfo = string.Empty;

			#region 表单赋值
			OutBillInfo editEntity = new OutBillInfo();

			try {
				string outClassName = Request.Form["txtOutClass"];	//出库分类(名称)
				string sClassCode = Request.Form["txtOutClass_hiddenValue"];	//出库分类(代码)

				string receiverName = Request.Form["txtSupplier"];  //收货对象(名称)
				string receiverCode = Request.Form["txtSupplier_hiddenValue"];  //收货对象(代码)

				string remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);	//备注信息

				//收货对象类型
				string receiverType = "";
				// The receiver type follows the class code. "02", the return-to-factory class,
				// maps to Supplier and every other code maps to Other.
				if (sClassCode == "02")
					receiverType = ((int)ChargeItemSupplierType.Supplier).ToString("d");
				else
					receiverType = ((int)ChargeItemSupplierType.Other).ToString("d");
				#endregion

				#region 解析礼品清单
				string itemName = Request.Form["hfItemName"] ?? string.Empty;		//礼品名称
				string itemCode = Request.Form["hfItemCode"] ?? string.Empty;		//礼品代码
				string unit = Request.Form["hfUnit"] ?? string.Empty;	            //单位
				string price = Request.Form["txtPrice"] ?? string.Empty;			//单价
				string quantity = Request.Form["txtQuantity"] ?? string.Empty;		//出库数量
				string amount = Request.Form["hfAmount"] ?? string.Empty;					//总金额
				string groupAmt = Request.Form["hfTotalAmount"];	//出库总金额

				// Only the name list drops empty entries. The other lists are indexed by the same
				// position, so the i-th entry of each forms one row. For example, hfItemName
				// "Pen,Cup", txtPrice "2.5,10" and txtQuantity "4,1" give two rows. A shorter list
				// throws IndexOutOfRangeException, which the catch below reports.
				string[] itemNameArr = itemName.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				string[] itemCodeArr = itemCode.Split(',');
				string[] unitArr = unit.Split(',');
				string[] priceArr = price.Split(',');
				string[] quantityArr = quantity.Split(',');
				string[] amountArr = amount.Split(',');

				List<BillItemInfo> itemList = new List<BillItemInfo>();
				BillItemInfo itemEntity = null;

				#endregion
				
				// A missing or non-numeric hfTotalAmount throws here and ends up in the catch
				// below.
				decimal groupAmount = decimal.Parse(groupAmt);
				decimal totalAmountCalculate = 0;

				for (int i = 0; i < itemNameArr.Length; i++)
				{

					string rowItemName = itemNameArr[i];
					string rowItemCode = itemCodeArr[i];
					string rowUnit = unitArr[i];
					string rowPrice = priceArr[i];
					string rowQuantity = quantityArr[i];
					string rowAmount = amountArr[i];

					itemEntity = new BillItemInfo();
					itemEntity.Item_Name = rowItemName;
					itemEntity.Item_Code = rowItemCode;

					try
					{
						// A failure to build the pinyin code is swallowed, so the row is still
						// saved, only without Input_Code.
						itemEntity.Input_Code = CodeChangeHelper.GetPinYinCodeUpper(rowItemName);
					}
					catch { }

					itemEntity.Unit = rowUnit;
					itemEntity.Price = decimal.Parse(rowPrice);
					itemEntity.Quantity = decimal.Parse(rowQuantity);
					// The amount is recomputed on the server, for example 2.5 × 4 = 10.0, and
					// summed into the bill total.
					itemEntity.Amount = itemEntity.Price * itemEntity.Quantity;

					totalAmountCalculate += itemEntity.Amount;

					itemList.Add(itemEntity);
				}
			
				#region 业务验证

				// These checks run after parsing, so a malformed number is reported before any
				// missing field. An empty class code or "-9999" is rejected.
				if (String.IsNullOrEmpty(sClassCode) || sClassCode == "-9999") {
					errorInfo = "01|出库分类不能为空，并且必须从列表中选择!";
					return false;
				}

				if (sClassCode == "02") {
					// 当选择’返厂出库‘时
					
					if (String.IsNullOrEmpty(receiverCode) || receiverCode == "-9999") {
						errorInfo = "01|当出库类型为‘返厂出库’时，收货对象不能为空并且必须从列表中选择!";
						return false;
					}
				}
				else {
					// 当为其它时，
					
					if (String.IsNullOrEmpty(receiverName)) {
						errorInfo = "01|收货对象不能为空!";
						return false;
					}
				}

				// The list is empty when hfItemName is empty or holds only commas.
				if (itemList.Count == 0) {
					errorInfo = "01|出库礼品清单不能为空!";
					return false;
				}
				#endregion

				#region 对实体赋值
				editEntity.In_Bill_No = "";
				editEntity.Storage_Code = "";
				editEntity.Storage_Name = "";
				editEntity.Out_Class_Code = sClassCode;
				editEntity.Out_Class_Name = outClassName;

				editEntity.Receiver_Code = receiverCode;
				editEntity.Receiver_Name = receiverName;
				editEntity.Receiver_Type = receiverType;

				editEntity.Register_Code = this.EmployeeID;
				editEntity.Register_Name = this.EmployeeName;
				editEntity.Register_Date = DateTime.Now;

				// The checker is the same employee as the registrant and the status is set to
				// Checked, so the bill is saved as already checked.
				editEntity.Checker_Code = this.EmployeeID;
				editEntity.Checker_Name = this.EmployeeName;
				editEntity.Check_Date = DateTime.Now;

				// The bill amount is the server-side sum of the rows, not the posted total.
				editEntity.Bill_Amount = totalAmountCalculate;
				editEntity.Print_Count = 0;
				editEntity.Last_Print_Date = DateHelper.NULL_DATE;
				editEntity.Status = ((int)ChargeItemBillStatus.Checked).ToString("d");
				editEntity.Remark = remark;
				editEntity.Shop_Code = this.ShopCode;
				editEntity.Shop_Name = this.ShopName;

				editEntity.Items = itemList;
				#endregion
			
			}
			catch(Exception ex){
				errorInfo = "数据赋值及校验失败：" + ex.Message;
				return false;
			}

			try {
				string result = null;

				// On false, the result text from the save becomes errorInfo.
				if (new OutBill().Add_AutoSplitBill(editEntity, this.SystemConfig, out billNoList, out result) == true) {
					//保存成功
					return true;
				}
				else {
                    //保存失败
                    errorInfo = result;
					return false;
				}
			}
			catch (Exception ex) {
				errorInfo = "执行处理时发生异常：" + ex.Message;
				return false;
			}
		}
	}
}
