/*
 * Lets an admin switch the shop's front-end template. On a normal first load the page binds all
 * site templates to a repeater. When the query string carries act, the request is handled as an
 * AJAX call and answered with ResponseOk or ResponseError instead of a rendered page. Applying a
 * template moves the live /shop contents into a timestamped backup folder, copies the chosen
 * template into /shop and its bin files into the root bin, and then saves the name as
 * CURRENT_TEMPLATE. These steps stop at the first failure and leave earlier steps done.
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
using System.Collections.Generic;

namespace PRINENOR.Modules.Shop.Admin.basic
{
    /// <summary>
    /// sitetemplate_change 的摘要说明。
    /// </summary>
    public partial class sitetemplate_change : WebBase.BasePage_Edit
    {
        #region Page_Load
        /// <summary>
        /// Any non-empty act short-circuits the page: the reply is written and the method returns
        /// before the template list is bound.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //AJAX异步执行的操作
            string actType = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(actType))
            {
                bool result = false;
                string resultInfo = null;
                #region 异步处理
                switch (actType)
                {
                    case "apply":
                        // Only "apply" is handled. Any other act leaves result false and
                        // resultInfo null, which produces the unknown-act message below.
                        result = ApplyTemplate(out resultInfo);
                        break;
                    default:
                        break;
                }
                if (result)
                {
                    ResponseOk();
                }
                else
                {
                    // An empty message means no handler set one, as with act=foo. ApplyTemplate
                    // always sets a message when it returns false.
                    if (string.IsNullOrEmpty(resultInfo))
                    {
                        resultInfo = "未知的参数值：act=" + actType;
                    }
                    ResponseError(resultInfo);
                }
                return;
                #endregion
            }

            //第一次读页面
            if (!Page.IsPostBack)
            {
                ListTemplates();
            }
        }
        #endregion

        #region ListTemplates
        /// <summary>
        /// ListTemplates
        /// </summary>
        private void ListTemplates()
        {
            Core.Business.Basic.SiteTemplate bll = new Core.Business.Basic.SiteTemplate();

            DataTable dt = bll.GetDataList("", "RID ASC");
            rpMain.DataSource = dt;
            rpMain.DataBind();
        }
        #endregion

        #region 应用模板

        #region ApplyTemplate
        /// <summary>
        /// 应用模板
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool ApplyTemplate(out string errorInfo)
        {
            // Cleared first so the out value is set on every path; each failing path below sets
            // its own message.
            errorInfo = string.Empty;

            try
            {
                #region 获取并检查数据
                // An empty name, or the name of the template already in use, is rejected before
                // any file is touched.
                string template = Request.Form["template"];
                if (string.IsNullOrEmpty(template))
                {
                    errorInfo = "请选择要应用的模板！";
                    return false;
                }
                else if (template == ShopConfig.BizConfigInfo.Current_Template)
                {
                    errorInfo = "要应用的模板不能与系统当前使用的模板相同！";
                    return false;
                }
                #endregion

                // dstPath is the physical application root, whose bin folder receives template
                // files. current_site_dir is the live shop folder whose items get replaced.
                string dstPath = Server.MapPath("/");
                string current_site_dir = Server.MapPath("/shop");
                // The name is the time formatted as yyyyMMddHHmm, then an underscore and the
                // outgoing template name. Two applies from the same template within one minute
                // therefore map to the same folder.
                string backup_dir = current_site_dir + "\\bak\\" + DateTime.Now.ToString("yyyyMMddHHmm") + "_" + ShopConfig.BizConfigInfo.Current_Template;

                string templates_dir = Server.MapPath("/shop/templates");
                string template_path = Server.MapPath("/shop/templates/" + template);
                // The resolved path must sit directly inside the templates folder. A name such as
                // ..\bin resolves to the shop folder, and a\b resolves one level too deep, so both
                // fail and get the select-a-template message.
                if (!IsChildDirectory(templates_dir, template_path))
                {
                    errorInfo = "请选择要应用的模板！";
                    return false;
                }

                #region 创建备份目录
                // A same-minute backup folder is wiped first, so the moves start from an empty
                // target. The second check then always finds the folder missing and creates it.
                if (Directory.Exists(backup_dir))
                {
                    Directory.Delete(backup_dir, true);
                }
                if (!Directory.Exists(backup_dir))
                {
                    Directory.CreateDirectory(backup_dir);
                }
                #endregion

                #region 备份当前站点的文件和文件夹
                //不需要备份的文件或文件夹
                string[] ignoreFilter = { "admin", "bin", "bak", "templates", "temptemplates" };

                DirectoryInfo dir = new DirectoryInfo(current_site_dir);
                FileSystemInfo[] fsinfos = dir.GetFileSystemInfos();
                string curr_Item_FullName;
                string curr_Item_Name;
                string curr_Item_Name_low;
                // Items are moved, not copied, so afterwards /shop holds only the ignored items. A
                // failure returns at once and leaves the items moved so far in the backup folder.
                foreach (FileSystemInfo fsinfo in fsinfos)
                {
                    curr_Item_FullName = fsinfo.FullName;
                    curr_Item_Name = fsinfo.Name;
                    curr_Item_Name_low = curr_Item_Name.ToLower();
                    //过滤掉不需要备份的文件或文件夹
                    if (!ignoreFilter.Contains(curr_Item_Name_low))
                    {
                        string srcPath = curr_Item_FullName;
                        string dPath = backup_dir + "\\" + curr_Item_Name;

                        try
                        {
                            //如果是目录，则移动目录
                            if (fsinfo is DirectoryInfo)
                            {
                                PRINENOR.Utils.FSHelper.MoveDirectory(srcPath, dPath);
                            }
                            else
                            {
                                PRINENOR.Utils.FSHelper.MoveFs("File", srcPath, dPath);
                            }
                        }
                        catch (Exception ex_1)
                        {
                            errorInfo = "备份当前文件/文件夹失败：" + ex_1.Message;
                            return false;
                        }
                    }
                }
                #endregion

                #region 应用模板文件
                //特殊处理文件夹        
                string[] curr_Itembak_Filter = { "admin", "bin", "bak" };

                dir = new DirectoryInfo(template_path);
                fsinfos = dir.GetFileSystemInfos();
                foreach (FileSystemInfo fsinfo in fsinfos)
                {
                    curr_Item_FullName = fsinfo.FullName;
                    curr_Item_Name = fsinfo.Name;
                    curr_Item_Name_low = curr_Item_Name.ToLower();

                    //特殊处理文件夹
                    if (curr_Item_Name_low == "bin")
                    {
                        if (fsinfo is DirectoryInfo)
                        {
                            string srcPath = curr_Item_FullName;
                            string dPath = dstPath + "\\bin";

                            string[] files = System.IO.Directory.GetFiles(srcPath);
                            foreach (string file in files)
                            {
                                // Keeps the part after the last backslash, so ...\bin\Theme.dll
                                // gives Theme.dll.
                                string fileName = file.Remove(0, file.LastIndexOf("\\") + 1);
                                string desFile = dPath + "\\" + fileName;
                                //避免重复替换
                                if (!File.Exists(desFile))
                                {
                                    System.IO.File.Copy(file, desFile, false);
                                }
                            }
                        }
                    }


                    //过滤掉不需要应用的文件或文件夹
                    if (!curr_Itembak_Filter.Contains(curr_Item_Name_low))
                    {
                        string srcPath = curr_Item_FullName;
                        string dPath = current_site_dir + "\\" + curr_Item_Name;

                        try
                        {
                            //如果是目录，则复制目录
                            if (fsinfo is DirectoryInfo)
                            {
                                PRINENOR.Utils.FSHelper.CopyFs("Directory", srcPath, dPath);
                            }
                            else
                            {
                                PRINENOR.Utils.FSHelper.CopyFile(srcPath, dPath);
                            }
                        }
                        catch (Exception ex_2)
                        {
                            errorInfo = "应用新模板的文件/文件夹失败：" + ex_2.Message;
                            return false;
                        }
                    }
                }
                #endregion

                //更新当前所使用的模板到系统配置
                if (!Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("CURRENT_TEMPLATE", template))
                {
                    errorInfo = "模板文件已应用，但更改系统参数设置失败！";
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "应用模板时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region IsChildDirectory
        /// <summary>
        /// 判断路径是否为指定目录的直接子目录
        /// </summary>
        private static bool IsChildDirectory(string baseDir, string path)
        {
            // GetFullPath resolves .. segments, and trailing separators are trimmed so the parent
            // of fullPath compares cleanly with fullBase, ignoring case.
            string fullBase = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string fullPath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string parent = Path.GetDirectoryName(fullPath);
            // Only a direct child passes. With base templates, templates\red returns true, while
            // templates\red\x, templates itself or a root path with no parent returns false.
            return parent != null && string.Equals(parent, fullBase, StringComparison.OrdinalIgnoreCase);
        }
        #endregion
        #endregion
    }
}
