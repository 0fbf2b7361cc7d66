/*
 * Imports opening gift stock from an Excel file in two postbacks. btnCheckData_Click saves the
 * upload under a timestamped name, keeps its path in view state, loads it into a DataTable and
 * checks each row, enabling btnSubmit only when every row passes. btnSubmit_Click refuses once the
 * shop's stock is initialised, reloads the saved file, skips items that already have stock
 * records, and saves the rest as one zero-priced inbound bill through InBill.Add. Failed rows go
 * into a DataTable kept in session under GIFT_STOCK_IMPORTERRORS, which the error page lists when
 * the user follows the link in the note.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.FX.WebBase;
using PRINENOR.Controls;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Utils;
using System.Drawing;
using System.IO;

namespace PRINENOR.Modules.ObneVel.gift
{
    public partial class gift_stock_import : BasePage_Edit
    {
        #region 页面属性
        /// <summary>
        /// 上传的文件在服务器上的物理路径
        /// </summary>
        private string FilePhyPath
        {
            // The getter calls ToString on the view state entry, so it throws if the entry was
            // never set. Page_Load stores an empty string on first load so later postbacks can
            // read it.
            get
            {
                return ViewState["FilePhyPath"].ToString();
            }
            set
            {
                ViewState["FilePhyPath"] = value;
            }
        }
        #endregion 页面属性

        #region 页面基本事件、方法
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                FilePhyPath = "";

                // Submit starts disabled and is enabled only by ClearCheckErrorInfo after a full
                // check passes; the button's enabled state carries across postbacks through view
                // state.
                btnSubmit.Enabled = false;
            }
        }
        #endregion 页面基本事件、方法

        #region 校验数据
        protected void btnCheckData_Click(object sender, EventArgs e)
        {
            // Levels "1" and "2" get the function-limit message, and the check stops before any
            // file is saved.
            if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "1" 
                || PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "2")
            {
                JsHelper2013.Alert(base.ClientScript, this, base.GetSoftFunctionLimitNoteMsg(PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevelName));
                return;
            }

            #region 校验数据文件


            /*文件扩展名校验*/
            string fileFullName = fuFile.PostedFile.FileName;
            if (fileFullName == "" || fileFullName == null)
            {
                JsHelper2013.Alert(base.ClientScript, this, "请选择好Excel数据文件！");

                return;
            }

            string[] fileExts = { "xls", "xlsx" };
            // Takes the text after the last dot and lowercases it, so "Stock.XLSX" gives "xlsx". A
            // name with no dot gives LastIndexOf -1, removes nothing, and the whole name then
            // fails the list check.
            string fileExt = fileFullName.Remove(0, fileFullName.LastIndexOf(".") + 1).ToLower();
            if (Array.IndexOf(fileExts, fileExt) == -1)
            {
                JsHelper2013.Alert(base.ClientScript, this, "文件格式错误，Excel数据文件的扩展名应为.xls或.xlsx！");

                return;
            }

            /*文件内容校验*/
            string fileName = System.DateTime.Now.ToString("yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture) + "." + fileExt;

            string serverFileName = "";

            #region 保存文件到服务器


            /*保存文件到服务器*/
            try
            {
                // The file is renamed to the current time in yyyyMMddHHmmss form plus the checked
                // extension, and saved under the /modules/member/temp/upload folder, which is
                // created if missing.
                string serverDir = Server.MapPath("/modules/member/temp/upload");
                if (!Directory.Exists(serverDir))
                {
                    Directory.CreateDirectory(serverDir);
                }

                serverFileName = serverDir + @"\" + fileName;

                fuFile.PostedFile.SaveAs(serverFileName);

                // The path is recorded only after SaveAs succeeds, so btnSubmit_Click can reload
                // this same file later without another upload.
                FilePhyPath = serverFileName;
            }
            catch (Exception ex)
            {
                // An upload failure shows in the note row and ends the check, leaving btnSubmit as
                // it was.
                tr_note.Visible = true;

                lblNote.Text = "上传失败：" + ex.Message;

                return;
            }
            #endregion 保存文件到服务器

            #region 加载Excel数据

            /*加载Excel数据*/
            DataTable dtExcelData = null;
            try
            {
                // ExcelHelper builds the DataTable. The row checks below read the columns 品名 and
                // 库存数量 by name, so a sheet without them throws into the catch at the end of this
                // method.
                dtExcelData = ExcelHelper.LoadExcelFileToDataTable(serverFileName);
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;

                lblNote.Text = "加载Excel数据时发生异常：" + ex.Message;

                return;
            }
            #endregion 加载Excel数据
            #endregion 校验数据文件

            #region 校验数据记录
            try
            {
                // A table with one row or fewer is reported as empty, and no row is checked.
                if (dtExcelData == null || dtExcelData.Rows.Count <= 1)
                {
                    tr_note.Visible = true;

                    lblNote.Text = "数据文件中内容为空！";

                    return;
                }

                #region 获取礼品字典


                /*获取礼品字典*/
                DataTable dtGiftDict = new GiftDict().GetDataList(@"", "RID ASC");
                #endregion 获取礼品字典

                /*逐条校验数据*/
                int iRowNo = 1;

                #region 逐条校验数据


                // iRowNo is raised before each row is checked, so the first table row is reported
                // as row 2 and the third as row 4. Checking stops at the first failing row.
                foreach (DataRow dr in dtExcelData.Rows)
                {
                    iRowNo++;

                    #region 校验未通过时显示错误信息

                    string strGiftName = dr["品名"].ToString();
                    string strInventoryCnt = dr["库存数量"].ToString();

                    #region 品名校验


                    /*品名校验*/
                    if (string.IsNullOrEmpty(strGiftName))
                    {
                        ShowCheckErrorInfo(iRowNo, "品名不能为空！");

                        return;
                    }

                    bool bExistGiftName = false;
                    // Names are compared exactly, including case and spaces, against every row of
                    // the dictionary loaded with an empty filter.
                    foreach (DataRow drGift in dtGiftDict.Rows)
                    {
                        if (strGiftName == drGift["Item_Name"].ToString())
                        {
                            bExistGiftName = true;
                            break;
                        }
                    }
                    if (!bExistGiftName)
                    {
                        ShowCheckErrorInfo(iRowNo, "系统中不存在该礼品名称，请先将其添加到礼品字典中！");

                        return;
                    }
                    #endregion 品名校验

                    #region 货品数量校验


                    /*货品数量校验*/
                    if (string.IsNullOrEmpty(strInventoryCnt))
                    {
                        ShowCheckErrorInfo(iRowNo, "库存数量不能为空！");

                        return;
                    }
                    // A quantity must be non-empty, pass DataValidator.IsDecimal and not be
                    // negative. Zero passes, so "0" is accepted and "-1" is rejected.
                    if (!DataValidator.IsDecimal(strInventoryCnt))
                    {
                        ShowCheckErrorInfo(iRowNo, "库存数量不是有效的数字！");

                        return;
                    }
                    if (decimal.Parse(strInventoryCnt) < 0)
                    {
                        ShowCheckErrorInfo(iRowNo, "库存数量不能为小于0的数字！");

                        return;
                    }
                    #endregion 货品数量校验
                    #endregion 校验未通过时显示错误信息
                }
                #endregion 逐条校验数据

                #region 校验已全部通过后的提示


                /*输出校验通过后的提示*/
                ClearCheckErrorInfo();
                // The alert follows ClearCheckErrorInfo, which has just enabled btnSubmit; this is
                // the only path in the check that enables it.
                JsHelper2013.Alert(base.ClientScript, this, "数据校验通过！");
                #endregion 校验已全部通过后的提示
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;

                lblNote.Text = "校验Excel数据时发生异常：" + ex.Message;
                // An exception while checking shows black text and disables btnSubmit, so
                // importing needs a new check.
                lblNote.ForeColor = Color.Black;

                btnSubmit.Enabled = false;
            }
            #endregion 校验数据记录
        }
        /// <summary>
        /// Shows the failing row number and message in red and disables btnSubmit until a later
        /// check passes.
        /// </summary>
        private void ShowCheckErrorInfo(int rowNo, string errorMsg)
        {
            tr_note.Visible = true;

            lblNote.Text = "校验未通过：第 " + rowNo + " 行：" + errorMsg;
            lblNote.ForeColor = Color.Red;

            btnSubmit.Enabled = false;
        }
        /// <summary>
        /// Hides the note, resets it to black and enables btnSubmit; it is called only when every
        /// row has passed.
        /// </summary>
        private void ClearCheckErrorInfo()
        {
            tr_note.Visible = false;

            lblNote.Text = "";
            lblNote.ForeColor = Color.Black;

            btnSubmit.Enabled = true;
        }
        #endregion 校验数据

        #region 导入数据
        /// <summary>
        /// Saves the checked file as one inbound stock bill. It needs FilePhyPath from an earlier
        /// check and reads the rows again from that file, so a quantity that fails decimal.Parse
        /// throws into the outer catch.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            #region 检验库存初始化状态


            /*检验库存初始化状态*/
            bool bStockInitialized = false;
            // Once the shop's stock is marked initialised, the import is refused before the file
            // is read.
            new PRINENOR.Modules.ObneVel.Core.Business.Gift.Stock().CheckStockInitStatus(base.ShopCode, out bStockInitialized);
            if (bStockInitialized)
            {
                tr_note.Visible = true;

                lblNote.Text = "礼品库存初始化已完成，不允许再导入库存！";
                lblNote.ForeColor = Color.Red;

                return;
            }
            #endregion 检验库存初始化状态

            #region 加载Excel数据


            /*读取Excel数据为DataTable*/
            if (string.IsNullOrEmpty(FilePhyPath))
            {
                // FilePhyPath is empty until a check has saved a file and stored its path in this
                // page's view state.
                JsHelper2013.Alert(base.ClientScript, this, "请重新校验数据后再执行导入！");

                return;
            }

            DataTable dtExcelData = null;
            try
            {
                dtExcelData = ExcelHelper.LoadExcelFileToDataTable(FilePhyPath);
            }
            catch (Exception ex)
            {
                // A load failure only sets the note; dtExcelData stays null and is then handled by
                // the emptiness check below.
                tr_note.Visible = true;

                lblNote.Text = "加载Excel数据时发生异常：" + ex.Message;
            }
            #endregion 加载Excel数据

            #region 导入入库单记录
            try
            {
                if (dtExcelData == null || dtExcelData.Rows.Count <= 1)
                {
                    tr_note.Visible = true;

                    lblNote.Text = "Excel数据文件中内容为空！";

                    return;
                }

                #region 获取入库单所需数据


                /*获取礼品字典*/
                DataTable dtGiftDict = new GiftDict().GetDataList(@"Shop_Code='000' OR Shop_Code='" + EscapeSqlValue(base.ShopCode) + "'", "RID ASC");

                /*构造导入错误详细数据表*/
                DataTable dtImportErrors = dtExcelData.Clone();
                // The error table copies the Excel columns and adds a reason column, so the error
                // page can show each failed row with its cause.
                dtImportErrors.Columns.Add(new System.Data.DataColumn("导入失败原因"));

                // iTotalCnt counts all table rows, and each row adds to exactly one of
                // iImportOKCnt or iImportFailCnt unless decimal.Parse throws.
                int iTotalCnt = dtExcelData.Rows.Count;
                int iImportOKCnt = 0;
                int iImportFailCnt = 0;
                #endregion 获取入库单所需数据

                #region 构造入库单表头数据

                #region 构造入库单条目数据
                //验证导入条目是否存在库存，如果存在库存也进行失败数据提示
                Stock stock = new Stock();
                List<BillItemInfo> dataItems = new List<BillItemInfo>();
                BillItemInfo itemInfo = null;
                foreach (DataRow dr in dtExcelData.Rows)
                {
                    string strQuotePrice = "", strGiftName = dr["品名"].ToString(), strGiftCode = "", strUnit = "", strQuantity = dr["库存数量"].ToString();

                    // Code and unit come from the first exact name match in a dictionary limited
                    // to Shop_Code '000' or the current shop; with no match both stay empty.
                    foreach (DataRow drGift in dtGiftDict.Rows)
                    {
                        if (strGiftName == drGift["Item_Name"].ToString())
                        {
                            strGiftCode = drGift["Item_Code"].ToString();
                            strUnit = drGift["Unit"].ToString();

                            break;
                        }
                    }

                    // A row whose item already has any stock record for this shop is not imported.
                    // Only its name and the reason go into the error table, and the loop moves on.
                    if (stock.GetDataListCnt($"Stock_Shop_Code='{EscapeSqlValue(base.ShopCode)}' AND Item_Code='{EscapeSqlValue(strGiftCode)}' ") > 0)
                    {
                        iImportFailCnt++;
                        DataRow drNewErrorRow = dtImportErrors.NewRow();

                        drNewErrorRow["品名"] = strGiftName;             //名称
                        drNewErrorRow["导入失败原因"] = "已存在库存记录，不能重复导入！";

                        dtImportErrors.Rows.Add(drNewErrorRow);

                        continue;
                    }

                    itemInfo = new BillItemInfo();
                    #region 构造入库单条目数据

                    itemInfo.Item_Name = strGiftName;
                    itemInfo.Item_Code = strGiftCode;
                    itemInfo.Unit = strUnit;
                    // Price is fixed at zero, so every Amount is zero. For quantities 5 and 3,
                    // both amounts are 0 and Bill_Amount below sums to 0.
                    itemInfo.Price = 0.0M;
                    itemInfo.Quantity = decimal.Parse(strQuantity);
                    itemInfo.Amount = itemInfo.Price * itemInfo.Quantity;

                    dataItems.Add(itemInfo);
                    #endregion 构造入库单条目数据

                    iImportOKCnt++;
                }
                #endregion 构造入库单条目数据


                // The header marks an inbound bill of class 01, registered and checked by the
                // current employee, in NewBill status with no print history.
                InBillInfo inBillInfo = new InBillInfo();
                inBillInfo.Out_Bill_No = "";
                inBillInfo.Invoice_No = "";
                inBillInfo.Storage_Code = "";
                inBillInfo.Storage_Name = "";
                inBillInfo.In_Class_Code = "01";
                inBillInfo.In_Class_Name = "初始入库";
                inBillInfo.Supplier_Code = "";
                inBillInfo.Supplier_Name = "";
                inBillInfo.Supplier_Type = ((int)PRINENOR.Modules.ObneVel.Core.Enums.ChargeItemSupplierType.Other).ToString("d");
                inBillInfo.Register_Code = base.EmployeeID;
                inBillInfo.Register_Name = base.EmployeeName;
                inBillInfo.Register_Date = System.DateTime.Now;
                inBillInfo.Checker_Code = base.EmployeeID;
                inBillInfo.Checker_Name = base.EmployeeName;
                inBillInfo.Check_Date = System.DateTime.Now;
                inBillInfo.Bill_Amount = dataItems.Sum(p => p.Amount);
                inBillInfo.Print_Count = 0;
                inBillInfo.Last_Print_Date = DateHelper.NULL_DATE;
                inBillInfo.Status = ((int)PRINENOR.Modules.ObneVel.Core.Enums.ChargeItemBillStatus.NewBill).ToString("d");
                inBillInfo.Remark = "库存批量导入";
                inBillInfo.Shop_Code = base.ShopCode;
                inBillInfo.Shop_Name = base.ShopName;

                #endregion 构造入库单表头数据
                inBillInfo.Items = dataItems;
                #region 保存入库单
                // There are three outcomes. With no items, only the error table is stored and
                // nothing is saved. If every row was imported, the bill is saved and the file
                // deleted. In a mix, the errors are stored and the rest is saved.
                if (inBillInfo.Items.Count == 0)
                {
                    Session["GIFT_STOCK_IMPORTERRORS"] = dtImportErrors;
                    // The message carries an HTML link that calls viewerrors() on the client.
                    ShowNoteInfo("导入完毕！共 " + iTotalCnt.ToString() + " 条记录， 成功导入 " + iImportOKCnt.ToString() + " 条，失败 " + iImportFailCnt.ToString() + " 条(<a href='javascript:viewerrors();' class='error'>点此查看失败明细</a>)",
                    Color.Red);
                }
                else
                {
                    if (iImportOKCnt == iTotalCnt)
                    {
                        /*全部保存成功*/
                        string errMsg = null;
                        // After a full save, btnSubmit is disabled and the uploaded file deleted,
                        // and a failing delete is ignored. If Add fails, its errMsg is rethrown
                        // and shown by the outer catch.
                        if (new InBill().Add(inBillInfo, base.SystemConfig, out errMsg))
                        {
                            ShowNoteInfo("导入完毕！共 " + iTotalCnt.ToString() + " 条记录， 全部导入成功！",
                            Color.Green);

                            btnSubmit.Enabled = false;

                            #region 删闯文件
                            try
                            {
                                File.Delete(FilePhyPath);
                            }
                            catch { }
                            #endregion 删闯文件
                        }
                        else
                            throw new Exception(errMsg);
                    }
                    else
                    {
                        /*部分保存成功*/
                        Session["GIFT_STOCK_IMPORTERRORS"] = dtImportErrors;

                        string errMsg = null;
                        // In a partial import, the errors are stored before saving, so the error
                        // page has them even if Add then fails.
                        if (new InBill().Add(inBillInfo, base.SystemConfig, out errMsg))
                        {
                            ShowNoteInfo("导入完毕！共 " + iTotalCnt.ToString() + " 条记录， 成功导入 " + iImportOKCnt.ToString() + " 条，失败 " + iImportFailCnt.ToString() + " 条(<a href='javascript:viewerrors();' class='error'>点此查看失败明细</a>)",
                            Color.Red);
                        }
                        else
                            throw new Exception(errMsg);
                    }
                }

                #endregion 保存入库单
            }
            catch (Exception ex)
            {
                // Any exception, including a failed Add rethrown above, ends here with a red
                // message; the file is kept and btnSubmit stays as it was.
                ShowNoteInfo("导入数据时发生异常：" + ex.Message, Color.Red);
            }
            #endregion 导入入库单记录
        }
        /// <summary>
        /// Unlike ShowCheckErrorInfo, this leaves btnSubmit enabled or disabled as it was.
        /// </summary>
        private void ShowNoteInfo(string noteMsg, Color color)
        {
            tr_note.Visible = true;

            lblNote.Text = noteMsg;
            lblNote.ForeColor = color;
        }
        /// <summary>
        /// 转义查询条件中的单引号
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            // Null becomes an empty string and each single quote is doubled, so a'b becomes a''b
            // inside the quoted filters above.
            return (value ?? "").Replace("'", "''");
        }
        #endregion 导入数据
    }
}
