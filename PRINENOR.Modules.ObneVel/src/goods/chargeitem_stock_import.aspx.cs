/*
 * Imports opening stock quantities from an uploaded .xls or .xlsx sheet in two steps. The check
 * button saves the upload under a time-based name in a temp folder and keeps its path in ViewState
 * through FilePhyPath. It then validates each row's 品名 and 库存数量 against the item dictionary for
 * shop "000" plus the current shop, and only a full pass enables the submit button. Submit reloads
 * the saved file and turns each row into a bill line unless the item already has stock or appeared
 * earlier in the file. The accepted lines are written as one checked stock-in bill, while rejected
 * rows go into a session table and are reported with counts in lblNote.
 */
using System;
using System.Data;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.Core.Enums;
using static PRINENOR.FX.Core.SystemInfo;

namespace PRINENOR.Modules.ObneVel.goods
{
    /// <summary>
    /// Page for importing opening stock quantities. All accepted rows go into a single opening
    /// stock-in bill.
    /// </summary>
    public class chargeitem_stock_import : BasePage_Edit
    {
        protected HtmlForm Form1;
        protected FileUpload fuFile;
        protected HtmlTableRow tr_note;
        protected Label lblNote;
        protected Button btnCheckData;
        protected Button btnSubmit;

        /// <summary>
        /// 上传后文件的物理路径
        /// </summary>
        private string FilePhyPath
        {
            // Holds the saved upload's physical path across postbacks. Page_Load seeds it with an
            // empty string on first load, and btnCheckData_Click fills it only after SaveAs
            // succeeds, so btnSubmit_Click can tell whether a file was saved.
            get { return ViewState["FilePhyPath"].ToString(); }
            set { ViewState["FilePhyPath"] = value; }
        }

        #region 页面加载

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                FilePhyPath = "";

                // Submit stays disabled until a check pass calls ClearCheckErrorInfo.
                btnSubmit.Enabled = false;
            }
        }

        #endregion

        #region 校验数据

        /// <summary>
        /// 校验数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnCheckData_Click(object sender, EventArgs e)
        {
            //标准版不支持
            if (SoftInfo.SoftLevel == "1" || SoftInfo.SoftLevel == "2")
            {
                // Levels "1" and "2" stop here, before any file is read or saved.
                JsHelper2013.Alert(this.ClientScript, this, GetSoftFunctionLimitNoteMsg(SoftInfo.SoftLevelName));
                return;
            }

            string fileName = fuFile.PostedFile.FileName;
            if (fileName == "" || fileName == null)
            {
                JsHelper2013.Alert(this.ClientScript, this, "请选择好Excel数据文件！");
                return;
            }

            string[] allowExts = new string[] { "xls", "xlsx" };
            // Takes everything after the last dot and lowercases it. For "Stock.Data.XLSX" the
            // last dot is at index 10, so Remove(0, 11) leaves "XLSX", which becomes "xlsx". A
            // name with no dot gives LastIndexOf -1, so Remove(0, 0) keeps the whole name, which
            // then fails the list check.
            string fileExt = fileName.Remove(0, fileName.LastIndexOf(".") + 1).ToLower();
            if (Array.IndexOf(allowExts, fileExt) == -1)
            {
                JsHelper2013.Alert(this.ClientScript, this, "文件格式错误，Excel数据文件的扩展名应为.xls或.xlsx！");
                return;
            }

            // The name on disk is built from the current time down to the second plus the checked
            // extension, so the client's own file name is not used on the server.
            string newFileName = DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + "." + fileExt; //上传文件名
            string filePhyPath = ""; //最终的文件物理路径

            try
            {
                string fileSaveDir = Server.MapPath("/modules/member/temp/upload"); //文件上传到服务器上的哪个目录
                if (!Directory.Exists(fileSaveDir))
                {
                    // Created on demand so that the first upload on a fresh server doesn't fail in
                    // SaveAs.
                    Directory.CreateDirectory(fileSaveDir);
                }


                filePhyPath = fileSaveDir + "\\" + newFileName; //文件和目录构成的物理路径
                fuFile.PostedFile.SaveAs(filePhyPath);
                // Set only after the save succeeded. A failed save returns with the previous path
                // left as it was.
                FilePhyPath = filePhyPath;
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;
                lblNote.Text = "上传失败：" + ex.Message;
                return;
            }

            DataTable dtExcel = null;
            try
            {
                // The sheet is parsed from the saved copy on disk, not from the upload stream.
                dtExcel = ExcelHelper.LoadExcelFileToDataTable(filePhyPath);
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;
                lblNote.Text = "加载Excel数据时发生异常：" + ex.Message;
                return;
            }

            string itemName, quantity;
            try
            {
                if (dtExcel == null || dtExcel.Rows.Count == 0)
                {
                    tr_note.Visible = true;
                    lblNote.Text = "数据文件中内容为空！";
                    return;
                }

                //商品列表
                ChargeItemDict bll = new ChargeItemDict();
                // The name lookup here uses the same filter as the import pass: items of shop "000"
                // plus the current shop.
                DataTable dtItemList = bll.GetDataList("Shop_Code='000' OR Shop_Code='" + (base.ShopCode ?? "").Replace("'", "''") + "'", "RID ASC");

                //数据验证
                int rowNo = 1;
                foreach (DataRow dr in dtExcel.Rows)
                {
                    // Starts at 1 and is bumped before use, so the first data row is reported as
                    // row 2, matching a sheet whose header sits in row 1.
                    rowNo++;

                    // Both column names must exist in the sheet. A missing one makes the DataRow
                    // indexer throw, which the outer catch reports as a check exception.
                    itemName = dr["品名"].ToString();  //商品名称
                    quantity = dr["库存数量"].ToString();  //库存数量

                    //名称
                    if (string.IsNullOrEmpty(itemName))
                    {
                        // Validation stops at the first bad row, so each check shows only one
                        // error.
                        ShowCheckErrorInfo(rowNo, "品名不能为空！");
                        return;
                    }

                    //是否属于已有项目
                    bool isItemExist = false;
                    // Names are matched by exact string comparison. With duplicate names, the
                    // first by RID wins.
                    foreach (DataRow drItem in dtItemList.Rows)
                    {
                        if (itemName == drItem["Item_Name"].ToString())
                        {
                            isItemExist = true;
                            break;
                        }
                    }
                    if (!isItemExist)
                    {
                        ShowCheckErrorInfo(rowNo, "系统中不存在该商品名称，请先将其添加到商品字典中！");
                        return;
                    }

                    if (string.IsNullOrEmpty(quantity))
                    {
                        ShowCheckErrorInfo(rowNo, "库存数量不能为空！");
                        return;
                    }

                    // Order matters: emptiness first, then IsDecimal, and only then decimal.Parse,
                    // so Parse only sees text that IsDecimal accepted.
                    if (!DataValidator.IsDecimal(quantity))
                    {
                        ShowCheckErrorInfo(rowNo, "库存数量不是有效的数字！");
                        return;
                    }

                    // Zero is accepted. For example, "0" passes and "-1" is rejected here.
                    if (decimal.Parse(quantity) < 0)
                    {
                        ShowCheckErrorInfo(rowNo, "库存数量不能为小于0的数字！");
                        return;
                    }
                }

                // Reached only when every row passed. This is the only place that enables the
                // submit button.
                ClearCheckErrorInfo();
                JsHelper2013.Alert(this.ClientScript, this, "数据校验通过！");
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;
                lblNote.Text = "校验Excel数据时发生异常：" + ex.Message;
                lblNote.ForeColor = System.Drawing.Color.Black;

                // Any unexpected error during validation leaves submit disabled.
                btnSubmit.Enabled = false;
            }
        }

        /// <summary>
        /// 校验出错信息提示
        /// </summary>
        /// <param name="rowNo">出错的数据所在行号</param>
        /// <param name="errorMsg">错误信息</param>
        private void ShowCheckErrorInfo(int rowNo, string errorMsg)
        {
            // Used by every validation failure. It shows the row number and reason in red and
            // disables submit until a later check passes.
            tr_note.Visible = true;
            lblNote.Text = "校验未通过：第 " + rowNo + " 行：" + errorMsg;
            lblNote.ForeColor = System.Drawing.Color.Red;

            btnSubmit.Enabled = false;
        }

        /// <summary>
        /// 清除校验出错信息提示，恢复正常提示
        /// </summary>
        private void ClearCheckErrorInfo()
        {
            // Hides the note row, resets the colour and enables submit. It is called once all rows
            // pass.
            tr_note.Visible = false;
            lblNote.Text = "";
            lblNote.ForeColor = System.Drawing.Color.Black;

            btnSubmit.Enabled = true;
        }

        #endregion

        #region 执行导入

        /// <summary>
        /// 执行导入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // If this comes back true, the shop's stock is treated as initialised and the import
            // is refused. This is checked before the file state.
            bool allowInitStock = false;
            Stock bllStock = new Stock();
            bllStock.CheckStockInitStatus(base.ShopCode, out allowInitStock);  //检查库存是否已完成初始化
            if (allowInitStock)
            {
                tr_note.Visible = true;
                lblNote.Text = "商品库存初始化已完成，不允许再导入库存！";
                lblNote.ForeColor = System.Drawing.Color.Red;
                return;
            }

            // Empty until btnCheckData_Click has saved an upload during this page's life.
            if (string.IsNullOrEmpty(FilePhyPath))
            {
                JsHelper2013.Alert(this.ClientScript, this, "请重新校验数据后再执行导入！");
                return;
            }

            DataTable dtExcel = null;
            try
            {
                // Reads the file again from disk instead of reusing the checked table, so rows are
                // re-parsed by the same loader.
                dtExcel = ExcelHelper.LoadExcelFileToDataTable(FilePhyPath);
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;
                lblNote.Text = "加载Excel数据时发生异常：" + ex.Message;
                return;
            }

            try
            {
                if (dtExcel == null || dtExcel.Rows.Count == 0)
                {
                    tr_note.Visible = true;
                    lblNote.Text = "Excel数据文件中内容为空！";
                    return;
                }

                // Single quotes are doubled because the shop code is concatenated into SQL filter
                // text.
                string shopCodeSql = (base.ShopCode ?? "").Replace("'", "''"); //SQL条件中使用的店铺代码

                //商品列表
                ChargeItemDict bllItem = new ChargeItemDict();
                // Same shop filter as the check, ordered by RID. The first dictionary row with a
                // matching name supplies the code and unit.
                DataTable dtItemList = bllItem.GetDataList("Shop_Code='000' OR Shop_Code='" + shopCodeSql +"'", "RID ASC");

                // Clone copies the sheet's columns without rows. The extra column holds each
                // rejected row's reason.
                DataTable dtFailList = dtExcel.Clone();  //失败记录
                dtFailList.Columns.Add(new DataColumn("导入失败原因"));

                //批量插入全部成功
                int totalCnt = dtExcel.Rows.Count; //总条数
                // succCnt and failCnt always add up to totalCnt, since every row lands in exactly
                // one of the two branches below.
                int succCnt = 0; //成功条数
                int failCnt = 0; //失败条数

                string itemCode, itemName, unit, quantity;  //定义临时变量

                List<BillItemInfo> items = new List<BillItemInfo>();

                BillItemInfo item = null;
                foreach (DataRow dr in dtExcel.Rows)
                {
                    itemCode = "";
                    itemName = dr["品名"].ToString();  //商品名称
                    unit = "";
                    quantity = dr["库存数量"].ToString();  //库存数量

                    // A name with no match leaves itemCode and unit empty. The stock lookup and
                    // the bill line then use an empty code.
                    foreach (DataRow drItem in dtItemList.Rows)
                    {
                        if (itemName == drItem["Item_Name"].ToString())
                        {
                            itemCode = drItem["Item_Code"].ToString();
                            unit = drItem["Unit"].ToString();
                            break;
                        }
                    }

                    //如果库存中已存在该商品记录，那么不许重复导入
                    if (bllStock.GetDataListCnt("Stock_Shop_Code='" + shopCodeSql + "' AND Item_Code='" + itemCode.Replace("'", "''") + "' ") > 0 //已存在库存记录，不能重复导入
                        || items.Any(p => p.Item_Code == itemCode))
                    {
                        // A row fails when the shop already has a stock record for the item code,
                        // or when an earlier row in this file already produced a line with that
                        // code. For example, two rows with the same name give one line and one
                        // failure.
                        failCnt++;

                        //失败记录
                        DataRow newDr = dtFailList.NewRow();
                        // Only the name and the reason are filled, so the quantity column of the
                        // failure row stays empty.
                        newDr["品名"] = itemName;
                        newDr["导入失败原因"] = "已存在库存记录，不能重复导入！"; 
                        dtFailList.Rows.Add(newDr);
                    }
                    else
                    {
                        item = new BillItemInfo();
                        item.Item_Name = itemName;
                        item.Item_Code = itemCode;
                        item.Unit = unit;
                        // Lines carry no cost at import; only the quantity is taken from the
                        // sheet.
                        item.Price = 0.0M;
                        // This throws if the file changed since the check. The outer catch then
                        // aborts the whole import and no bill is written.
                        item.Quantity = decimal.Parse(quantity);
                        // Price is always 0, so every line amount and the bill total are 0.
                        item.Amount = item.Price * item.Quantity;

                        items.Add(item);

                        succCnt++;

                    }
                }

                //入库单
                InBillInfo model = new InBillInfo();
                model.Out_Bill_No = "";
                model.Invoice_No = "";
                model.Storage_Code = "";
                model.Storage_Name = "";
                // Class code and class name are set together as a pair for this opening bill.
                model.In_Class_Code = "01";
                model.In_Class_Name = "初始入库";
                model.Supplier_Code = "";
                model.Supplier_Name = "";
                // Casting to int and formatting with "d" stores the enum's number as decimal text.
                model.Supplier_Type = ((int)ChargeItemSupplierType.Other).ToString("d");
                model.Register_Code = base.EmployeeID;
                model.Register_Name = base.EmployeeName;
                model.Register_Date = DateTime.Now;

                model.Checker_Code = base.EmployeeID;
                model.Checker_Name = base.EmployeeName;
                model.Check_Date = DateTime.Now;

                model.Bill_Amount = items.Sum(p => p.Amount); //单据金额
                model.Print_Count = 0;
                model.Last_Print_Date = DateHelper.NULL_DATE;
                // The bill is created already in the approved status, with the importer recorded
                // as both registrar and checker.
                model.Status = ((int)ChargeItemBillStatus.Checked).ToString("d");
                model.Remark = "库存批量导入";
                model.Shop_Code = base.ShopCode;
                model.Shop_Name = base.ShopName;
                model.Items = items;

                // With no lines, no bill is written and only the failure list is shown.
                if (model.Items.Count == 0) //全部项目都已经初始化
                {
                    // Kept in session under this key. The message below includes a link that calls
                    // viewerrors() in the page.
                    Session["GOODS_STOCK_IMPORTERRORS"] = dtFailList;
                    ShowNoteInfo("导入完毕！共 " + totalCnt.ToString() + " 条记录， 成功导入 " + succCnt.ToString() + " 条，失败 " + failCnt.ToString() + " 条" + "(<a href='javascript:viewerrors();' class='error'>点此查看失败明细</a>)", System.Drawing.Color.Red);
                    return;
                }

                // Because every row is counted exactly once, equality means no row failed.
                if (succCnt == totalCnt)
                { 
                    //所有品项都成功
                    string newRowKey = null;
                    // The bill is added once with every line. On failure, the text left in
                    // newRowKey is shown as the error.
                    if (new InBill().Add(model, base.SystemConfig, out newRowKey))
                    {
                        ShowNoteInfo("导入完毕！共 " + totalCnt.ToString() + " 条记录， 全部导入成功！", System.Drawing.Color.Green);
                        // After a full import the button is disabled and the temp file is removed.
                        // A failed delete is ignored and doesn't change the reported result.
                        btnSubmit.Enabled = false;
                        try
                        {
                            System.IO.File.Delete(FilePhyPath); //删除临时文件
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        // Thrown so that the outer catch shows the returned text as an import
                        // exception.
                        throw new Exception(newRowKey);
                    }
                }
                else
                {
                    //部分品项成功
                    string newRowKey = null;
                    // On partial success the bill still holds every accepted line. The file is
                    // kept and the failures go to the session.
                    if (new InBill().Add(model, base.SystemConfig, out newRowKey))
                    {
                        //部分成功
                        Session["GOODS_STOCK_IMPORTERRORS"] = dtFailList;
                        // Unlike the full-success branch, the file path stays in ViewState and the
                        // button stays enabled.
                        ShowNoteInfo("导入完毕！共 " + totalCnt.ToString() + " 条记录， 成功导入 " + succCnt.ToString() + " 条，失败 " + failCnt.ToString() + " 条" + "(<a href='javascript:viewerrors();' class='error'>点此查看失败明细</a>)", System.Drawing.Color.Red);
                    }
                    else
                    {
                        throw new Exception(newRowKey);
                    }
                }

                
            }
            catch (Exception ex)
            {
                // Parse errors, lookup errors and failed Add calls all end up in the same red
                // note.
                ShowNoteInfo("导入数据时发生异常：" + ex.Message, System.Drawing.Color.Red);
            }
        }

        /// <summary>
        /// 提示信息
        /// </summary>
        /// <param name="noteMsg">提示信息</param>
        private void ShowNoteInfo(string noteMsg, System.Drawing.Color color)
        {
            // The text is assigned as it is, so the HTML link in the partial-success messages
            // renders as markup.
            tr_note.Visible = true;
            lblNote.Text = noteMsg;
            lblNote.ForeColor = color;
        }

        #endregion

    }
}
