/*
 * Imports gift dictionary rows from an uploaded Excel sheet in two steps. btnCheckData_Click saves
 * the upload under a timestamped name, keeps its server path in ViewState through FilePhyPath and
 * validates every row. Only if all rows pass does it enable the submit button and, depending on
 * the soft type, the scope dropdown. btnSubmit_Click reloads the saved file and picks the shop
 * code: the current shop, or "000" for global data with the privilege. It then finds or creates
 * each row's category and adds each gift, collecting failures in a table. A fully successful
 * import deletes the file; otherwise, the failure table is put in Session for viewing.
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
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Gift;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.Gift;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;
using Dalrora.UPMS.API;

//礼品数据字典导入(页面)
namespace PRINENOR.Modules.Membershop.gift
{
    /// <summary>
    /// Imports gift dictionary entries from Excel and creates any missing categories along the way.
    /// </summary>
    public class gift_import : BasePage_Edit
    {
        protected HtmlForm Form1;
        protected FileUpload fuFile;
        protected DropDownList ddlImportOption;
        protected HtmlTableRow tr_note;
        protected Label lblNote;
        protected Button btnCheckData;
        protected Button btnSubmit;

        /// <summary>
        /// 已上传文件的物理路径
        /// </summary>
        private string FilePhyPath
        {
            // ViewState carries the path from the check postback to the submit postback. Page_Load
            // sets it to an empty string on the first load, because reading it while unset would
            // call ToString on null.
            get { return ViewState["FilePhyPath"].ToString(); }
            set { ViewState["FilePhyPath"] = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                FilePhyPath = "";
                // Import stays blocked until a check passes.
                btnSubmit.Enabled = false;
                // The scope option stays off until a check passes. After that it depends on the
                // soft type.
                ddlImportOption.Enabled = false;
            }
        }

        protected void btnCheckData_Click(object sender, EventArgs e)
        {
            // Only the client file name is checked here; an empty name means no file was chosen.
            string FilePath = fuFile.PostedFile.FileName;
            if (FilePath == "" || FilePath == null)
            {
                JsHelper2013.Alert(Page.ClientScript, this, "请选择好Excel数据文件！");
                return;
            }
            string[] fileExt = new string[] { "xls", "xlsx" };
            // The extension is the text after the last dot, lowercased: "gifts.XLSX" gives "xlsx".
            // A name with no dot yields the whole name, which is not in the list and is rejected.
            string fileExtStr = FilePath.Remove(0, FilePath.LastIndexOf(".") + 1).ToLower();
            if (Array.IndexOf(fileExt, fileExtStr) == -1)
            {
                JsHelper2013.Alert(Page.ClientScript, this, "文件格式错误，Excel数据文件的扩展名应为.xls或.xlsx！");
                return;
            }
            // The stored name is the current time to the second plus the extension, so the
            // client's file name is not used on the server.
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
                // The path is stored in ViewState only after the file is written, so a failed save
                // leaves the earlier value in place.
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
                // An empty sheet stops the check here with submit still disabled.
                if (xdt == null || xdt.Rows.Count == 0)
                {
                    tr_note.Visible = true;
                    lblNote.Text = "数据文件中内容为空！";

                    return;
                }

                //2、处理Excel中的数据
                int rNo = 1;
                string giftCategory, itemCode, itemName, unit, costPoints, isAutoStockMng;
                foreach (DataRow row in xdt.Rows)
                {
                    // rNo is incremented before use, so the first DataRow is reported as row 2.
                    // That matches the sheet when row 1 holds the headers.
                    rNo++;

                    // Columns are read by their Chinese header names. A missing header throws and
                    // is reported by the catch at the end of this method.
                    giftCategory = row["所属分类"].ToString();
                    itemCode = row["礼品编码"].ToString();
                    itemName = row["礼品名称"].ToString();
                    unit = row["单位"].ToString();
                    costPoints = row["兑换分值"].ToString();
                    isAutoStockMng = row["自动库存管理"].ToString();

                    //校验数据
                    if (string.IsNullOrEmpty(giftCategory.Trim()))
                    {
                        // Validation stops at the first bad row, so each check shows at most one
                        // error.
                        ShowCheckErrorInfo(rNo, "所属分类不能为空");
                        return;
                    }
                    // A code is required only when GiftCode_CreateType is "1". The import loop
                    // below checks ItemCode_CreateType instead.
                    if (base.SystemConfig.BizConfigInfo.GiftCode_CreateType == "1" && string.IsNullOrEmpty(itemCode))
                    {
                        ShowCheckErrorInfo(rNo, "礼品编码不能为空！");
                        return;
                    }
                    if (string.IsNullOrEmpty(itemName))
                    {
                        ShowCheckErrorInfo(rNo, "礼品名称不能为空！");
                        return; 
                    }
                    // The limit is in bytes: 25 two-byte characters, or 50 one-byte characters,
                    // fit exactly.
                    if(StringHelper.GetStrBytes(itemName) > 50)//汉字占两位，不超过25个汉字
                    {
                        ShowCheckErrorInfo(rNo, "礼品名称超长，不能超过25个汉字或50个英文字符！");
                        return;
                    }
                    if (string.IsNullOrEmpty(unit))
                    {
                        ShowCheckErrorInfo(rNo, "单位不能为空！");
                        return;
                    }
                    if(StringHelper.GetStrBytes(unit) > 20)//汉字占两位，不超过10个汉字
                    {
                        ShowCheckErrorInfo(rNo, "单位超长，不能超过10个汉字或20个英文字符！");
                        return;
                    }
                    // Points must pass DataValidator.IsInt here before the import later parses
                    // them as integers.
                    if (!DataValidator.IsInt(costPoints))
                    {
                        ShowCheckErrorInfo(rNo, "兑换分值必须为整数！");
                        return;
                    }
                    // Blank is allowed and means disabled. Any other text must match exactly, with
                    // no trimming.
                    if (!string.IsNullOrEmpty(isAutoStockMng) && 
                        (!isAutoStockMng.Equals("启用") && !isAutoStockMng.Equals("不启用")))
                    {
                        ShowCheckErrorInfo(rNo, "自动库存管理必须为“启用”或“不启用”！");
                        return;
                    }
                }

                //3、汇总数据、并反馈给用户
                ClearCheckErrorInfo();
                // Reaching this point means every row passed: the note area is hidden and submit
                // is enabled.
                JsHelper2013.Alert(Page.ClientScript, this, "数据校验通过！");
                btnSubmit.Enabled = true;
                // SoftType "1" keeps the scope dropdown disabled even after a passing check.
                if (SystemInfo.SoftInfo.SoftType == "1")
                {
                    ddlImportOption.Enabled = false;
                }
                else
                {
                    ddlImportOption.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                // An unexpected error while checking disables both submit and the scope dropdown,
                // so the file cannot be imported without a passing check.
                tr_note.Visible = true;
                lblNote.Text = "校验Excel数据时发生异常：" + ex.Message;
                lblNote.ForeColor = System.Drawing.Color.Black;
                btnSubmit.Enabled = false;
                ddlImportOption.Enabled = false;
            }
        }

        /// <summary>
        /// Shows the failing row number and message in red and disables submit. FilePhyPath still
        /// points at the saved file, so the disabled button is what blocks the import.
        /// </summary>
        private void ShowCheckErrorInfo(int rowNo, string errorMsg)
        {
            tr_note.Visible = true;
            lblNote.Text = "校验未通过：第 " + rowNo + " 行：" + errorMsg;
            lblNote.ForeColor = System.Drawing.Color.Red;
            btnSubmit.Enabled = false;
        }

        /// <summary>
        /// Hides and resets the note area after a passing check and re-enables submit.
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
            // An empty path means no file has been saved through this page's ViewState yet.
            if (string.IsNullOrEmpty(FilePhyPath))
            {
                JsHelper2013.Alert(Page.ClientScript, this, "请重新校验数据后再执行导入！");
                return;
            }

            DataTable xdt = null;
            try
            {
                // The file is read again from disk, so the import works on the same saved file
                // that was checked.
                xdt = ExcelHelper.LoadExcelFileToDataTable(FilePhyPath);
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;
                lblNote.Text = "加载Excel数据时发生异常：" + ex.Message;

                return;
            }

            string shopCode = "";
            // Value "1" saves the gifts as global data under shop code "000", which needs extra
            // privilege.
            if (ddlImportOption.SelectedValue == "1")   //导入为全局数据
            {
                if (!Privilege.HasGlobalDataPrivs(base.UserID))
                {
                    this.ShowNoteInfo("您没有导入全局数据字典的权限！", System.Drawing.Color.Red);
                    return;
                }
                shopCode = "000";
            }
            else
            {
                shopCode = base.ShopCode;
            }

            try
            {
                if (xdt == null || xdt.Rows.Count == 0)
                {
                    tr_note.Visible = true;
                    lblNote.Text = "Excel数据文件中内容为空！";

                    return;
                }
                //1、取所属分类
                GiftCategory classBLL = new GiftCategory();
                // Loaded once for all shops and refreshed only after a category is created, so
                // later rows reuse the new category.
                DataTable dtCategory = classBLL.GetDataList("", "Category_Code ASC");
                GiftInfo Model = null;
                Core.Business.Basic.Gift bll = new Core.Business.Basic.Gift();
                // As in checking, the header row, if present, is counted as data.
                int allCnt = xdt.Rows.Count;
                int sucCnt = 0;
                int errCnt = 0;

                //2、定义错误记录表
                DataTable dtErrors = new DataTable();
                dtErrors.Columns.Add(new DataColumn("项目名称"));
                dtErrors.Columns.Add(new DataColumn("导入失败原因"));

                //3、处理文件
                string giftCategory, itemCode, itemName, unit, costPoints, isAutoStockMng;
                // Each row is handled on its own. A category or save failure adds a row to
                // dtErrors and the loop moves on to the next row.
                foreach (DataRow row in xdt.Rows)
                {
                    giftCategory = row["所属分类"].ToString();
                    itemCode = row["礼品编码"].ToString();
                    itemName = row["礼品名称"].ToString();
                    unit = row["单位"].ToString();
                    costPoints = row["兑换分值"].ToString();
                    isAutoStockMng = row["自动库存管理"].ToString();
                    string categoryCode = "";   //所属分类编码

                    //3.1、将单引号过滤掉，防止SQL查询出错
                    giftCategory = SecurityHelper.FiltrateSqlInjectionCharacters(giftCategory);

                    //3.2、取所属分类编码,如果没有所属分类，则创建所属分类
                    DataRow[] rows = dtCategory.Select("Category_Name='" + giftCategory + "'");
                    // The first category with exactly this name supplies the code.
                    if (rows != null && rows.Length > 0)
                    {
                        categoryCode = rows[0]["Category_Code"].ToString();
                    }
                    else
                    {
                        //3.2.1、创建一个所属分类
                        GiftCategoryInfo Model_Category = new GiftCategoryInfo
                        {
                            Category_Code = null,
                            Category_Name = giftCategory,
                            Status = ((int)DictDataStatus.Enabled).ToString("d")
                        };
                        string msgForCategory = null;
                        string newCategoryCode = null;
                        // Category_Code is null here and the new code comes back through
                        // newCategoryCode.
                        bool isAdd = classBLL.Add(Model_Category, true, out newCategoryCode, out msgForCategory);

                        if (!isAdd) //失败，则提示如下信息
                        {
                            errCnt++;
                            DataRow errRow = dtErrors.NewRow();
                            errRow["项目名称"] = itemName;
                            errRow["导入失败原因"] = "自动创建分类“" + giftCategory + "”失败：" + msgForCategory;
                            dtErrors.Rows.Add(errRow);
                            // The row is skipped and the loop continues.
                            continue;
                        }
                        else //成功，则重新获取分类代码
                        {
                            dtCategory = classBLL.GetDataList("", "Category_Code ASC");
                            categoryCode = newCategoryCode;
                        }
                    }

                    if (base.SystemConfig.BizConfigInfo.ItemCode_CreateType == "2")
                    {
                        // This replaces any code from the sheet with a newly generated one.
                        itemCode = bll.GetNewItemCode(base.SystemConfig);
                    }

                    bool isAutoStockManage;
                    // Blank means disabled, and only the exact text 启用 enables the flag, matching
                    // the values the check accepted.
                    if (string.IsNullOrEmpty(isAutoStockMng))
                    {
                        isAutoStockManage = false;
                    }
                    else
                    {
                        isAutoStockManage = isAutoStockMng == "启用";
                    }
                    //创建礼品信息
                    try
                    {
                        Model = new GiftInfo();
                        // Every imported gift is saved as a Product item with purchase price 0,
                        // enabled status and the chosen shop scope.
                        Model.Item_Type = ((int)GiftType.Product).ToString("d");
                        Model.Item_Code = itemCode;
                        Model.Item_Name = itemName;
                        try
                        {
                            // Input_Code is the upper-case pinyin of the name. If conversion fails
                            // it is left unset and the gift is still saved.
                            Model.Input_Code = CodeChangeHelper.GetPinYinCodeUpper(Model.Item_Name);
                        }
                        catch { }
                        Model.Unit = unit;
                        Model.Purchase_Price = 0;
                        Model.Create_Date = System.DateTime.Now;
                        Model.Operator_Code = base.EmployeeID;
                        Model.Operator_Name = base.EmployeeName;
                        Model.Category_Code = categoryCode;
                        try
                        {
                            // A non-numeric or blank value silently becomes 0 points.
                            Model.Cost_Points = int.Parse(costPoints);
                        }
                        catch
                        {
                            Model.Cost_Points = 0;
                        }
                        Model.Remark = "";
                        Model.Item_Desc = "";
                        Model.Status = ((int)DictDataStatus.Enabled).ToString("d");
                        Model.Shop_Code = shopCode;
                        // The stock flag is stored as the numeric value of IsAutoStockManage.
                        Model.Is_Auto_StockManage = isAutoStockManage ? ((int)IsAutoStockManage.Yes).ToString("d") : ((int)IsAutoStockManage.No).ToString("d");
                        string msg = null;
                        // A failed save is turned into an exception so it lands in the per-row
                        // catch below.
                        if (bll.Add(Model, out msg))
                        {
                            sucCnt++;
                        }
                        else
                        {
                            throw new Exception(msg);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Row errors are counted and the loop continues, so one bad row never
                        // stops the rest.
                        errCnt++;
                        DataRow errRow = dtErrors.NewRow();
                        errRow["项目名称"] = itemName;
                        errRow["导入失败原因"] = ex.Message;
                        dtErrors.Rows.Add(errRow);
                        continue;
                    }
                }

                tr_note.Visible = true;
                // Success is judged against the full row count: for 10 rows with 7 saved and 3
                // failed, the note turns red and reports 7 and 3.
                if (sucCnt == allCnt)
                {
                    ShowNoteInfo("导入完毕！共 " + allCnt + " 条记录， 全部导入成功！", System.Drawing.Color.Green);
                    // Disabling submit after full success stops the same file from being imported
                    // twice. Errors while deleting the saved file are ignored.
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
                    // The file is kept and rows that already succeeded are not tracked, so
                    // re-submitting the same file tries them again.
                    Session["GIFT_DICT_IMPORTERRORS"] = dtErrors;
                    // The message embeds a link that calls viewerrors() to show the failures
                    // stored in Session.
                    ShowNoteInfo("导入完毕！共 " + allCnt + " 条记录， 成功导入 " + sucCnt + " 条，失败 " + errCnt + " 条(<a href='javascript:viewerrors();' class='error'>点此查看失败明细</a>)", System.Drawing.Color.Red);
                }
            }
            catch (Exception ex)
            {
                // Errors outside the per-row handling, such as failing to load the categories, end
                // the import with a red note.
                ShowNoteInfo("导入数据时发生异常：" + ex.Message, System.Drawing.Color.Red);
            }
        }

        /// <summary>
        /// Shows the note row with the given message and text color; the import uses it for
        /// privilege, result and failure messages.
        /// </summary>
        private void ShowNoteInfo(string noteMsg, System.Drawing.Color color)
        {
            tr_note.Visible = true;
            lblNote.Text = noteMsg;
            lblNote.ForeColor = color;
        }
    }
}
