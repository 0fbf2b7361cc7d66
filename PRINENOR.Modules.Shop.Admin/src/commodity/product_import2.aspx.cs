/*
 * Runs a two-step Excel product import on an admin page. The check button saves the uploaded
 * .xls/.xlsx file under the data-import folder, reads it into a DataTable and validates every row;
 * the submit button is enabled only when all rows pass. The saved file's path is kept in
 * ViewState, so the submit postback reloads that same file and inserts one product per row,
 * creating any brand that does not exist yet. Each failed row goes into a log table. If any row
 * fails, that table is left in Session for the import log page; if all succeed, the uploaded file
 * is deleted.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Shop.WebBase;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.Modules.Shop.Core.Models.Commodity;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Shop.Admin.commodity
{
    public partial class product_import2 : BasePage_Edit
    {
        /// <summary>
        /// Physical path of the last successfully saved upload, kept in ViewState across postbacks.
        /// The getter calls ToString on the entry, so it relies on Page_Load having stored an empty
        /// string on the first request.
        /// </summary>
        private string FilePhyPath
        {
            get { return ViewState["FilePhyPath"].ToString(); }
            set { ViewState["FilePhyPath"] = value; }
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // On the first request the path starts empty and submit stays disabled until
            // btnCheckData_Click validates a file.
            if(!Page.IsPostBack)
            {
                FilePhyPath = "";
                btnSubmit.Enabled = false;
            }
        }

        protected void btnCheckData_Click(object sender, System.EventArgs e)
        {
            //1)验证文件是否上传成功，格式是否正确。
            string fileName = fuFile.PostedFile.FileName;
            if(fileName == "" || fileName == null)
            {
                JsHelper2013.Alert(Page.ClientScript, this, "请选择好Excel数据文件！");
                return;
            } 

            string[] fileFormatArray = new string[]{"xls","xlsx"};
            // Takes the text after the last dot and lowercases it, e.g. "Goods.XLSX" gives "xlsx".
            // A name with no dot gives LastIndexOf -1, so nothing is removed and the whole
            // lowercased name is compared against the list.
            string fileFormat = fileName.Remove(0,fileName.LastIndexOf(".")+1).ToLower();
            if(Array.IndexOf(fileFormatArray, fileFormat ) == -1)
            {
                JsHelper2013.Alert(Page.ClientScript, this, "文件格式错误，Excel数据文件的扩展名应为.xls或.xlsx！");
                return;
            }

            // The server-side name is a 14-digit year-to-second timestamp plus the original
            // extension, so the client's file name is not used on disk.
            string sFileName = DateTime.Now.ToString("yyyyMMddHHmmss",System.Globalization.CultureInfo.InvariantCulture)+"."+fileFormat;

            string serverFilePath = "";
            try
            {
                string folder = PRINENOR.FX.Core.Config.ResourceConfig.GetDataImportResourcePhyRootFolder();
                if(!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                // The path is stored only after SaveAs succeeds. It stays stored even if the
                // validation below fails; in that case submit is kept disabled instead.
                serverFilePath = folder + "\\" + sFileName;
                fuFile.PostedFile.SaveAs(serverFilePath);

                FilePhyPath = serverFilePath;
            }
            catch(Exception ex)
            {
                ShowNoteInfo("上传失败：" + ex.Message,Color.Red);
                return;
            }

            DataTable dtbExcel = null;
            try
            {
                dtbExcel = ExcelHelper.LoadExcelFileToDataTable(serverFilePath);
            }
            catch(Exception ex)
            {
                ShowNoteInfo("加载Excel数据时发生异常：" + ex.Message, Color.Red);
                return;
            }

            // Any exception in the validation loop lands in the catch below, which shows the
            // message and disables submit. One example is a missing header column when a row is
            // indexed by name.
            try
            {
                //2)数据校验
                if(dtbExcel == null || dtbExcel.Rows.Count == 0)
                {
                    ShowNoteInfo("Excel数据文件中内容为空！", Color.Red);
                    return;
                }

                // All categories are loaded once and matched in memory for each row, not queried
                // per row.
                ProductCategory productCategoryBll = new ProductCategory();
                DataTable dtbCategoryList = productCategoryBll.GetDataList("","Order_Index ASC");

                Brand brandBll = new Brand();
                DataTable dtbBrandList = brandBll.GetDataList("","Order_Index ASC");

                // Starts at 1 and is incremented before each row is checked. The first data row is
                // therefore reported as row 2, matching a sheet whose row 1 holds headers; the
                // third data row is reported as row 4.
                int nCheckRowNo = 1;//当前校验的行的序号
                foreach(DataRow dr in dtbExcel.Rows)
                {
                    nCheckRowNo ++;//填装前先自加一次（第2行才是第一行数据）

                    // Columns are read by header text: category, brand, product name, price,
                    // weight, stock count and minimum order count. All seven must exist in the
                    // sheet.
                    string strCategoryName = dr["所属分类"].ToString();
                    string strBrandName = dr["商品品牌"].ToString();
                    string strProductName = dr["商品名称"].ToString();
                    string strPrice = dr["售价"].ToString();
                    string strWeight = dr["重量"].ToString();
                    string strStockCount =dr["库存数量"].ToString();
                    string strMinOrderCount = dr["起售数量"].ToString();

                    #region 校验“所属分类”
                    // Validation stops at the first failing field of the first failing row: each
                    // failure shows one message and returns, so a check reports only one error.
                    if(string.IsNullOrEmpty(strCategoryName.Trim()))
                    {
                        ShowCheckErrorInfo(nCheckRowNo,"所属分类不能为空");
                        return ;
                    }

                    // Single quotes are doubled so a category name containing an apostrophe still
                    // forms a valid DataTable.Select filter. The name must match an existing
                    // category exactly.
                    DataRow[] dr_Categorys = dtbCategoryList.Select("Category_Name='" + strCategoryName.Replace("'", "''") + "'");
                    if(dr_Categorys == null || dr_Categorys.Length == 0)
                    {
                        ShowCheckErrorInfo(nCheckRowNo,"系统中不存在分类“" + strCategoryName + "”，请先在系统中创建该分类！");
                        return ;
                    }
                    #endregion

                    #region 校验“商品品牌”
                    // A brand only has to be non-empty here, because brands not yet in the system
                    // are created during import rather than rejected.
                    if(string.IsNullOrEmpty(strBrandName.Trim()))
                    {
                        ShowCheckErrorInfo(nCheckRowNo,"商品品牌不能为空");
                        return ;
                    }
                    #endregion

                    #region 校验“商品名称”
                    if(string.IsNullOrEmpty(strProductName))
                    {
                        ShowCheckErrorInfo(nCheckRowNo,"商品名称不能为空！");
                        return ;
                    }

                    // The limit of 100 is measured by StringHelper.GetStrBytes, not by string
                    // length.
                    if(StringHelper.GetStrBytes(strProductName) > 100)
                    {
                        ShowCheckErrorInfo(nCheckRowNo,"商品名称超长，不能超过50个汉字或100个英文字符！");
                        return ;
                    }
                    #endregion

                    #region 校验“售价”
                    if(string.IsNullOrEmpty(strPrice))
                    {
                        ShowCheckErrorInfo(nCheckRowNo,"售价不能为空！");
                        return ;
                    }

                    if(!string.IsNullOrEmpty(strPrice))
                    {
                        // Because of short-circuit evaluation, decimal.Parse is reached only for
                        // text IsDecimal accepts. Negative prices are rejected and zero is
                        // allowed.
                        if(!DataValidator.IsDecimal(strPrice) || decimal.Parse(strPrice) < 0)
                        {
                            ShowCheckErrorInfo(nCheckRowNo,"售价不是有效的金额数字！");
                            return ;
                        }
                    }
                    #endregion

                    #region 校验“重量”
                    if(string.IsNullOrEmpty(strWeight))
                    {
                        ShowCheckErrorInfo(nCheckRowNo,"重量不能为空！");
                        return ;
                    }

                    if(!string.IsNullOrEmpty(strWeight))
                    {
                        // Weight must pass IsInt and be at least 0. The same rule applies to stock
                        // count and, when given, to minimum order count.
                        if(!DataValidator.IsInt(strWeight) || int.Parse(strWeight) < 0)
                        {
                            ShowCheckErrorInfo(nCheckRowNo,"重量不是有效的数字（必须为正整数）！");
                            return ;
                        }
                    }
                    #endregion

                    #region 校验“库存数量”
                    if(string.IsNullOrEmpty(strStockCount))
                    {
                        ShowCheckErrorInfo(nCheckRowNo,"库存数量不能为空！");
                        return ;
                    }

                    if(!string.IsNullOrEmpty(strStockCount))
                    {
                        if(!DataValidator.IsInt(strStockCount) || int.Parse(strStockCount) < 0)
                        {
                            ShowCheckErrorInfo(nCheckRowNo,"库存数量不是有效的数字（必须为正整数）！");
                            return ;
                        }
                    }
                    #endregion

                    #region 校验“起售数量”
                    // Minimum order count is optional: an empty cell skips the check entirely.
                    if(!string.IsNullOrEmpty(strMinOrderCount))
                    {
                        if(!DataValidator.IsInt(strMinOrderCount) || int.Parse(strMinOrderCount) < 0)
                        {
                            ShowCheckErrorInfo(nCheckRowNo,"起售数量不是有效的数字（必须为正整数）！");
                            return ;
                        }
                    }
                    #endregion
                }

                // Reached only when every row passed; it clears any earlier error and enables
                // submit.
                ClearCheckErrorInfo();
                JsHelper2013.Alert(Page.ClientScript, this, "数据校验通过！");
                btnSubmit.Enabled = true;
            }
            catch(Exception ex)
            {
                ShowNoteInfo("校验Excel数据时发生异常：" + ex.Message, Color.Red);
                btnSubmit.Enabled = false;
            }
        }
      
        /// <summary>
        /// Shows the failing row number and message, e.g. row 3 with an empty brand, and disables
        /// submit so a file that failed the check can't be imported.
        /// </summary>
        private void ShowCheckErrorInfo(int rowNo,string errorMsg)
        {
            tr_note.Visible = true;
            lblNote.Text = "校验未通过：第 " + rowNo + " 行：" + errorMsg;
            lblNote.ForeColor = Color.Red;

            btnSubmit.Enabled = false;
        }

        /// <summary>
        /// Hides the note row and re-enables submit. It is called only after a full successful
        /// check.
        /// </summary>
        private void ClearCheckErrorInfo()
        {
            tr_note.Visible = false;
            lblNote.Text = "";
            lblNote.ForeColor = Color.Black;

            btnSubmit.Enabled = true;
        }

  
        /// <summary>
        /// Re-reads the file saved by the last check rather than a new upload, so the imported data
        /// is the data that was validated. Each row ends as exactly one success or one failure, so
        /// the two counts add up to the row count unless the outer catch stops the loop.
        /// </summary>
        protected void btnSubmit_Click(object sender, System.EventArgs e)
        {
            // An empty path means no file has yet been saved in this page's ViewState.
            if(string.IsNullOrEmpty(FilePhyPath))
            {
                JsHelper2013.Alert(Page.ClientScript, this, "请重新校验数据后再执行导入！");
                return;
            }

            DataTable dtbExcel = null;
            try
            {
                dtbExcel = ExcelHelper.LoadExcelFileToDataTable(FilePhyPath);
            }
            catch(Exception ex)
            {
                ShowNoteInfo("加载Excel数据时发生异常：" + ex.Message, Color.Red);
                return;
            }

            try
            {
                if(dtbExcel == null || dtbExcel.Rows.Count == 0)
                {
                    ShowNoteInfo("Excel数据文件中内容为空！", Color.Red);
                    return;
                }

                ProductCategory productCategoryBll = new ProductCategory();
                DataTable dtbCategoryList = productCategoryBll.GetDataList("","Order_Index ASC");

                Brand brandBll = new Brand();
                DataTable dtbBrandList = brandBll.GetDataList("","Order_Index ASC");

                ProductInfo productInfo = null;
                Product productBll = new Product();

                // totalRowCnt is compared with the success count at the end to choose between the
                // all-succeeded and partial outcomes.
                int totalRowCnt = dtbExcel.Rows.Count;
                int importSuccessCnt = 0;//导入成功的记录数
                int importFailCnt = 0;//导入失败的记录数
                // The log has three columns: product name, result and failure reason. AddImportLog
                // fills rows in this shape.
                DataTable dtbImportLog = new DataTable();//导入日志
                dtbImportLog.Columns.Add(new DataColumn("项目名称"));
                dtbImportLog.Columns.Add(new DataColumn("导入结果"));
                dtbImportLog.Columns.Add(new DataColumn("导入失败原因"));

                foreach (DataRow dr in dtbExcel.Rows) 
                {
                    #region 第一步：获取“所属分类”、“商品品牌”的ID值。

                    // The IDs stay 0 when the category lookup finds no match; when there are
                    // several matches, only the first is used.
                    int nCategoryID = 0;
                    int nProductTypeID = 0;
                    int nBrandID = 0;

                    string strCategoryName = dr["所属分类"].ToString();
                    string strBrandName = dr["商品品牌"].ToString();
                    string strProductName = dr["商品名称"].ToString();

                    string strPrice = dr["售价"].ToString();
                    string strWeight = dr["重量"].ToString();
                    string strStockCount =dr["库存数量"].ToString();
                    string strMinOrderCount = dr["起售数量"].ToString();
                    string strProductDesc = string.Empty;


                    // Here the category name goes through
                    // SecurityHelper.FiltrateSqlInjectionCharacters before it is placed in the
                    // Select filter.
                    strCategoryName = SecurityHelper.FiltrateSqlInjectionCharacters(strCategoryName);


                    DataRow[] dr_Categorys = dtbCategoryList.Select("Category_Name='" + strCategoryName + "'");
                    if(dr_Categorys != null && dr_Categorys.Length > 0)
                    {
                        nCategoryID = Convert.ToInt32(dr_Categorys[0]["Category_ID"].ToString());
                        nProductTypeID = Convert.ToInt32(dr_Categorys[0]["ProductType_ID"].ToString());
                    }

                    // An existing brand is matched by exact name, with quotes doubled for the
                    // filter. Otherwise a new active brand is created; its name is reused for its
                    // SEO fields and its input code comes from
                    // CodeChangeHelper.GetPinYinCodeUpper.
                    DataRow[] dr_Brands = dtbBrandList.Select("Brand_Name='" + strBrandName.Replace("'", "''") + "'");
                    if(dr_Brands != null && dr_Brands.Length > 0)
                    {
                        nBrandID = int.Parse(dr_Brands[0]["Brand_ID"].ToString());
                    }
                    else
                    {
                        BrandInfo brandInfo = new BrandInfo();
                        brandInfo.Brand_Name = strBrandName;
                        brandInfo.Input_Code = CodeChangeHelper.GetPinYinCodeUpper(strBrandName);
                        brandInfo.Brand_Logo = string.Empty;
                        brandInfo.Company_URL = string.Empty;
                        brandInfo.Brand_Desc = string.Empty;
                        brandInfo.SEO_Title = strBrandName;
                        brandInfo.SEO_Keywords = strBrandName;
                        brandInfo.SEO_Description = strBrandName;
                        brandInfo.Status = "1";

                        string retMsg = null;
                        int retID = 0;
                        bool addBrdRet = brandBll.Add(brandInfo,out retID,out retMsg);
                        // If the brand can't be created, the row is logged as failed and skipped,
                        // so no product is added for it.
                        if(!addBrdRet)
                        {
                            importFailCnt ++;
                            AddImportLog(dtbImportLog, strProductName, "失败", "自动创建品牌“"+strBrandName+"”失败：" + retMsg);
                            continue;
                        }
                        // Reloading the list after a brand is created lets later rows with the
                        // same brand name find it. For example, two rows naming one new brand
                        // create it only once.
                        dtbBrandList = brandBll.GetDataList("","Order_Index ASC");//重新加载品牌列表

                        nBrandID = retID;
                    }

                    #endregion

                    // Everything from here to the Add call sits inside a per-row try. A parse
                    // error or a failed Add therefore marks only this row as failed, and the loop
                    // continues.
                    try
                    {
                        productInfo = new ProductInfo();

                        productInfo.ProductType_ID = nProductTypeID;
                        productInfo.ProductCategory_ID = nCategoryID;
                        productInfo.Brand_ID = nBrandID;
                        productInfo.Product_Code = string.Empty;
                        productInfo.GoodsNo = string.Empty;
                        productInfo.Product_Name = strProductName;
                        // A failure to compute the input code is ignored and leaves Input_Code
                        // unset; the product is still added.
                        try
                        {
                            productInfo.Input_Code = CodeChangeHelper.GetPinYinCodeUpper(productInfo.Product_Name);
                        }
                        catch
                        { }

                        productInfo.Unit = string.Empty;
                        // Market price is copied from the sale price. Any value that fails to
                        // parse throws into the per-row catch.
                        productInfo.Price = decimal.Parse(strPrice);
                        productInfo.Market_Price = productInfo.Price;
                        productInfo.Order_Index = 0;
                        productInfo.Promotion_Image = string.Empty;
                        productInfo.Product_ShortDesc = string.Empty;
                        productInfo.Product_Desc = strProductDesc;
                        productInfo.SaleSupport_Desc = string.Empty;
                        productInfo.Parameters_Desc = string.Empty;
                        productInfo.PackingList_Desc = string.Empty;

                        productInfo.Stars = 0;
                        // The column is optional, as at the check step, so an empty value is skipped.
                        if(!string.IsNullOrEmpty(strMinOrderCount))
                            productInfo.Min_Order_Count = int.Parse(strMinOrderCount);
                        productInfo.Stock_Count = int.Parse(strStockCount);
                        productInfo.Weight = int.Parse(strWeight);

                        productInfo.Is_New = "0";
                        productInfo.Is_Commend = "0";
                        productInfo.Is_Hot = "0";
                        productInfo.Is_Has_SKU = "0";
                        productInfo.Hit_Count = 0;
                        productInfo.Take_Count = 0;
                        productInfo.Order_Count = 0;
                        productInfo.Is_Support_Comment = "1";
                        productInfo.Comment_Count = 0;
                        productInfo.Haoping_Count = 0;
                        productInfo.Zhongping_Count = 0;
                        productInfo.Chaping_Count = 0;
                        productInfo.Share_Count = 0;
                        productInfo.Product_Image1 = string.Empty;

                        productInfo.SEO_Title = strProductName;
                        productInfo.SEO_Keywords = strProductName;
                        productInfo.SEO_Description = strProductName;
                      
                        // The product is stamped with the current time and the employee ID and
                        // name supplied by the base page.
                        productInfo.Create_Date = DateTime.Now;
                        productInfo.Operator_Code = EmployeeID;
                        productInfo.Operator_Name = EmployeeName;
                        productInfo.Status = "1";

                        string retMsg = null;
                        // A false result is turned into an exception carrying retMsg, so it goes
                        // through the same failure counting and logging as parse errors.
                        bool addRet = productBll.Add(productInfo, null, null, out retMsg);

                        if(addRet)
                            importSuccessCnt ++;
                        else
                            throw new Exception(retMsg);
                    }
                    catch(Exception ex)
                    {
                        importFailCnt ++;
                        AddImportLog(dtbImportLog, strProductName, "失败", ex.Message);
                    }
                }

                tr_note.Visible = true;
                // Only a fully successful import disables submit and deletes the uploaded file; a
                // failed delete is ignored. After a partial import the file is kept.
                if(importSuccessCnt == totalRowCnt)
                {
                    ShowNoteInfo("导入完毕！共 " + totalRowCnt.ToString() + " 条记录， 全部导入成功！", Color.Green);

                    btnSubmit.Enabled = false;
                    try
                    {
                        File.Delete(FilePhyPath);
                    }
                    catch{}
                }
                else
                {
                    // The log is stored under SHOP_PRODUCT_IMPORTLOG2, the key product_importlog2
                    // reads. The note links to that page through the client-side viewImportLog
                    // function.
                    Session["SHOP_PRODUCT_IMPORTLOG2"] = dtbImportLog;
                    ShowNoteInfo("导入完毕！共 " + totalRowCnt.ToString() + " 条记录， 成功导入 " + importSuccessCnt.ToString() + " 条，失败 " + importFailCnt.ToString() + " 条(<a href='javascript:viewImportLog();' class='error'>点此查看导入日志</a>)", Color.Red);
                }
            }
            catch(Exception ex)
            {
                // Reached by exceptions outside the per-row try, such as a missing column or the
                // brand Add throwing. Rows added before the failure stay added.
                ShowNoteInfo("导入数据时发生异常：" + ex.Message, Color.Red);
            }
        }

        /// <summary>
        /// 添加导入日志
        /// </summary>
        /// <param name="dtbLog">日志记录表（行结构见本页面带码）</param>
        /// <param name="templateCode">模板编号</param>
        /// <param name="importResult">导入结果</param>
        /// <param name="importDesc">失败原因</param>
        private void AddImportLog(DataTable dtbLog,string templateCode, string importResult, string importDesc)
        {
            // Columns are set by name, so the table must be the one built in btnSubmit_Click with
            // its three columns. The templateCode argument receives the product name.
            DataRow dr = dtbLog.NewRow();
            dr["项目名称"] = templateCode;
            dr["导入结果"] = importResult;
            dr["导入失败原因"] = importDesc;

            dtbLog.Rows.Add(dr);
        }
        /// <summary>
        /// 显示提示信息
        /// </summary>
        /// <param name="noteMsg"></param>
        private void ShowNoteInfo(string noteMsg, Color color)
        {
            // Shows the note row with the given text and colour. Unlike ShowCheckErrorInfo, it
            // leaves the submit button as it is.
            tr_note.Visible = true;
            lblNote.Text = noteMsg;
            lblNote.ForeColor = color;
        }
    }
}
