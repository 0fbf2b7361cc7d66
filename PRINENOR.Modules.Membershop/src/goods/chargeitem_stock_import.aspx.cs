/*
 * Lets a shop upload an Excel sheet of item names and stock quantities, check it row by row, and
 * then post the accepted rows as one checked initial stock-in bill. The check handler saves the
 * upload under a timestamped name in the data-import folder and keeps that path in view state. It
 * enables the import button only when every row passes. The import handler re-reads the same saved
 * file from the stored path rather than from the upload control. Rows skipped during import go
 * into an error table in session, which the error-list page binds, so a check must come before an
 * import on the same page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using System.Globalization;
using System.Collections.Generic;
using PRINENOR.Modules.Membershop.Core.Models.Goods;
using System.Linq;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage.Product;

namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_stock_import : BasePage_Edit
    {
        /// <summary>
        /// Path of the saved Excel file, kept in view state so it survives the postback between the
        /// check click and the import click. The getter calls ToString on the stored value, which
        /// is why Page_Load seeds it with an empty string on the first request.
        /// </summary>
        private string FilePhyPath {
            get { return this.ViewState["FilePhyPath"].ToString(); }
            set { this.ViewState["FilePhyPath"] = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                FilePhyPath = "";
                // Import stays disabled until a check passes; ClearCheckErrorInfo is the only
                // place in this page that enables it again.
                btnSubmit.Enabled = false;
            }
        }

        /// <summary>
        /// 校验Excel数据
        /// </summary>
        protected void btnCheckData_Click(object sender, EventArgs e)
        {
            string fileName = fuFile.PostedFile.FileName;
            // Stops before saving anything when no file was chosen in the upload control.
            if (fileName == "" || fileName == null)
            {
                JsHelper2013.Alert(this.ClientScript, this, "请选择好Excel数据文件！");
                return;
            }
            string[] allowExtensions = { "xls", "xlsx" };
            // Keeps the text after the last dot, so "stock.XLSX" gives "xlsx" once lowercased; a
            // name with no dot gives LastIndexOf -1, removes nothing and leaves the whole name,
            // which then fails the extension test.
            string fileExtension = fileName.Remove(0, fileName.LastIndexOf(".") + 1);//扩展名
            fileExtension = fileExtension.ToLower();
            if (Array.IndexOf(allowExtensions, fileExtension) == -1)
            {
                JsHelper2013.Alert(this.ClientScript, this, "文件格式错误，Excel数据文件的扩展名应为.xls或.xlsx！");
                return;
            }

            // The stored name is the local time as a fourteen-digit year-to-second stamp followed
            // by the original extension.
            string excelFileName = DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + "." + fileExtension;
            string filePhysicalPath = "";
            string dataImportFolderPhyPath;//数据文件物理目录
            try
            {
                // The import folder is created on demand before the file is written into it.
                dataImportFolderPhyPath = ResourceConfig.GetDataImportResourcePhyRootFolder();
                if (!System.IO.Directory.Exists(dataImportFolderPhyPath))
                {
                    System.IO.Directory.CreateDirectory(dataImportFolderPhyPath);
                }
                filePhysicalPath = dataImportFolderPhyPath + "\\" + excelFileName;
                fuFile.PostedFile.SaveAs(filePhysicalPath);//保存Excel文件
                // The path is recorded only after SaveAs returns, so the import handler reads back
                // exactly the file saved here.
                FilePhyPath = filePhysicalPath;
            }
            catch (Exception ex)
            {
                // An upload failure is only shown in the note row; the method carries on to the
                // load step.
                tr_note.Visible = true;
                lblNote.Text = "上传失败：" + ex.Message;
            }

            //加载Excel数据
            DataTable dt = null;
            try
            {
                dt = ExcelHelper.LoadExcelFileToDataTable(filePhysicalPath);
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;
                lblNote.Text = "加载Excel数据时发生异常：" + ex.Message;
            }

            try
            {
                // An empty table only sets a warning. With zero rows the loop below is skipped and
                // ClearCheckErrorInfo then clears this warning and enables import. A null table
                // makes dt.Rows throw, which the catch at the end handles by disabling import.
                if (dt == null || dt.Rows.Count == 0)
                {
                    tr_note.Visible = true;
                    lblNote.Text = "数据文件中内容为空！";
                    //未做return操作，仅当做警告告诉用户
                }

                //商品字典对象
                PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem businessChargeItem = new Core.Business.Basic.ChargeItem();
                // Checking matches names against the same items as the import: shop "000" and the
                // current shop.
                DataTable itemDict = businessChargeItem.GetDataList(string.Format("Shop_Code='000' OR Shop_Code='{0}'", this.ShopCode), "RID ASC");

                int rowNo = 1;//行号（从1开始）
                // Validation stops at the first failing row: every failure calls
                // ShowCheckErrorInfo and returns, so a check reports at most one error.
                foreach (DataRow dataRow in dt.Rows)
                {
                    rowNo++;//实际行号至少从2开始，因第一行为标题
                    //品名
                    string itemName = dataRow["品名"].ToString();

                    //库存数量
                    string stockQuantity = dataRow["库存数量"].ToString();

                    if (String.IsNullOrEmpty(itemName))
                    {
                        ShowCheckErrorInfo(rowNo, "品名不能为空！");
                        return;
                    }
                    bool bContainsItem = false;
                    // Linear scan of the dictionary with an exact, case-sensitive name comparison;
                    // the first match ends the scan.
                    foreach (DataRow itemRow in itemDict.Rows)
                    {
                        if (itemName == itemRow["Item_Name"].ToString())
                        {
                            bContainsItem = true;
                            break;
                        }
                    }
                    if (!bContainsItem)
                    {
                        ShowCheckErrorInfo(rowNo, "系统中不存在该商品名称，请先将其添加到商品字典中！");
                        return;
                    }
                    if (String.IsNullOrEmpty(stockQuantity))
                    {
                        ShowCheckErrorInfo(rowNo, "库存数量不能为空！");
                        return;
                    }
                    else
                    {
                        // The quantity must parse as a decimal and be zero or more, so "-1" is
                        // rejected at the next test while "0" passes.
                        if (!DataValidator.IsDecimal(stockQuantity))
                        {
                            ShowCheckErrorInfo(rowNo, "库存数量不是有效的数字！");
                            return;
                        }
                        else
                        {
                            if (Decimal.Parse(stockQuantity) < 0)
                            {
                                ShowCheckErrorInfo(rowNo, "库存数量不能为小于0的数字！");
                                return;
                            }
                        }
                    }
                }

                //加载成功
                ClearCheckErrorInfo();
                // Reached only when every row passed all three checks.
                JsHelper2013.Alert(this.ClientScript, this, "数据校验通过！");
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;
                lblNote.Text = "校验Excel数据时发生异常：" + ex.Message;
                lblNote.ForeColor = System.Drawing.Color.Black;
                // Any exception during the check leaves import disabled, so a stale passing result
                // cannot be used.
                btnSubmit.Enabled = false;//禁用导入按钮
            }
        }

        /// <summary>
        /// 显示校验错误信息
        /// </summary>
        /// <param name="rowNo">当行校验出错的行号</param>
        /// <param name="errorMsg">校验出错信息</param>
        private void ShowCheckErrorInfo(int rowNo, string errorMsg)
        {
            tr_note.Visible = true;
            // Builds the message from the spreadsheet row number, which starts at 2 for the first
            // data row. Because import is disabled, the file must be uploaded and checked again.
            lblNote.Text = "校验未通过：第 " + rowNo + " 行：" + errorMsg;
            lblNote.ForeColor = System.Drawing.Color.Red;
            btnSubmit.Enabled = false;//禁用导入按钮
        }

        /// <summary>
        /// 清除校验错误信息
        /// </summary>
        private void ClearCheckErrorInfo()
        {
            tr_note.Visible = false;
            lblNote.Text = "";
            lblNote.ForeColor = System.Drawing.Color.Black;
            // Clears the note row and is the step that allows btnSubmit_Click to run.
            btnSubmit.Enabled = true;//启用导入按钮
        }

        /// <summary>
        /// 导入数据
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            bool isStockInitCompleted = false;
            // The shop's stock-initialization status is checked again on every import click; once
            // it reports complete, no import is allowed.
            new Core.Business.Goods.Stock().CheckStockInitStatus(this.ShopCode, out isStockInitCompleted);
            if (isStockInitCompleted)
            {
                tr_note.Visible = true;
                lblNote.Text = "商品库存初始化已完成，不允许再导入库存！";
                lblNote.ForeColor = System.Drawing.Color.Red;
                return;
            }

            //数据文件物理目录
            if (String.IsNullOrEmpty(FilePhyPath))
            {
                // Reached when no check on this page has saved a file yet.
                JsHelper2013.Alert(this.ClientScript, this, "请重新校验数据后再执行导入！");
                return;
            }

            //加载Excel数据
            DataTable dt = null;
            try
            {
                // Loads the file saved during the check, not the contents of the upload control.
                dt = ExcelHelper.LoadExcelFileToDataTable(FilePhyPath);
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;
                lblNote.Text = "加载Excel数据时发生异常：" + ex.Message;
            }

            try
            {
                // As in the check, an empty table only warns; with zero rows the code below builds
                // an empty bill and falls into the no-items branch.
                if (dt == null || dt.Rows.Count == 0)
                {
                    tr_note.Visible = true;
                    lblNote.Text = "Excel数据文件中内容为空！";
                    //未做return操作，仅当做警告告诉用户
                }

                //商品字典对象
                PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem businessChargeItem = new Core.Business.Basic.ChargeItem();
                // Uses the same dictionary query as the check, so names that passed the check
                // resolve to an item code here.
                DataTable itemDict = businessChargeItem.GetDataList(string.Format("Shop_Code='000' OR Shop_Code='{0}'", this.ShopCode), "RID ASC");

                //导入错误信息表
                DataTable dtErrors = dt.Clone();
                // The error table copies the sheet's columns and adds a reason column; failed rows
                // fill only the name and the reason.
                dtErrors.Columns.Add(new DataColumn("导入失败原因"));

                // Each row takes exactly one branch below, so success plus failure equals this
                // total.
                int importTotalCnt = dt.Rows.Count;//导入的总条数
                int importSuccessCnt = 0;//导入成功的条数
                int importFailCnt = 0;//导入失败的条数

                PRINENOR.Modules.Membershop.Core.Business.Goods.Stock bStock = new Core.Business.Goods.Stock();
                List<BillItemInfo> items = new List<BillItemInfo>();
                BillItemInfo item = null;
                foreach (DataRow dataRow in dt.Rows)
                {
                    string itemCode = "";
                    string itemName = dataRow["品名"].ToString();
                    string itemUnit = "";
                    string stockQuantity = dataRow["库存数量"].ToString();
                    // When no dictionary row matches, itemCode and itemUnit stay empty strings.
                    foreach (DataRow drItem in itemDict.Rows)
                    {
                        if (itemName == drItem["Item_Name"].ToString())
                        {
                            itemCode = drItem["Item_Code"].ToString();
                            itemUnit = drItem["Unit"].ToString();
                            break;
                        }
                    }

                    //防止重复导入
                    if (bStock.GetDataListCnt(string.Format("Stock_Shop_Code='{0}' AND Item_Code='{1}' ", this.ShopCode, itemCode)) > 0
                        || items.Any(p => p.Item_Code == itemCode))
                    {
                        //导入失败
                        importFailCnt++;
                        // A row is rejected when the shop already has a stock record for the item
                        // code, or when an earlier row in this sheet produced the same code. For
                        // example, two rows naming the same item import the first row and reject
                        // the second.
                        DataRow drNew = dtErrors.NewRow();
                        drNew["品名"] = itemName;
                        drNew["导入失败原因"] = "已存在库存记录，不能重复导入！";
                        dtErrors.Rows.Add(drNew);
                        continue;
                    }

                    item = new BillItemInfo();
                    item.Item_Name = itemName;
                    item.Item_Code = itemCode;
                    item.Unit = itemUnit;
                    item.Price = 0.1M;//因入库单明细回写库存后无法入库，必须设置0.1
                    item.Quantity = Decimal.Parse(stockQuantity);
                    // Amount is 0.1 times the quantity, so a quantity of 20 gives 2.0; Bill_Amount
                    // below sums these amounts.
                    item.Amount = item.Price * item.Quantity;
                    items.Add(item);
                    //导入成功
                    importSuccessCnt++;
                }

                //初始化
                InBillInfo model = new InBillInfo();
                model.Out_Bill_No = "";
                model.Invoice_No = "";
                model.Storage_Code = "";
                model.Storage_Name = "";
                // The bill is built as an initial stock-in that is already in checked status, with
                // the current employee as both registrar and checker.
                model.In_Class_Code = "01";
                model.In_Class_Name = "初始入库";
                model.Supplier_Code = "";
                model.Supplier_Name = "";
                model.Supplier_Type = ((int)SupplierType.Other).ToString("d");
                model.Register_Code = this.EmployeeID;
                model.Register_Name = this.EmployeeName;
                model.Register_Date = DateTime.Now;
                model.Checker_Code = this.EmployeeID;
                model.Checker_Name = this.EmployeeName;
                model.Check_Date = DateTime.Now;
                model.Bill_Amount = items.Sum(p => p.Amount);
                model.Print_Count = 0;
                // No print has happened yet, so the print count is zero and the last print date
                // uses the helper's null date.
                model.Last_Print_Date = PRINENOR.Utils.DateHelper.NULL_DATE;
                model.Status = ((int)BillStatus.Checked).ToString("d");
                model.Remark = "库存批量导入";
                model.Shop_Code = this.ShopCode;
                model.Shop_Name = this.ShopName;
                model.Items = items;

                //导入Excel时所有行都校验不通过的情况下Items或会出现为0的情况
                if (model.Items.Count == 0)
                {
                    //显示导入结果
                    Session["GOODS_STOCK_IMPORTERRORS"] = dtErrors;
                    // When every row failed, no bill is written, and only the counts and the link
                    // to the error list are shown.
                    ShowNoteInfo("导入完毕！共 " + importTotalCnt + " 条记录， 成功导入 " + importSuccessCnt + " 条，失败 " + importFailCnt + " 条" +
                                    "(<a href='javascript:viewerrors();' class='error'>点此查看失败明细</a>)", System.Drawing.Color.Red);
                    return;
                }

                string detailMsg;

                // Full and partial success both add the same bill. A full import disables the
                // button and deletes the file, while a partial one publishes the error table to
                // session instead.
                if (importSuccessCnt == importTotalCnt)
                {
                    if (new Core.Business.Goods.InBill().Add(model, this.SystemConfig, out detailMsg))
                    {
                        //导入成功
                        ShowNoteInfo("导入完毕！共 " + importTotalCnt + " 条记录， 全部导入成功！", System.Drawing.Color.Green);
                        // The button is disabled only after a full import; after a partial one it
                        // stays enabled and the saved file is kept.
                        btnSubmit.Enabled = false;//导入一次即可
                        //导入完成后，删除上传的Excel文件
                        try
                        {
                            // The uploaded file is removed only after a fully successful import; a
                            // failed delete is ignored.
                            System.IO.File.Delete(FilePhyPath);
                        }
                        catch (Exception ex)
                        {
                            //do nothing
                        }
                    }
                    else
                    {
                        // A failed Add is rethrown with its detail message, so the outer catch
                        // shows it in red.
                        throw new Exception(detailMsg);
                    }
                }
                else
                {
                    if (new Core.Business.Goods.InBill().Add(model, this.SystemConfig, out detailMsg))
                    {
                        //显示导入结果
                        Session["GOODS_STOCK_IMPORTERRORS"] = dtErrors;
                        ShowNoteInfo("导入完毕！共 " + importTotalCnt + " 条记录， 成功导入 " + importSuccessCnt + " 条，失败 " + importFailCnt + " 条" +
                                        "(<a href='javascript:viewerrors();' class='error'>点此查看失败明细</a>)", System.Drawing.Color.Red);
                    }
                    else
                    {
                        throw new Exception(detailMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure after loading, including a rethrown Add failure, ends up as this
                // red note.
                ShowNoteInfo("导入数据时发生异常：" + ex.Message, System.Drawing.Color.Red);
            }
        }

        /// <summary>
        /// 显示导入执行结果
        /// </summary>
        /// <param name="noteMsg">显示信息</param>
        /// <param name="color">颜色</param>
        private void ShowNoteInfo(string noteMsg, System.Drawing.Color color)
        {
            // Unlike the check helpers, this leaves the import button's enabled state as it is.
            tr_note.Visible = true;
            lblNote.Text = noteMsg;
            lblNote.ForeColor = color;
        }
    }
}
