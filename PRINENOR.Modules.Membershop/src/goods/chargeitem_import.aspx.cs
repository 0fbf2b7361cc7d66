/*
 * Lets a user upload an Excel sheet of charge items, check every row, and then import the rows as
 * items for the current shop or for the global dictionary. The check click saves the upload under
 * the data-import folder and keeps its path in view state through FilePhyPath. It then validates
 * each row and enables the submit button only when all rows pass. The submit click reloads the
 * saved file, creates any missing categories, maps the sheet's Chinese labels to enum codes, fills
 * defaults and adds each item, counting successes and failures. Failed rows are put in session for
 * the error-view page, and a fully successful import deletes the file.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Globalization;
using System.Drawing;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core.Enums;
using Dalrora.UPMS.API;
using ItemType = PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType;
using CommisionType = PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.CommisionType;
using IsAutoStockManage = PRINENOR.Modules.Membershop.Core.Enums.StockManage.IsAutoStockManage;

namespace PRINENOR.Modules.Membershop.goods
{
    /// <summary>
    /// 项目导入 
    /// </summary>
    public partial class chargeitem_import : BasePage_Edit
    {
        /// <summary>
        /// 记录已上传导入的文件的在应用服务器上的物理路径
        /// </summary>
        private string FilePhyPath
        {
            // The getter calls ToString on the view-state entry, so the entry must exist;
            // Page_Load seeds it with "" on the first request so that later postbacks can read it.
            get { return this.ViewState["FilePhyPath"].ToString(); }
            // Stored in view state, so the path survives from the check postback to the later
            // submit postback of the same page.
            set { this.ViewState["FilePhyPath"] = value; }
        }

        #region 页面加载事件
        /// <summary>
        /// Page_Load事件处理方法
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">注册该事件处理方法的附加参数</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs once per page visit. The submit button starts disabled, so it can only be used
            // after a check has passed.
            if (!Page.IsPostBack)
            {
                this.FilePhyPath = "";
                this.btnSubmit.Enabled = false;

                //标准版中，总是导入到门店得了
                this.ddlImportOption.Enabled = false;
            }
        }
        #endregion

        /// <summary>
        /// “校验数据文件”控件的Click事件处理方法
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">注册该事件处理方法的附加参数</param>
        protected void btnCheckData_Click(object sender, EventArgs e)
        {
            // The file name sent by the browser, used only to test for an empty selection and to
            // read the extension.
            string UploadFilePath = this.fuFile.PostedFile.FileName;
            if (UploadFilePath == "" || UploadFilePath == null)
            {
                JsHelper2013.Alert(this.ClientScript, this, "请选择好Excel数据文件！");
                return;
            }

            //只能上传.xls，.xlsx的EXCEL文件
            string[] ValidExtends = new string[] { "xls", "xlsx" };
            // Takes the text after the last dot and lowercases it, e.g. "items.XLSX" gives "xlsx".
            // A name with no dot gives LastIndexOf -1 and Remove(0, 0), so the whole name is
            // compared and normally rejected.
            string FileType = UploadFilePath.Remove(0, UploadFilePath.LastIndexOf(".") + 1).ToLower();
            if (Array.IndexOf(ValidExtends, FileType) == -1)
            {
                JsHelper2013.Alert(this.ClientScript, this, "文件格式错误，Excel数据文件的扩展名应为.xls或.xlsx！");
                return;
            }

            //上传数据文件到服务器上并保存到指定目录，文件名带日期避免名称冲突
            string FileRelPath = DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + "." + FileType;
            // The saved name is a 14-digit second-precision timestamp plus the checked extension,
            // so the browser's file name is not used on disk.
            string PhyRootDir = ""; //文件的存放的物理根目录
            string PhyPath = "";    //要存放的物理路径
            try
            {
                //文件的存放的物理根目录：指定的数据导入文件物理目录
                PhyRootDir = ResourceConfig.GetDataImportResourcePhyRootFolder();
                // Creates the import folder on first use so that SaveAs does not fail on a missing
                // directory.
                if (!Directory.Exists(PhyRootDir))
                {
                    Directory.CreateDirectory(PhyRootDir);
                }
                PhyPath = PhyRootDir + "\\" + FileRelPath;
                // The upload is stored with a backslash join under the configured root.
                fuFile.PostedFile.SaveAs(PhyPath);

                // Set only after SaveAs succeeds. The submit step reads the file from this path,
                // because the upload control holds no file on a later postback.
                this.FilePhyPath = PhyPath;
            }
            catch (Exception ex)
            {
                //给出上传数据文件的记忆提示
                this.tr_note.Visible = true;
                // A failed save returns before FilePhyPath is updated and leaves the submit button
                // as it was.
                this.lblNote.Text = "上传失败：" + ex.Message;
                return;
            }

            // The table's columns are looked up below by their Chinese header names, so a sheet
            // missing any of those headers throws and ends in the outer catch.
            DataTable dt = null;
            try
            {
                //加载Excel数据为数据表
                dt = ExcelHelper.LoadExcelFileToDataTable(PhyPath);
            }
            catch (Exception ex)
            {
                //给出上传数据文件的记忆提示
                this.tr_note.Visible = true;
                this.lblNote.Text = "加载Excel数据时发生异常：" + ex.Message;
                return;
            }
            
            try
            {
                // The header row becomes the column names, so a count of 0 means no data rows;
                // the same limit is applied again at import.
                if (dt == null || dt.Rows.Count == 0)
                {
                    //给出上传数据文件的记忆提示
                    this.tr_note.Visible = true;
                    this.lblNote.Text = "数据文件中内容为空！";
                    return;
                }

                //逐行校验
                int rowNo = 1;
                // The check stops at the first failing row, so only one error is shown at a time.
                // rowNo starts at 1 and is raised before each row, so the first data row is
                // reported as row 2, counting the header as row 1.
                foreach (DataRow dr in dt.Rows)
                {
                    rowNo++;

                    // Every listed column must exist in the sheet, even ones that may be blank, or
                    // the indexer throws.
                    string type = dr["项目类型"].ToString();            //项目类型
                    string category = dr["所属分类"].ToString();       //所属分类
                    string code = dr["项目编码"].ToString();            //项目编码
                    string name = dr["项目名称"].ToString();            //项目名称
                    string unit = dr["项目单位"].ToString();            //项目单位
                    string price = dr["项目单价"].ToString();           //项目单价
                    string xsType = dr["提成类型"].ToString();       //提成类型
                    string xsValue = dr["提成系数"].ToString();       //提成系数
                    string member_discount = dr["会员折扣"].ToString();    //会员折扣
                    string description = dr["项目内涵"].ToString();    //项目内涵
                    string xsAutoManage = dr["自动库存管理"].ToString();    //自动库存管理
                    string StockWarningLine = dr["库存低位警戒线"].ToString(); //库存低位警戒线
                    string DeviceEnabled = dr["是否启用设备ID"].ToString();
                    string AppointEnabled = dr["是否支持预约"].ToString();

                    #region 各种值校验

                    //“类型”为必填项
                    if (string.IsNullOrEmpty(type))
                    {
                        // Type, category, name, unit and price are required. Only category is
                        // trimmed first, so a category of spaces fails while a name of spaces
                        // passes.
                        ShowCheckErrorInfo(rowNo, "类型不能为空！");
                        return;
                    }
                    //“类型”的值只能为：服务、商品或耗材/原料
                    if (!string.IsNullOrEmpty(type))
                    {
                        // Type must match one of the three labels exactly, because the import maps
                        // only these strings to ItemType codes.
                        if (!type.Equals("服务") && !type.Equals("商品") && !type.Equals("耗材/原料"))
                        {
                            ShowCheckErrorInfo(rowNo, "类型必须为“服务”、“商品”或“耗材/原料”！");
                            return;
                        }
                    }

                    //“所属分类”为必填项
                    if (string.IsNullOrEmpty(category.Trim()))
                    {
                        // Category is free text. At import a name not found among existing
                        // categories is created automatically.
                        ShowCheckErrorInfo(rowNo, "所属分类不能为空");
                        return;
                    }

                    //项目编码为必填项（如果设置为了用户自定义编码的话）
                    if (base.SystemConfig.BizConfigInfo.ItemCode_CreateType == "1" && string.IsNullOrEmpty(code))
                    {
                        // A code is required only when ItemCode_CreateType is "1". When it is "2"
                        // the import generates the code and ignores the sheet's value.
                        ShowCheckErrorInfo(rowNo, "项目编码不能为空！");
                        return;
                    }
                    //“项目名称”为必填项
                    if (string.IsNullOrEmpty(name))
                    {
                        ShowCheckErrorInfo(rowNo, "项目名称不能为空！");
                        return;
                    }
                    //“项目名称”长度
                    if (StringHelper.GetStrBytes(name) > 50)
                    {
                        // The limit counts in the units returned by StringHelper.GetStrBytes, not
                        // in characters.
                        ShowCheckErrorInfo(rowNo, "项目名称超长，不能超过25个汉字或50个英文字符！");
                        return;
                    }
                    //“单位”为必填项
                    if (string.IsNullOrEmpty(unit))
                    {
                        ShowCheckErrorInfo(rowNo, "单位不能为空！");
                        return;
                    }

                    //单位长度
                    if (StringHelper.GetStrBytes(unit) > 20)
                    {
                        // The unit uses the same byte count with a limit of 20.
                        ShowCheckErrorInfo(rowNo, "单位超长，不能超过10个汉字或20个英文字符！");
                        return;
                    }

                    //“单价”为必填项
                    if (string.IsNullOrEmpty(price))
                    {
                        ShowCheckErrorInfo(rowNo, "单价不能为空！");
                        return;
                    }
                    //“单价”为有效数字
                    if (!string.IsNullOrEmpty(price))
                    {
                        // A blank price is caught above; this rejects a value that
                        // DataValidator.IsDecimal does not accept.
                        if (!DataValidator.IsDecimal(price))
                        {
                            ShowCheckErrorInfo(rowNo, "单价不是有效的金额数字！");
                            return;
                        }
                    }

                    //“提成类型”的值应为：不计提、按比例计提或按金额计提
                    if (!string.IsNullOrEmpty(xsType))
                    {
                        // A blank commission type is allowed; the import then stores
                        // CommisionType.None.
                        if (!xsType.Equals("不计提") && !xsType.Equals("按比例计提") && !xsType.Equals("按金额计提"))
                        {
                            ShowCheckErrorInfo(rowNo, "如果提成类型不为空，那么其值必须为“不计提”、“按比例计提”或“按金额计提”！");
                            return;
                        }
                    }

                    //“提成系数”
                    if (!string.IsNullOrEmpty(xsValue))
                    {
                        // Every non-blank value must be a decimal, but only the ratio type is
                        // range-checked. For 按金额计提, or for a blank type, any decimal passes; for
                        // example 5 with 按比例计提 fails while 5 with 按金额计提 passes.
                        if (!DataValidator.IsDecimal(xsValue))
                        {
                            ShowCheckErrorInfo(rowNo, "提成系数不是有效的数字！");
                            return;
                        }
                        if (xsType != "不计提")
                        {
                            if (xsType == "按比例计提")
                            {
                                // The range is inclusive, so 0 and 1 are both accepted.
                                if (float.Parse(xsValue) < 0 || float.Parse(xsValue) > 1)
                                {
                                    ShowCheckErrorInfo(rowNo, "提成系数必须为0 ~ 1之间的数字！");
                                    return;
                                }
                            }
                        }
                    }
                    //“会员折扣”
                    if (!string.IsNullOrEmpty(member_discount))
                    {
                        if (!DataValidator.IsDecimal(member_discount))
                        {
                            ShowCheckErrorInfo(rowNo, "会员折扣不是有效的数字！");
                            return;
                        }
                        else
                        {
                            // The discount is a multiplier from 0 to 1 inclusive, e.g. 0.85. A
                            // blank value becomes 1 at import.
                            if (float.Parse(member_discount) < 0 || float.Parse(member_discount) > 1)
                            {
                                ShowCheckErrorInfo(rowNo, "会员折扣必须为0 ~ 1之间的数字！");
                                return;
                            }
                        }
                    }

                    //“库存管理”
                    if (!string.IsNullOrEmpty(xsAutoManage))
                    {
                        // Only the exact labels are accepted; at import any value other than "启用",
                        // including blank, stores No.
                        if (!xsAutoManage.Equals("启用") && !xsAutoManage.Equals("不启用"))
                        {
                            ShowCheckErrorInfo(rowNo, "自动库存管理必须为“启用”或“不启用”！");
                            return;
                        }
                    }

                    // Blank is allowed for both flags and is stored as No at import.
                    if (!string.IsNullOrEmpty(DeviceEnabled))
                    {
                        if (!DeviceEnabled.Equals("是") && !DeviceEnabled.Equals("否"))
                        {
                            ShowCheckErrorInfo(rowNo, "是否启用设备ID必须为“是”或“否”！");
                            return;
                        }
                    }
                    if (!string.IsNullOrEmpty(AppointEnabled))
                    {
                        if (!AppointEnabled.Equals("是") && !AppointEnabled.Equals("否"))
                        {
                            ShowCheckErrorInfo(rowNo, "是否支持预约必须为“是”或“否”！");
                            return;
                        }
                    }
                    #endregion
                }

                // Reached only when no row returned early. This hides the note and enables submit.
                ClearCheckErrorInfo();

                JsHelper2013.Alert(this.ClientScript, this, "数据校验通过！");

                this.btnSubmit.Enabled = true;

                // In SoftType "1" the target stays fixed to the current shop; otherwise the user
                // may pick the global dictionary.
                if (SystemInfo.SoftInfo.SoftType == "1")
                {
                    //标准版中，总是导入到门店（不允许导入到全局）
                    this.ddlImportOption.Enabled = false;
                }
                else
                {
                    this.ddlImportOption.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                // Any unexpected error while checking turns submit and the target choice off
                // again, so the file cannot be imported.
                this.tr_note.Visible = true;
                this.lblNote.Text = "校验Excel数据时发生异常：" + ex.Message;
                this.lblNote.ForeColor = Color.Black;
                this.btnSubmit.Enabled = false;
                this.ddlImportOption.Enabled = false;
            }
        }

        /// <summary>
        /// 显示数据校验错误信息
        /// </summary>
        /// <param name="rowNo">出错的数据行号</param>
        /// <param name="errorMsg">错误信息</param>
        private void ShowCheckErrorInfo(int rowNo, string errorMsg)
        {
            // Also disables submit, so a file with a failing row cannot be imported without a new
            // passing check.
            this.tr_note.Visible = true;
            this.lblNote.Text = "校验未通过：第 " + rowNo + " 行：" + errorMsg;
            this.lblNote.ForeColor = Color.Red;
            this.btnSubmit.Enabled = false;
        }

        /// <summary>
        /// 清除数据校验错误信息
        /// </summary>
        private void ClearCheckErrorInfo()
        {
            // Resets the note area and re-enables submit; it is called only after every row has
            // passed.
            this.tr_note.Visible = false;
            this.lblNote.Text = "";
            this.lblNote.ForeColor = Color.Black;
            this.btnSubmit.Enabled = true;
        }

        /// <summary>
        /// 执行数据导入的Click事件处理方法
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">注册该事件处理方法的附加参数</param>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // Empty means no upload has been saved during this page visit.
            if (string.IsNullOrEmpty(this.FilePhyPath))
            {
                JsHelper2013.Alert(this.ClientScript, this, "请重新校验数据后再执行导入！");
                return;
            }  

            DataTable dt = null;
            try
            {
                //加载Excel数据为数据表
                dt = ExcelHelper.LoadExcelFileToDataTable(this.FilePhyPath);
            }
            catch (Exception ex)
            {
                //给出上传数据文件的记忆提示
                this.tr_note.Visible = true;
                this.lblNote.Text = "加载Excel数据时发生异常：" + ex.Message;
                return;
            }

            //要导入到的门店编码
            string sDstShopCode = "";
            // Option "1" targets the global dictionary, stored under shop code "000", and is only
            // allowed for users with global-data privileges. Any other value imports into the
            // logged-in user's shop.
            if (this.ddlImportOption.SelectedValue == "1")
            {
                //先判断当前登录用户是否具有导入到全局数据字典的权限
                if (!Privilege.HasGlobalDataPrivs(base.UserID))
                {
                    // The check happens before any row is written, so a refused import changes
                    // nothing.
                    ShowNoteInfo("您没有导入全局数据字典的权限！", Color.Red);
                    return;
                }
                //导入到全局数据字典
                sDstShopCode = "000";
            }
            else
            {
                //导入到当前门店
                sDstShopCode = this.ShopCode;
            }

            try
            {
                // The rows are not validated again here; the import relies on the earlier check of
                // the same saved file.
                if (dt == null || dt.Rows.Count == 0)
                {
                    //给出上传数据文件的记忆提示
                    this.tr_note.Visible = true;
                    this.lblNote.Text = "Excel数据文件中内容为空！";
                    return;
                }

                #region 逐行导入，记录导入成功和导入失败的记录数

                //项目分类对象
                ChargeItemCategory catregoryObj = new ChargeItemCategory();
                //当前已存在的项目分类
                DataTable dtItemCateg = catregoryObj.GetDataList("", "Category_Code ASC");

                //项目
                ChargeItemInfo itemInfo = null;
                // One ChargeItem instance is reused for code generation and for every Add.
                ChargeItem itemobj = new ChargeItem();

                // Success is judged by comparing iCountSuccess against this total of sheet rows.
                int iCountAll = dt.Rows.Count;    //正在导入的记录总数
                int iCountSuccess = 0;  //导入成功的数量
                int iCountFail = 0;//导入失败的数量

                //记录导入失败的导入记录
                DataTable errDt = new DataTable();
                // These two columns are the ones the error-view page binds to.
                errDt.Columns.Add(new DataColumn("项目名称"));
                errDt.Columns.Add(new DataColumn("导入失败原因"));

                //逐行导入
                string type;
                // The per-row variables are declared once outside the loop and reassigned for
                // every row.
                string catregory;
                string categoryCode;
                string code;
                string name;
                string unit;
                string price;
                string xsType;
                string xsValue;
                string member_discount;
                string description;
                string xsAutoManage;
                string StockWarningLine;
                string DeviceEnabled;
                string AppointEnabled;
                DataRow[] fitarray;
                ChargeItemCategoryInfo itemcategInfo;
                string msg;
                string categCode;
                bool bOK;
                DataRow errDr;
                string errMsg;
                // Each row is handled on its own: a failure is recorded in errDt and the loop goes
                // on to the next row.
                foreach (DataRow dr in dt.Rows)
                {
                    type = dr["项目类型"].ToString();            //项目类型
                    catregory = dr["所属分类"].ToString();       //所属分类
                    categoryCode = "";                         //所属分类的编码
                    code = dr["项目编码"].ToString();            //项目编码
                    name = dr["项目名称"].ToString();            //项目名称
                    unit = dr["项目单位"].ToString();            //项目单位
                    price = dr["项目单价"].ToString();           //项目单价
                    xsType = dr["提成类型"].ToString();       //提成类型
                    xsValue = dr["提成系数"].ToString();       //提成系数
                    member_discount = dr["会员折扣"].ToString();    //会员折扣
                    description = dr["项目内涵"].ToString();    //项目内涵
                    xsAutoManage = dr["自动库存管理"].ToString();    //自动库存管理
                    StockWarningLine = dr["库存低位警戒线"].ToString(); //库存低位警戒线
                    DeviceEnabled = dr["是否启用设备ID"].ToString();
                    // The two flags are compared later against the exact text "是".
                    AppointEnabled = dr["是否支持预约"].ToString();
                    //对类型进行转换
                    if (type == "服务")
                    {
                        // The Chinese type label is replaced by the ItemType code as a decimal
                        // string, e.g. "服务" becomes the number of ItemType.ServiceItem. This code
                        // is used for a new category and for the item.
                        type = ((int)ItemType.ServiceItem).ToString("d");
                    }
                    else if (type == "商品")
                    {
                        type = ((int)ItemType.Product).ToString("d");
                    }
                    else if (type == "耗材/原料")
                    {
                        type = ((int)ItemType.Meterials).ToString("d");
                    }

                    #region 检查所属分类是否存在，不存在的话自动创建
                    //防Sql脚本入侵
                    catregory = SecurityHelper.FiltrateSqlInjectionCharacters(catregory);
                    // An exact name match in the DataTable filter expression; if several
                    // categories share the name, the first in code order is used.
                    fitarray = dtItemCateg.Select("Category_Name='" + catregory + "'");
                    if (fitarray != null && fitarray.Length > 0)
                    {
                        categoryCode = fitarray[0]["Category_Code"].ToString();
                    }
                    else
                    {
                        // A missing category is created at top level (empty parent) as a normal,
                        // non-system entry whose item type is taken from the first row that names
                        // it.
                        itemcategInfo = new ChargeItemCategoryInfo();
                        itemcategInfo.Category_Code = null;
                        itemcategInfo.Category_Name = catregory;
                        itemcategInfo.Item_Type = type;
                        itemcategInfo.Parent_Code = "";
                        itemcategInfo.Is_SysDefine = ((int)DictDataIsSysDefine.No).ToString("d");
                        itemcategInfo.Status = ((int)DictDataStatus.Normal).ToString("d");

                        msg = null;
                        categCode = null;
                        bOK = catregoryObj.Add(itemcategInfo, true, out categCode, out msg);
                        // When the category cannot be created the row is counted as failed, with
                        // the returned message, and no item is added.
                        if (!bOK)
                        {
                            iCountFail++;

                            errDr = errDt.NewRow();
                            errDr["项目名称"] = name;
                            errDr["导入失败原因"] = "自动创建分类“" + catregory + "”失败：" + msg;
                            errDt.Rows.Add(errDr);

                            continue;
                        }

                        //　更新当前已存在的项目分类
                        dtItemCateg = catregoryObj.GetDataList("", "Category_Code ASC");
                        // categCode is the code returned by Add for the new category.
                        categoryCode = categCode;
                    }
                    #endregion

                    // 如果项目尚未设置编码，那么自动生成一个项目编码
                    if (base.SystemConfig.BizConfigInfo.ItemCode_CreateType == "2")
                    {
                        // With setting "2", any code given in the sheet is replaced by a newly
                        // generated one.
                        code = itemobj.GetNewItemCode(base.SystemConfig);
                    }

                    // 自动处理相关的一些默认项
                    if (string.IsNullOrEmpty(xsValue) && xsType != "不计提")
                    {
                        // Together with the next check, any blank commission value ends up as "0"
                        // whatever the type.
                        if (xsType == "按比例计提")
                        {
                            xsValue = "0";
                        }
                        else if (xsType == "按金额计提")
                        {
                            xsValue = "0";
                        }
                    }
                    if (string.IsNullOrEmpty(xsValue))
                    {
                        xsValue = "0";
                    }
                    if (string.IsNullOrEmpty(xsType))
                    {
                        // A blank type and "不计提" both map to CommisionType.None. The other two
                        // labels map to ByRate and ByAmount, e.g. "按金额计提" with a blank value gives
                        // ByAmount and 0.
                        xsType = ((int)CommisionType.None).ToString("d");
                    }
                    else if (xsType == "不计提")
                    {
                        xsType = ((int)CommisionType.None).ToString("d");
                    }
                    else if (xsType == "按比例计提")
                    {
                        xsType = ((int)CommisionType.ByRate).ToString("d");
                    }
                    else if (xsType == "按金额计提")
                    {
                        xsType = ((int)CommisionType.ByAmount).ToString("d");
                    }
                    if (string.IsNullOrEmpty(member_discount))
                    {
                        // A blank discount means 1, i.e. full price.
                        member_discount = "1";
                    }

                    //导入到数据库
                    try
                    {
                        //组装项目实体
                        itemInfo = new ChargeItemInfo();
                        itemInfo.Item_Type = type;
                        itemInfo.Item_Code = code;
                        itemInfo.Item_Name = name;
                        try
                        {
                            // If the pinyin conversion throws, the error is swallowed and
                            // Input_Code is left unset instead of failing the row.
                            itemInfo.Input_Code = CodeChangeHelper.GetPinYinCodeUpper(itemInfo.Item_Name);    //项目名称的拼音助记码
                        }
                        catch { }
                        itemInfo.Unit = unit;

                        //验证项目的单价格式，如果不是有效的Decimal类型，则视为0
                        try
                        {
                            // The price was checked with DataValidator.IsDecimal; if decimal.Parse
                            // still rejects it, 0.00 is stored rather than failing the row.
                            itemInfo.Price = decimal.Parse(price);
                        }
                        catch
                        {
                            itemInfo.Price = 0.00M;
                        }

                        itemInfo.Purchase_Price = 0.0M;  //采购价，这里没有包含

                        itemInfo.Create_Date = DateTime.Now;
                        itemInfo.Operator_Code = base.EmployeeID;
                        itemInfo.Operator_Name = base.EmployeeName;
                        itemInfo.Category_Code = categoryCode;
                        itemInfo.Commision_Type = xsType;
                        // No fallback here, so a value that decimal.Parse rejects makes the whole
                        // row fail.
                        itemInfo.Commision_XS = decimal.Parse(xsValue);
                        itemInfo.Is_Support_SaleActivity = ((int)YesNo.Yes).ToString("d");

                        //标准版导入的为非系统预设项目
                        itemInfo.Is_SysDefine = "0";
                        // The same 项目内涵 text fills both Remark and Item_Desc.
                        itemInfo.Remark = description;

                        //会员折扣，如果为空的话则预设为100%
                        itemInfo.Member_Discount = decimal.Parse(member_discount);

                        //项目的状态
                        itemInfo.Status = ((int)DictDataStatus.Normal).ToString("d");

                        itemInfo.Item_Desc = description;
                        // Either the current shop's code or "000" for the global dictionary,
                        // chosen above.
                        itemInfo.Shop_Code = sDstShopCode;

                        // Only the exact text "启用" gives Yes; blank or anything else gives No.
                        itemInfo.Is_Auto_StockManage
                            = xsAutoManage == "启用"
                            ? ((int)IsAutoStockManage.Yes).ToString("d")
                            : ((int)IsAutoStockManage.No).ToString("d");    //库存自动管理

                        itemInfo.Is_Support_Comment = ((int)YesNo.No).ToString("d");    //预设为不支持点评
                        itemInfo.Is_ReleasedToPortal = ((int)YesNo.Yes).ToString("d");    //预设为发布到平台中心
                        itemInfo.Is_ReleasedToShop = ((int)YesNo.No).ToString("d");    //预设为不发布到门店

                        //如果是商品的话，则设置库存警戒线
                        if (itemInfo.Item_Type == ((int)ItemType.Product).ToString("d"))
                        {
                            // Products take the sheet's warning line, and fall back to 100 when it
                            // is blank or cannot be parsed. Services and materials always get 0.
                            if (StockWarningLine.Length > 0)
                            {
                                try
                                {
                                    itemInfo.Min_Level_Number = decimal.Parse(StockWarningLine);
                                }
                                catch
                                {
                                    itemInfo.Min_Level_Number = 100M;
                                }
                            }
                            //如果是商品，默认不知道库存警戒
                            else
                            {
                                itemInfo.Min_Level_Number = 100M;
                            }
                        }
                        else
                        {
                            itemInfo.Min_Level_Number = 0.0M;  //如果不是商品，则库存警戒线设为0（不会弹出库存警告窗）
                        }

                        // Only the exact text "是" turns either flag on.
                        itemInfo.Is_DeviceID_Enabled = DeviceEnabled == "是" ? ((int)YesNo.Yes).ToString("d") : ((int)YesNo.No).ToString("d");    //设备ID
                        itemInfo.Is_Support_Appointment = AppointEnabled == "是" ? ((int)YesNo.Yes).ToString("d") : ((int)YesNo.No).ToString("d");    //支持预约

                        //入库
                        errMsg = null;
                        // A false return is turned into an exception so that it goes through the
                        // same failure recording as the other errors.
                        if (itemobj.Add(itemInfo, out errMsg))
                        {
                            iCountSuccess++;
                        }
                        else
                        {
                            throw new Exception(errMsg);
                        }
                    }
                    catch (Exception ex)
                    {
                        iCountFail++;

                        errDr = errDt.NewRow();
                        errDr["项目名称"] = name;
                        errDr["导入失败原因"] = ex.Message;
                        errDt.Rows.Add(errDr);
                    }
                }

                //显示最终的导入情况
                this.tr_note.Visible = true;

                // Full success only. The submit button is then disabled and the uploaded file
                // removed, and a failed delete is ignored.
                if (iCountSuccess == iCountAll)
                {
                    ShowNoteInfo("导入完毕！共 " + iCountAll.ToString() + " 条记录， 全部导入成功！", Color.Green);
                    this.btnSubmit.Enabled = false;

                    //删除上传的数据文件
                    try
                    {
                        File.Delete(this.FilePhyPath);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // The failure table is stored under the session key that the error-view page
                    // reads. The file is kept and submit stays enabled.
                    Session["GOODS_DICT_IMPORTERRORS"] = errDt;

                    // The note contains an HTML link that calls the page script viewerrors() to
                    // open the failure details.
                    ShowNoteInfo("导入完毕！共 " + iCountAll.ToString() + " 条记录， 成功导入 "
                        + iCountSuccess.ToString() + " 条，失败 " + iCountFail.ToString() + " "
                        + "条(<a href='javascript:viewerrors();' class='error'>点此查看失败明细</a>)", Color.Red);
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Reached for errors outside the per-row catch, such as loading the category list
                // or a failure while recording an error row.
                ShowNoteInfo("导入数据时发生异常：" + ex.Message, Color.Red);
            }
        }

        /// <summary>
        /// 显示数据提示信息
        /// </summary>
        /// <param name="noteMsg">提示信息</param>
        /// <param name="color">提示信息颜色</param>
        private void ShowNoteInfo(string noteMsg, Color color)
        {
            // Unlike ShowCheckErrorInfo, this does not change the submit button's state.
            this.tr_note.Visible = true;
            this.lblNote.Text = noteMsg;
            this.lblNote.ForeColor = color;
        }
    }
}
