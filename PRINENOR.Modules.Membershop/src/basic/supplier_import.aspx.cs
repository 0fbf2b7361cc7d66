/*
 * Imports suppliers from an uploaded Excel sheet in two postbacks: a check step and an import
 * step. The check step saves the upload under the data-import folder, loads it into a DataTable
 * and validates the 供应商名称 column row by row, enabling the submit button only when every row
 * passes. The saved path survives in ViewState, so the import step reloads the same file and adds
 * one SupplierInfo per row through the Supplier business object, counting successes and failures.
 * A fully successful import deletes the file; otherwise the failed rows go into Session for the
 * error list page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;

using System.Data;
using System.IO;
using System.Globalization;

namespace PRINENOR.Modules.Membershop.basic
{
    /// <summary>
    /// 供应商批量导入
    /// </summary>
    public partial class supplier_import : BasePage_Edit
    {
        #region 私有属性
        /// <summary>
        /// 导入的Excel数据文件物理路径
        /// </summary>
        private string FilePhyPath
        {
            // Kept in ViewState so the path saved by the check postback is still known in the
            // later submit postback; Page_Load seeds it with an empty string on the first request.
            get { return ViewState["FilePhyPath"].ToString(); }
            set { ViewState["FilePhyPath"] = value; }
        }
        #endregion


        protected void Page_Load(object sender, EventArgs e)
        {
            // Only on the first request: the empty path and disabled submit button mean an import
            // cannot run before a check.
            if (!Page.IsPostBack)
            {
                FilePhyPath = "";
                btnSubmit.Enabled = false;
                
            }
        }

        /// <summary>
        /// 数据校验
        /// </summary>
        protected void btnCheckData_Click(object sender, EventArgs e)
        {
            //指定Excel文件（用于数据导入）
            string excelFile = fuFile.PostedFile.FileName;
            // The posted file name is empty when no file was chosen.
            if (excelFile == "" || excelFile == null)
            {
                JsHelper2013.Alert(this.ClientScript, this, "请选择好Excel数据文件！");
                return;
            }
            string[] allowExt = new string[] { "xls", "xlsx" };
            // The extension is everything after the last dot, lower-cased, so "Suppliers.XLSX"
            // gives "xlsx"; with no dot LastIndexOf returns -1, Remove(0, 0) keeps the whole name,
            // and that fails the check below.
            string fileExt = excelFile.Remove(0, excelFile.LastIndexOf(".") + 1).ToLower();
            if (Array.IndexOf(allowExt, fileExt) == -1)
            {
                JsHelper2013.Alert(this.ClientScript, this, "文件格式错误，Excel数据文件的扩展名应为.xls或.xlsx！");
                return;
            }
            // The stored name is fourteen timestamp digits to the second plus the original
            // extension, e.g. "yyyyMMddHHmmss.xlsx" filled with the current time.
            string tmpFileName = DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + "." + fileExt;
            string filePhyPath = "";
            //保存上传的文件
            try
            {
                string phyFolder = ResourceConfig.GetDataImportResourcePhyRootFolder();
                if (!Directory.Exists(phyFolder))
                {
                    Directory.CreateDirectory(phyFolder);
                }
                filePhyPath = phyFolder + "\\" + tmpFileName;
                fuFile.PostedFile.SaveAs(filePhyPath);
                // The path is recorded only after SaveAs succeeds, and before validation, so it is
                // set even when the check later fails.
                FilePhyPath = filePhyPath;
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;
                lblNote.Text = "上传失败：" + ex.Message;
                return;
            }
            //加载数据
            DataTable dtExcel = null;
            try
            {
                // Reads the saved copy on disk rather than the upload stream.
                dtExcel = ExcelHelper.LoadExcelFileToDataTable(filePhyPath);//Excel数据
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;
                lblNote.Text = "加载Excel数据时发生异常：" + ex.Message;
                return;
            }
            //校验数据
            try
            {
                // A table of zero rows counts as empty, so a sheet must hold at least one data
                // row to continue.
                if (dtExcel == null || dtExcel.Rows.Count == 0)
                {
                    //文件中不存在数据
                    tr_note.Visible = true;
                    lblNote.Text = "数据文件中内容为空！";
                    return;
                }
                // rowNo is incremented before each row is checked, so the first data row is
                // reported as row 2, matching the sheet with its header in row 1.
                int rowNo = 1;//从第2行开始
                foreach (DataRow r in dtExcel.Rows)
                {
                    rowNo++;
                    // The indexer throws if the sheet has no such column; the catch below then
                    // reports it as a validation exception.
                    string val = r["供应商名称"].ToString();
                    if (string.IsNullOrEmpty(val))
                    {
                        // Checking stops at the first bad row, so only one error is shown per
                        // check.
                        ShowCheckErrorInfo(rowNo, "供应商名称不能为空！");
                        return;
                    }
                    // The limit is on the count from StringHelper.GetStrBytes, not on string
                    // length; the message treats 50 as 25 Chinese characters.
                    if (StringHelper.GetStrBytes(val) > 50)
                    {
                        ShowCheckErrorInfo(rowNo, "供应商名称超长，不能超过25个汉字或50个英文字符！");
                        return;
                    }
                }
                ClearCheckErrorInfo();
                JsHelper2013.Alert(this.ClientScript, this, "数据校验通过！");
                btnSubmit.Enabled = true;
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;
                lblNote.Text = "校验Excel数据时发生异常：" + ex.Message;
                lblNote.ForeColor = System.Drawing.Color.Black;
                // Any exception during checking leaves the import disabled.
                btnSubmit.Enabled = false;
                return;
            }
        }
        /// <summary>
        /// 显示数据校验失败的提示信息
        /// </summary>
        /// <param name="rowNo">行号</param>
        /// <param name="errorMsg">错误提示</param>
        private void ShowCheckErrorInfo(int rowNo, string errorMsg)
        {
            tr_note.Visible = true;
            // For example, an empty name in sheet row 3 shows "校验未通过：第 3 行：供应商名称不能为空！" in red.
            lblNote.Text = "校验未通过：第 " + rowNo + " 行：" + errorMsg;
            lblNote.ForeColor = System.Drawing.Color.Red;
            btnSubmit.Enabled = false;
        }
        /// <summary>
        /// 清空数据校验失败的提示信息
        /// </summary>
        private void ClearCheckErrorInfo()
        {
            tr_note.Visible = false;
            lblNote.Text = "";
            lblNote.ForeColor = System.Drawing.Color.Black;
            btnSubmit.Enabled = true;
        }

        /// <summary>
        /// 执行导入
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // An empty path means no file has been saved since the first load, so a check must
            // come first.
            if (string.IsNullOrEmpty(FilePhyPath))
            {
                JsHelper2013.Alert(this.ClientScript, this, "请重新校验数据后再执行导入！");
                return;
            }

            DataTable dtExcel = null;
            try
            {
                // The table loaded during the check was a local of that postback, so the file is
                // read again here.
                dtExcel = ExcelHelper.LoadExcelFileToDataTable(FilePhyPath);//Excel数据
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;
                lblNote.Text = "加载Excel数据时发生异常：" + ex.Message;
                return;
            }
            //当前门店
            string shopCode = this.ShopCode;
            try
            {
                if (dtExcel == null || dtExcel.Rows.Count == 0)
                {
                    //文件中不存在数据
                    tr_note.Visible = true;
                    lblNote.Text = "Excel数据文件中内容为空！";
                    return;
                }
                //供应商实体
                SupplierInfo supplier = null;
                PRINENOR.Modules.Membershop.Core.Business.Basic.Supplier bll = new PRINENOR.Modules.Membershop.Core.Business.Basic.Supplier();
                // Full success is decided by comparing successCount with this total.
                int importTotal = dtExcel.Rows.Count;//总共行数
                int successCount = 0;//导入成功个数
                int errorCount = 0;//导入失败个数
                //导入错误的数据集
                DataTable dtError = new DataTable();
                dtError.Columns.Add(new DataColumn("供应商名称"));
                dtError.Columns.Add(new DataColumn("导入失败原因"));

                foreach (DataRow r in dtExcel.Rows)
                {
                    // This read is outside the per-row try, so a missing column goes to the outer
                    // catch rather than into dtError.
                    string supplierName = r["供应商名称"].ToString();

                    try
                    {
                        supplier = new SupplierInfo();
                        supplier.Supplier_Name = supplierName;
                        // A failure to build the pinyin input code is swallowed, so the row is
                        // still added without it.
                        try
                        {
                            //异常容错（非关键字段）
                            supplier.Input_Code = CodeChangeHelper.GetPinYinCodeUpper(supplier.Supplier_Name);//助记码
                        }
                        catch { }
                        // The Normal enum member is cast to int and written as a decimal string.
                        supplier.Status = ((int)DictDataStatus.Normal).ToString("d");
                        supplier.Shop_Code = shopCode;

                        //添加
                        string error = null;
                        // Add signals failure by returning false with error text; throwing it
                        // sends both this case and real exceptions to the same catch, which
                        // records the row.
                        bool result = bll.Add(supplier, out error);
                        if (result)
                        {
                            successCount++;
                            continue;//成功了就执行下一条记录
                        }
                        else
                        {
                            throw new Exception(error);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Each failed row keeps its name and the exception message, which becomes
                        // the failure reason shown on the error page.
                        errorCount++;
                        DataRow dr = dtError.NewRow();
                        dr["供应商名称"] = supplierName;
                        dr["导入失败原因"] = ex.Message;
                        dtError.Rows.Add(dr);
                    }
                }
                tr_note.Visible = true;
                // For example, 10 rows with 8 added gives a red note "共 10 条记录， 成功导入 8 条，失败 2 条"
                // plus the link to the details.
                if (successCount == importTotal)
                {
                    //完全导入成功
                    ShowNoteInfo("导入完毕！共 " + importTotal.ToString() + " 条记录， 全部导入成功！", System.Drawing.Color.Green);
                    btnSubmit.Enabled = false;
                    //尝试删除
                    try { File.Delete(FilePhyPath); }
                    catch { }
                }
                else
                {
                    //部分导入失败
                    Session["SUPPLIER_IMPORTERRORS"] = dtError;
                    ShowNoteInfo("导入完毕！共 " + importTotal.ToString() + " 条记录， 成功导入 " + successCount.ToString() + " 条，失败 " + errorCount.ToString() + " 条" +
                        "(<a href='javascript:viewerrors();' class='error'>点此查看失败明细</a>)", System.Drawing.Color.Red);
                }
            }
            catch (Exception ex)
            {
                // Reached by errors outside the per-row handling, such as a sheet without the
                // 供应商名称 column.
                ShowNoteInfo("导入数据时发生异常：" + ex.Message, System.Drawing.Color.Red);
                return;
            }
        }
        /// <summary>
        /// 显示提示信息
        /// </summary>
        /// <param name="noteMsg"></param>
        /// <param name="color"></param>
        private void ShowNoteInfo(string noteMsg, System.Drawing.Color color)
        {
            // Unlike the direct lblNote assignments elsewhere, this helper always sets the colour
            // along with the text.
            tr_note.Visible = true;
            lblNote.Text = noteMsg;
            lblNote.ForeColor = color;
        }
    }
}
