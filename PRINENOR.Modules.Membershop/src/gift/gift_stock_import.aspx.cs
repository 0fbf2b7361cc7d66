/*
 * Imports opening gift stock from an uploaded Excel sheet in two postbacks. The check button saves
 * the upload under the data-import folder, keeps its path in view state, and checks each row
 * against the gift dictionary; it enables the submit button only when all rows pass. The submit
 * button reloads that saved file and turns the usable rows into one checked initial in-stock bill.
 * Rejected rows go into session for the error-detail page. Both steps read the same name and
 * quantity columns and count Excel rows from 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Data;
using System.Linq.Expressions;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.Gift;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;

//礼品库存初始化预览(页面)
namespace PRINENOR.Modules.Membershop.gift
{
    public class gift_stock_import : BasePage_Edit
    {
        protected HtmlForm Form1;
        protected FileUpload fuFile;
        protected HtmlTableRow tr_note;
        protected Label lblNote;
        protected Button btnCheckData;
        protected Button btnSubmit;

        /// <summary>
        /// 已上传文件的物理路径
        /// </summary>
        private string FilePhyPath
        {
            // Page_Load sets this to "" on the first request, so the getter finds a value on later
            // postbacks instead of calling ToString on null.
            get { return ViewState["FilePhyPath"].ToString(); }
            set { ViewState["FilePhyPath"] = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Submit starts disabled and is enabled only by ClearCheckErrorInfo after a full
                // successful check.
                FilePhyPath = "";
                btnSubmit.Enabled = false;
            }
        }

        protected void btnCheckData_Click(object sender, EventArgs e)
        {
            string FilePath = fuFile.PostedFile.FileName;
            if (FilePath == "" || FilePath == null)
            {
                JsHelper2013.Alert(Page.ClientScript, this, "请选择好Excel数据文件！");
                return;
            }
            string[] fileExt = new string[] { "xls", "xlsx" };
            // Takes the text after the last dot and lowercases it. "Stock.XLSX" gives "xlsx". A
            // name with no dot gives index -1 + 1 = 0, so nothing is removed, and the whole name
            // fails the check below.
            string fileExtStr = FilePath.Remove(0, FilePath.LastIndexOf(".") + 1).ToLower();
            if (Array.IndexOf(fileExt, fileExtStr) == -1)
            {
                JsHelper2013.Alert(Page.ClientScript, this, "文件格式错误，Excel数据文件的扩展名应为.xls或.xlsx！");
                return;
            }
            // The saved copy is named after the current time to the second plus the original
            // extension.
            string newFileName = DateTime.Now.ToString("yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture) + "." + fileExtStr;

            string filePhyPath = "";
            string resourceRealPath;
            try
            {
                //1、创建物理文件夹：.../Resources/DataImport/年月/
                resourceRealPath = ResourceConfig.GetDataImportResourcePhyRootFolder();
                if (!Directory.Exists(resourceRealPath))
                {
                    Directory.CreateDirectory(resourceRealPath);
                }
                //2、保存文件及数据架构文件至服务器上相应路径下
                filePhyPath = resourceRealPath + "\\" + newFileName;
                fuFile.PostedFile.SaveAs(filePhyPath);    //将远程文件另存到本地
                // Kept in view state so btnSubmit_Click can reload this same file on a later
                // postback without a new upload.
                FilePhyPath = filePhyPath;
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;
                lblNote.Text = "上传失败：" + ex.Message;

                return;
            }

            DataTable xdt = null;
            try
            {
                xdt = ExcelHelper.LoadExcelFileToDataTable(filePhyPath);
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;
                lblNote.Text = "加载Excel数据时发生异常：" + ex.Message;

                return;
            }

            try
            {
                // A table with no data rows is treated as empty.
                if (xdt == null || xdt.Rows.Count == 0)
                {
                    tr_note.Visible = true;
                    lblNote.Text = "数据文件中内容为空！";

                    return;
                }

                //1、取礼品数据字典
                DataTable dtGiftDict = new Core.Business.Basic.Gift().GetDataList("Shop_Code='000' OR Shop_Code='" + ShopCode.Replace("'", "''") + "'", "RID ASC");

                //2、处理Excel中的数据
                int rNo = 1;
                // rNo starts at 1 and is incremented before each row, so the first data row is
                // reported as row 2, matching the sheet under its header row.
                string itemName, stockQty;
                foreach (DataRow row in xdt.Rows)
                {
                    rNo++;

                    itemName = row["品名"].ToString();
                    stockQty = row["库存数量"].ToString();
                    //2.1、校验数据
                    if (string.IsNullOrEmpty(itemName))
                    {
                        // Checking stops at the first bad row, and ShowCheckErrorInfo disables
                        // submit, so a file is accepted only when every row passes.
                        ShowCheckErrorInfo(rNo, "品名不能为空！");
                        return;
                    }
                    bool isOK = false;
                    foreach (DataRow giftRow in dtGiftDict.Rows)
                    { 
                        // Names must match a dictionary Item_Name exactly, as an ordinal string
                        // comparison with no trimming.
                        if(itemName == giftRow["Item_Name"].ToString())
                        {
                            isOK = true;
                            break;
                        }
                    }
                    if (!isOK)
                    {
                        ShowCheckErrorInfo(rNo, "系统中不存在该礼品名称，请先将其添加到礼品字典中！");
                        return;
                    }
                    if (string.IsNullOrEmpty(stockQty))
                    {
                        ShowCheckErrorInfo(rNo, "库存数量不能为空！");
                        return;
                    }
                    if (!DataValidator.IsDecimal(stockQty))
                    {
                        ShowCheckErrorInfo(rNo, "库存数量不是有效的数字！");
                        return;
                    }
                    // Zero is allowed; only negative quantities are rejected.
                    if (decimal.Parse(stockQty) < 0)
                    {
                        ShowCheckErrorInfo(rNo, "库存数量不能为小于0的数字！");
                        return;
                    }
                }

                //3、汇总数据、并反馈给用户
                ClearCheckErrorInfo();
                // Reached only when every row passed, after ClearCheckErrorInfo has enabled the
                // submit button.
                JsHelper2013.Alert(Page.ClientScript, this, "数据校验通过！");
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;
                lblNote.Text = "校验Excel数据时发生异常：" + ex.Message;
                // An exception while checking also disables submit, so a partly checked file
                // cannot be imported.
                lblNote.ForeColor = System.Drawing.Color.Black;
                btnSubmit.Enabled = false;
            }
        }

        /// <summary>
        /// Shows the failing Excel row number and reason in red and disables submit until a later
        /// check passes.
        /// </summary>
        private void ShowCheckErrorInfo(int rowNo, string errorMsg)
        {
            tr_note.Visible = true;
            lblNote.Text = "校验未通过：第 " + rowNo + " 行：" + errorMsg;
            lblNote.ForeColor = System.Drawing.Color.Red;
            btnSubmit.Enabled = false;
        }

        /// <summary>
        /// Hides the note row and enables submit; this is the only place that turns submit on.
        /// </summary>
        private void ClearCheckErrorInfo()
        {
            tr_note.Visible = false;
            lblNote.Text = "";
            lblNote.ForeColor = System.Drawing.Color.Black;
            btnSubmit.Enabled = true;
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            //是否已初始化完成，完成则不允许重复导入
            bool isFinished = false;
            // Once the shop's gift stock initialisation is marked finished, no further import is
            // accepted, whatever the file holds.
            new Core.Business.Gift.Stock().CheckStockInitStatus(ShopCode, out isFinished);
            if (isFinished)
            {
                tr_note.Visible = true;
                lblNote.Text = "礼品库存初始化已完成，不允许再导入库存！";
                lblNote.ForeColor = System.Drawing.Color.Red;
                return;
            }

            // An empty path means no file has been saved by a check in this page's view state.
            if (string.IsNullOrEmpty(FilePhyPath))
            {
                JsHelper2013.Alert(Page.ClientScript, this, "请重新校验数据后再执行导入！");
                return;
            }

            DataTable xdt = null;
            try
            {
                xdt = ExcelHelper.LoadExcelFileToDataTable(FilePhyPath);
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;
                lblNote.Text = "加载Excel数据时发生异常：" + ex.Message;
            }

            try
            {
                if (xdt == null || xdt.Rows.Count == 0)
                {
                    tr_note.Visible = true;
                    lblNote.Text = "Excel数据文件中内容为空！";
                }

                //1、取礼品数据字典
                DataTable dtGiftDict = new Core.Business.Basic.Gift().GetDataList("Shop_Code='000' OR Shop_Code='" + ShopCode.Replace("'", "''") + "'", "RID ASC");

                //2、定义错误记录表
                DataTable dtErrors = xdt.Clone();
                dtErrors.Columns.Add(new DataColumn("导入失败原因"));

                int allCnt = xdt.Rows.Count;
                int sucCnt = 0;
                int errCnt = 0;
                int rNo = 1;
                Core.Business.Gift.Stock stockBLL = new Core.Business.Gift.Stock();
                List<BillItemInfo> listItems = new List<BillItemInfo>();
                BillItemInfo item = null;
                //3、处理文件
                string itemName, itemCode, unit, stockQty;
                foreach (DataRow row in xdt.Rows)
                {
                    // Same numbering as the check step: the first data row is counted as 2.
                    rNo++;

                    itemCode = "";
                    itemName = row["品名"].ToString();
                    unit = "";
                    stockQty = row["库存数量"].ToString();

                    //3.1、根据品名取礼品编码
                    foreach (DataRow gRow in dtGiftDict.Rows)
                    { 
                        if(itemName == gRow["Item_Name"].ToString())
                        {
                            itemCode = gRow["Item_Code"].ToString();
                            unit = gRow["Unit"].ToString();
                            break;
                        }
                    }
                    // An empty code means the name had no exact match in the dictionary, so the
                    // row is logged as an error and skipped.
                    if (itemCode == "")
                    {
                        errCnt++;
                        DataRow errRow = dtErrors.NewRow();
                        errRow["品名"] = itemName;
                        errRow["导入失败原因"] = "系统中不存在该礼品名称，请先将其添加到礼品字典中！";
                        dtErrors.Rows.Add(errRow);
                        continue;
                    }
                    //3.4、是否已录入库存
                    if (stockBLL.GetDataListCnt("Stock_Shop_Code='" + ShopCode.Replace("'", "''") + "' AND Item_Code='" + itemCode.Replace("'", "''") + "' ") > 0
                        || listItems.Any(p => p.Item_Code == itemCode))
                    {
                        errCnt++;
                        DataRow errRow = dtErrors.NewRow();
                        errRow["品名"] = itemName;
                        errRow["导入失败原因"] = "已存在库存记录，不能重复导入！";
                        dtErrors.Rows.Add(errRow);
                        continue;
                    }
                    //3.5、生成库存初始化入库单商品列表
                    item = new BillItemInfo();
                    item.Item_Name = itemName;
                    item.Item_Code = itemCode;
                    item.Unit = unit;
                    // Price is fixed at 0, so each Amount and the bill total below are 0.
                    item.Price = 0.0M;  //传值(为了防止礼品库存初始化时自动创建礼品字典数据失败，在这里传入成本价)
                    // The quantity is not checked again here. A value that fails to parse throws,
                    // the outer catch shows the message, and no bill is added.
                    item.Quantity = decimal.Parse(stockQty);
                    item.Amount = item.Price * item.Quantity;
                    listItems.Add(item);
                    sucCnt++;
                }

                //4、将数据转换为库存初始入库单，并生成礼品库存信息
                InBillInfo billInfo = new InBillInfo();
                billInfo.Out_Bill_No = "";
                billInfo.Invoice_No = "";
                billInfo.Storage_Code = "";
                billInfo.Storage_Name = "";
                // The bill is written as class "01" with status Checked. The current employee is
                // both registrar and checker, so it goes in already checked.
                billInfo.In_Class_Code = "01";
                billInfo.In_Class_Name = "初始入库";
                billInfo.Supplier_Code = "";
                billInfo.Supplier_Name = "";
                billInfo.Supplier_Type = ((int)Core.Enums.StockManage.Product.SupplierType.Supplier).ToString("d");
                billInfo.Register_Code = base.EmployeeID;
                billInfo.Register_Name = base.EmployeeName;
                billInfo.Register_Date = System.DateTime.Now;
                billInfo.Checker_Code = base.EmployeeID;
                billInfo.Checker_Name = base.EmployeeName;
                billInfo.Check_Date = System.DateTime.Now;
                billInfo.Bill_Amount = listItems.Sum(p => p.Amount);
                billInfo.Print_Count = 0;
                billInfo.Last_Print_Date = DateHelper.NULL_DATE;
                billInfo.Status = ((int)Core.Enums.StockManage.BillStatus.Checked).ToString("d");
                billInfo.Remark = "库存批量导入";
                billInfo.Shop_Code = ShopCode;
                billInfo.Shop_Name = ShopName;
                billInfo.Items = listItems;

                // With no usable rows no bill is created; only the error table is stored for the
                // error-detail page.
                if (billInfo.Items.Count == 0) //无有效数据
                {
                    // gift_stock_importerrors reads this session key to list the failed rows.
                    Session["GIFT_STOCK_IMPORTERRORS"] = dtErrors;              //保存错误记录
                    ShowNoteInfo("导入完毕！共 " + allCnt + " 条记录， 成功导入 " + sucCnt + " 条，失败 " + errCnt + " 条(<a href='javascript:viewerrors();' class='error'>点此查看失败明细</a>)", System.Drawing.Color.Red);
                    return;
                }

                if (sucCnt == allCnt) //全部成功
                {
                    string msg = null;
                    if (new InBill().Add(billInfo, base.SystemConfig, out msg))
                    {
                        ShowNoteInfo("导入完毕！共 " + allCnt + " 条记录， 全部导入成功！", System.Drawing.Color.Green);
                        // After a full import, submit is disabled and the temporary file is
                        // deleted. A failed delete is ignored, because the stock is already
                        // recorded.
                        btnSubmit.Enabled = false;

                        //3、删除临时文件
                        try
                        {
                            File.Delete(FilePhyPath);
                        }
                        catch { }
                    }
                    else
                    {
                        // A failed Add is turned into an exception so the outer catch shows its
                        // message in red.
                        throw new Exception(msg);
                    }
                }
                else
                {
                    string msg = null;
                    // In a partial import, the bill is still added for the valid rows. Submit
                    // stays enabled and the file is kept, so submitting again reports the imported
                    // items as duplicates.
                    if (new InBill().Add(billInfo, base.SystemConfig, out msg))
                    {
                        Session["GIFT_STOCK_IMPORTERRORS"] = dtErrors;  //保存错误记录
                        ShowNoteInfo("导入完毕！共 " + allCnt + " 条记录， 成功导入 " + sucCnt + " 条，失败 " + errCnt + " 条(<a href='javascript:viewerrors();' class='error'>点此查看失败明细</a>)", System.Drawing.Color.Red);
                    }
                    else
                    {
                        throw new Exception(msg);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowNoteInfo("导入数据时发生异常：" + ex.Message, System.Drawing.Color.Red);
            }
        }

        /// <summary>
        /// Shows a message in the note row in the given colour; unlike ShowCheckErrorInfo, it
        /// leaves the submit button as it is.
        /// </summary>
        private void ShowNoteInfo(string noteMsg, System.Drawing.Color color)
        {
            tr_note.Visible = true;
            lblNote.Text = noteMsg;
            lblNote.ForeColor = color;
        }
    }
}
