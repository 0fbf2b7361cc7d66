/*
 * Drives a two-step Excel product import for the admin portal: the check button uploads an .xls or
 * .xlsx file, saves it under the data-import folder and validates each row, and the submit button
 * reloads that same saved file and writes each row into the database as a product. The saved path
 * travels between the two postbacks in view state, and the submit button is enabled only after a
 * check passes, so the check must run first. During import, a category that is not found by name
 * is created on the fly. Per-row failures are collected into a log table that is put in session
 * when any row fails.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.IO;
using System.Drawing;
using PRINENOR.Modules.Portal.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Portal.Core.Config;
using PRINENOR.Modules.Portal.Core.Business.Commodity;
using PRINENOR.Modules.Portal.Core.Models.Commodity;

namespace PRINENOR.Modules.Portal.Admin.commodity
{
    /// <summary>
    /// Code-behind for the import page; the protected controls below are bound from the markup by
    /// field name.
    /// </summary>
    public class product_import2 : BasePage_Edit
    {
        protected HtmlForm Form1;
        protected FileUpload fuFile;
        protected HtmlTableRow tr_note;
        protected Label lblNote;
        protected Button btnCheckData;
        protected Button btnSubmit;

        //FilePhyPath
        private string FilePhyPath
        {
            // Reading throws if the key was never set, which is why Page_Load seeds it with an
            // empty string on the first request.
            get { return ViewState["FilePhyPath"].ToString(); }
            set { ViewState["FilePhyPath"] = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack) //如果不是回发
            {
                // The empty path also makes btnSubmit_Click refuse to run until a check has saved
                // a file.
                this.FilePhyPath = "";
                this.btnSubmit.Enabled = false;
            }
        }

        /// <summary>
        /// 校验数据
        /// </summary>
        protected void btnCheckData_Click(object sender, EventArgs e)
        {
            string fn = this.fuFile.PostedFile.FileName;
            if (fn == "" || fn == null)
            {
                JsHelper2013.Alert(this.ClientScript, this, @"请选择好Excel数据文件！");
                return;
            }

            //1  上传文件
            string[] castx = { "xls", "xlsx" };
            // The extension is everything after the last dot, lower-cased, e.g. "Goods.XLSX" gives
            // "xlsx"; a name with no dot yields the whole name, which then fails the list check.
            string ext = fn.Remove(0, fn.LastIndexOf(".") + 1).ToLower();
            if (Array.IndexOf(castx, ext) == -1)
            {
                JsHelper2013.Alert(this.ClientScript, this, @"文件格式错误，Excel数据文件的扩展名应为.xls或.xlsx！");
                return;
            }

            // The stored name is only the current time to the second plus the original extension;
            // the uploaded file's own name is not kept.
            string SaveFN = DateTime.Now.ToString("yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture) + "." + ext;
            // This local shadows the view-state property; both are set once the save succeeds, and
            // the rest of this method reads the local.
            string FilePhyPath = "";

            try
            {
                string root = ResourceConfig.GetDataImportResourcePhyRootFolder();
                if (!Directory.Exists(root))
                {
                    Directory.CreateDirectory(root);
                }
                // Directory creation happens inside the try, so a failure there is reported as an
                // upload failure.
                FilePhyPath = root + "\\" + SaveFN;

                this.fuFile.PostedFile.SaveAs(FilePhyPath);
                // Stored before validation, so a later failed check still leaves this path in view
                // state, while btnSubmit stays disabled.
                this.FilePhyPath = FilePhyPath;
            }
            catch (Exception ex)
            {
                ShowNoteInfo("上传失败：" + ex.Message, Color.Red);
                return;
            }

            //2 读取和校验文件内容
            DataTable dtb = null;
            try
            {
                //2.1 加载
                dtb = ExcelHelper.LoadExcelFileToDataTable(FilePhyPath);
            }
            catch (Exception ex)
            {
                ShowNoteInfo("加载Excel数据时发生异常：" + ex.Message, Color.Red);
                return;
            }

            try
            {
                // A sheet with no data row is treated as empty, and the same rule is applied
                // again at import.
                if (dtb == null || dtb.Rows.Count == 0)
                {
                    ShowNoteInfo("Excel数据文件中内容为空！", Color.Red);
                    return;
                }

                //2.2 校验数据
                int index = 1;
                foreach (DataRow row in dtb.Rows)
                {
                    index++;

                    // Each row must have these three columns; a missing column throws and is
                    // reported by the outer catch as a validation exception.
                    string sCategory = row["所属分类"].ToString();
                    string sProductName = row["产品名称"].ToString();
                    string sProductCode = row["产品编码"].ToString();

                    // Validation stops at the first bad row and shows only that error.
                    if (string.IsNullOrEmpty(sCategory.Trim()))
                    {
                        ShowCheckErrorInfo(index, "所属分类不能为空");
                        return;
                    }

                    if (string.IsNullOrEmpty(sProductName))
                    {
                        ShowCheckErrorInfo(index, "产品名称不能为空！");
                        return;
                    }
                    else if (StringHelper.GetStrBytes(sProductName) > 100)
                    {
                        ShowCheckErrorInfo(index, "产品名称超长，不能超过50个汉字或100个英文字符！");
                        return;
                    }
                }

                //关闭错误信息
                this.ClearCheckErrorInfo();
                // Reached only when every row passed; ClearCheckErrorInfo already enabled the
                // submit button.
                JsHelper2013.Alert(this.ClientScript, this, "数据校验通过！");
                this.btnSubmit.Enabled = true;
            }
            catch (Exception ex)
            {
                ShowNoteInfo("校验Excel数据时发生异常：" + ex.Message, Color.Red);
                // Any unexpected error during checking leaves import blocked.
                this.btnSubmit.Enabled = false;
            }
        }

        //显示校验错误信息
        private void ShowCheckErrorInfo(int rowNo, string errorMsg)
        {
            // Disabling submit here means a file that failed checking cannot be imported.
            this.tr_note.Visible = true;
            this.lblNote.Text = "校验未通过：第 " + rowNo + " 行：" + errorMsg;
            this.lblNote.ForeColor = Color.Red;
            this.btnSubmit.Enabled = false;
        }

        //清除校验错误信息
        private void ClearCheckErrorInfo()
        {
            // Called after a full pass, so it also re-enables the submit button.
            this.tr_note.Visible = false;
            this.lblNote.Text = "";
            this.lblNote.ForeColor = Color.Black;
            this.btnSubmit.Enabled = true;
        }

        //开始导入
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // Guards against submitting before a check has saved a file on this page.
            if (string.IsNullOrEmpty(this.FilePhyPath))
            {
                JsHelper2013.Alert(this.ClientScript, this, @"请重新校验数据后再执行导入！");
                return;
            }

            //1 加载Excel数据
            DataTable dtb = null;
            try
            {
                //1.1 加载
                dtb = ExcelHelper.LoadExcelFileToDataTable(this.FilePhyPath);
            }
            catch (Exception ex)
            {
                ShowNoteInfo("加载Excel数据时发生异常：" + ex.Message, Color.Red);
                return;
            }

            //2 将数据导入到数据库
            try
            {
                if (dtb == null || dtb.Rows.Count == 0)
                {
                    ShowNoteInfo("Excel数据文件中内容为空！", Color.Red);
                    return;
                }

                ProductCategory categoryBLL = new ProductCategory();
                // Categories are loaded once and matched by exact name in memory, not queried per
                // row.
                DataTable dtbCategory = categoryBLL.GetDataList("", "Order_Index ASC");
                ProductInfo productEntity = null;

                Product productBLL = new Product();

                // When the loop finishes, each row adds to exactly one of successCnt or failCnt,
                // so the two sum to total.
                int total = dtb.Rows.Count;
                int successCnt = 0;
                int failCnt = 0;
                // Columns must match the names AddImportLog writes to.
                DataTable dtbImportLog = new DataTable();
                dtbImportLog.Columns.Add(new DataColumn("项目名称"));
                dtbImportLog.Columns.Add(new DataColumn("导入结果"));
                dtbImportLog.Columns.Add(new DataColumn("导入失败原因"));

                foreach (DataRow row in dtb.Rows)
                {
                    int categoryID = 0;

                    string sCategory = row["所属分类"].ToString();
                    string sProductName = row["产品名称"].ToString();
                    string sProductCode = row["产品编码"].ToString();

                    //关键字过滤
                    sCategory = SecurityHelper.FiltrateSqlInjectionCharacters(sCategory);

                    // When several categories share a name, the first in Order_Index order wins.
                    DataRow[] rows = dtbCategory.Select("Category_Name='" + sCategory + "'");
                    if (rows != null && rows.Length > 0)
                    {
                        categoryID = Convert.ToInt32(rows[0]["Category_ID"].ToString());
                    }
                    else //自动创建分类
                    {
                        // A missing category is created with Category_ID 0, Parent_ID 0 and
                        // IsLastNode 1; its new ID comes back from Add.
                        ProductCategoryInfo newCategoryEntity = new ProductCategoryInfo()
                        {
                            Category_ID = 0,
                            Parent_ID = 0,
                            Category_Name = sCategory,
                            Category_Image = String.Empty,
                            Category_ENName = String.Empty,
                            IsLastNode = 1,
                            Order_Index = 0
                        };

                        string error = null;
                        int newCategoryID = 0;
                        bool newRes = categoryBLL.Add(newCategoryEntity, out newCategoryID, out error);
                        if (!newRes)
                        {
                            // A category that cannot be created fails only this row; the loop
                            // moves on to the next.
                            failCnt++;
                            AddImportLog(dtbImportLog, sProductName, "失败", "自动创建分类“" + sCategory + "”失败：" + error);
                            continue;
                        }

                        // Reloading the list lets later rows with the same category name find the
                        // new one instead of creating it again.
                        dtbCategory = categoryBLL.GetDataList("", "Order_Index ASC");
                        categoryID = newCategoryID;
                    }

                    try
                    {
                        productEntity = new ProductInfo();
                        productEntity.ProductType_ID = 0;
                        productEntity.ProductCategory_ID = categoryID;
                        productEntity.Brand_ID = 0;
                        productEntity.Product_Code = sProductCode;
                        productEntity.GoodsNo = string.Empty;
                        productEntity.Product_Name = sProductName;

                        // A failure in pinyin conversion is ignored, leaving Input_Code at its
                        // default, so the product is still added.
                        try
                        {
                            productEntity.Input_Code = CodeChangeHelper.GetPinYinCodeUpper(productEntity.Product_Name);
                        }
                        catch { ; }

                        productEntity.Unit = String.Empty;
                        // Only category, code and name come from the sheet; everything else,
                        // including price, gets fixed defaults.
                        productEntity.Price = 0.0M;
                        productEntity.Market_Price = productEntity.Price;
                        productEntity.Order_Index = 0;
                        productEntity.Promotion_Image = String.Empty;
                        productEntity.Product_ShortDesc = String.Empty;
                        productEntity.Product_Desc = String.Empty;
                        productEntity.SaleSupport_Desc = String.Empty;
                        productEntity.Parameters_Desc = String.Empty;
                        productEntity.PackingList_Desc = String.Empty;
                        productEntity.Stars = 0;
                        productEntity.Min_Order_Count = 1;
                        productEntity.Stock_Count = 0;
                        productEntity.Weight = 0;

                        productEntity.Is_New = "0";
                        productEntity.Is_Commend = "0";
                        productEntity.Is_Hot = "0";
                        productEntity.Is_Has_SKU = "0";

                        productEntity.Hit_Count = 0;
                        productEntity.Take_Count = 0;
                        productEntity.Order_Count = 0;

                        productEntity.Is_Support_Comment = "0";
                        productEntity.Comment_Count = 0;
                        productEntity.Haoping_Count = 0;
                        productEntity.Zhongping_Count = 0;
                        productEntity.Chaping_Count = 0;

                        productEntity.Share_Count = 0;

                        productEntity.Product_Image1 = string.Empty;

                        // The product name is reused for all three SEO fields.
                        productEntity.SEO_Title = sProductName;
                        productEntity.SEO_Keywords = sProductName;
                        productEntity.SEO_Description = sProductName;
                        productEntity.Create_Date = DateTime.Now;
                        // EmployeeID and EmployeeName come from the base page and record who ran
                        // the import.
                        productEntity.Operator_Code = EmployeeID;
                        productEntity.Operator_Name = EmployeeName;
                        productEntity.Status = "1";

                        string error = null;

                        bool res = productBLL.Add(productEntity, null, null, ref error);

                        if (res)
                        {
                            successCnt++;
                        }
                        else
                        {
                            // Throwing routes a rejected Add into the same catch that counts and
                            // logs other per-row errors.
                            throw new Exception(error);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The catch only logs the row and continues, so one bad product does not
                        // stop the rest.
                        failCnt++;
                        AddImportLog(dtbImportLog, sProductName, "失败", ex.Message);
                    }
                }

                //3 显示处理结果
                this.tr_note.Visible = true;

                // Only a full success deletes the saved file and disables submit; after a partial
                // failure the file stays and the button stays enabled.
                if (successCnt == total)
                {
                    ShowNoteInfo("导入完毕！共 " + total + " 条记录， 全部导入成功！", Color.Green);
                    this.btnSubmit.Enabled = false;

                    // A failed delete is ignored because the import itself already succeeded.
                    try { File.Delete(this.FilePhyPath); }
                    catch { ; }
                }
                else
                {
                    // The log is kept in session only when something failed, and the message
                    // carries a link that calls viewImportLog.
                    Session["PORTAL_PRODUCT_IMPORTLOG2"] = dtbImportLog;
                    ShowNoteInfo("导入完毕！共 " + total + " 条记录， 成功导入 " + successCnt + " 条，失败 " + failCnt + " 条(<a href='javascript:viewImportLog();' class='error'>点此查看导入日志</a>)", Color.Red);
                }
            }
            catch (Exception ex)
            {
                // Errors outside the per-row try, such as a missing column or a failed category
                // lookup, end the whole import at that row.
                ShowNoteInfo("导入数据时发生异常：" + ex.Message, Color.Red);
            }
        }

        /// <summary>
        /// templateCode holds the product name in every call here and fills the first log column.
        /// </summary>
        private void AddImportLog(DataTable dtbLog, string templateCode, string importResult, string importDesc)
        {
            DataRow row = dtbLog.NewRow();
            row["项目名称"] = templateCode;
            row["导入结果"] = importResult;
            row["导入失败原因"] = importDesc;
            dtbLog.Rows.Add(row);
        }

        private void ShowNoteInfo(string noteMsg, Color color)
        {
            // Unlike ShowCheckErrorInfo, this leaves the submit button's state unchanged.
            this.tr_note.Visible = true;
            this.lblNote.Text = noteMsg;
            this.lblNote.ForeColor = color;
        }
    }
}
