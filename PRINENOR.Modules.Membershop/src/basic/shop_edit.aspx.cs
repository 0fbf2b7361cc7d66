/*
 * Edits a single shop record and answers the page's own ajax calls. A GET without act loads the
 * shop named by the shopcode query value into the text boxes and keeps its code in hfKey. With no
 * shopcode the page stays in add mode. Requests carrying act=add or act=update copy the posted
 * form fields into shopInfo, write them through shopDict and reply with ResponseOk or
 * ResponseError. act=deleteImage removes the photo files, clears the stored path and redirects
 * back to the edit view. Text is HTML-encoded on save and decoded on display, so the stored values
 * are the encoded form.
 */
using System;
using System.IO;

using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core.Config;
using PRINENOR.BizComponents;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Basic;

namespace PRINENOR.Modules.Membershop.basic
{           
	/// <summary>
	/// 门店信息编辑界面（代码隐藏类）
	/// </summary>
	public partial class shop_edit : BasePage_Edit
	{	    
        #region 成员变量

        /// <summary>
        /// Entity shared by Page_Load, Add and Update; each of them replaces it with a new or
        /// freshly loaded instance before using it.
        /// </summary>
        public ShopInfo shopInfo = new ShopInfo();

        private PRINENOR.Modules.Membershop.Core.Business.Basic.Shop shopDict = new PRINENOR.Modules.Membershop.Core.Business.Basic.Shop();

        /// <summary>
        /// 0 means adding a new shop and 1 means editing the one named by shopcode; Page_Load sets
        /// 1 only when shopcode is non-empty.
        /// </summary>
        public int editMode = 0;

        private string shopcode;
        #endregion
  
        #region 事件处理
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // A non-empty act marks an ajax call. The handler writes the reply itself and returns
            // before any form binding runs.
            string action = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(action))//通过ajax发起的调用
            {
                bool succeeded = false;
                string info = null;

                switch (action)
                {
                    case "add":
                        succeeded = Add(out info);
                        break;
                    case "update":
                        succeeded = Update(out info);
                        break;
                    // DeleteImage ends the response itself, either by redirect or by Response.End,
                    // so the reply logic below does not run for this branch.
                    case "deleteImage":
                        DeleteImage();
                        break;
                    default :
                        break;
                }
                if (succeeded)
                    ResponseOk();
                else
                {
                    // An unrecognised act leaves succeeded false and info null, so the error reply
                    // names the act value that was sent.
                    if(string.IsNullOrEmpty(info))
                        info = "未知的参数值：act=" + action;
                    ResponseError(info);
                }
                return;
            }

            shopcode = context.GetStringFromQueryString("shopcode");

            if (!string.IsNullOrEmpty(shopcode))
                this.editMode = 1;
            
            // Fields are bound only on the first GET, so text the user typed is not overwritten on
            // postback.
            if (!Page.IsPostBack && this.editMode == 1)
            {
                shopInfo = shopDict.GetEntity(shopcode);
                // A missing or deleted record shows up as an empty Shop_Code on the returned
                // entity, and Response.End stops the page there.
                if (string.IsNullOrEmpty(shopInfo.Shop_Code))
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }
                /*绑定数据*/
                this.txtShopName.Text = StringHelper.HtmlDecode(shopInfo.Shop_Name);  
                this.txtShopPhone.Text = StringHelper.HtmlDecode(shopInfo.Shop_Phone);  
                this.txtShopAddress.Text = StringHelper.HtmlDecode(shopInfo.Shop_Address);  
                this.txtBusinessHours.Text = StringHelper.HtmlDecode(shopInfo.BusinessHours);  
                this.txtShopPhoto.Text = StringHelper.HtmlDecode(shopInfo.Shop_Photo);
                
                // hfKey carries the shop code to Update, which reads it from the posted form
                // rather than from the query string.
                this.hfKey.Value = shopInfo.Shop_Code.ToString();
            }
        }

        #endregion     
  

	

        #region 响应ajax请求的过程代码

        /// <summary>
        /// 添加门店信息
        /// </summary>
        /// <returns></returns>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            /* 如果当前门店数已经大于等于后端配置的店铺数量，则限制添加 */
            int currShopCount = shopDict.GetDataListCnt("");
            
            int maxShopCount = base.SystemTicket.MaxShopCount;

            // Adding stops once the stored count reaches SystemTicket.MaxShopCount. For example,
            // with a maximum of 3 and 3 shops stored, 3 >= 3 rejects the add.
            if (currShopCount >= maxShopCount)
            {
                errorInfo = "该版本的软件最多只能添加 " + maxShopCount.ToString() + " 个门店！";
                return false;
            }

            // A new entity is used here, so every field not set below keeps its ShopInfo default.
            shopInfo = new ShopInfo();
            try
            {
                /*数据赋值 及 客户端校验未能完全覆盖的校验，如有不满足校验条件的值，抛出异常*/
                shopInfo.Shop_Name = StringHelper.HtmlEncode(Request.Form["txtShopName"]);  
                shopInfo.Shop_Phone = StringHelper.HtmlEncode(Request.Form["txtShopPhone"]);  
                shopInfo.Shop_Address = StringHelper.HtmlEncode(Request.Form["txtShopAddress"]);  
                shopInfo.BusinessHours = StringHelper.HtmlEncode(Request.Form["txtBusinessHours"]);  
                shopInfo.Shop_Photo = StringHelper.HtmlEncode(Request.Form["txtShopPhoto"]);

                /* 如果启用地址级联，这3项才会获取到值，否则为空 */
                var hfProvinceValue = Request.Form["province1"];// 省份值
                var hfCityValue = Request.Form["city1"];// 城市值
                var hfZoneValue = Request.Form["zone1"];// 区县值

                // Cascade values arrive as code|name; for example, 11|X gives code 11 and name X.
                // A value without '|' makes index 1 throw, and the catch below turns that into a
                // validation failure. An empty value leaves the region fields at their defaults.
                if (!string.IsNullOrEmpty(hfProvinceValue))
                {
                    shopInfo.Province_Code = hfProvinceValue.Split('|')[0];
                    shopInfo.Province_Name = hfProvinceValue.Split('|')[1];
                }

                if (!string.IsNullOrEmpty(hfCityValue))
                {
                    shopInfo.City_Code = hfCityValue.Split('|')[0];
                    shopInfo.City_Name = hfCityValue.Split('|')[1];
                }

                if (!string.IsNullOrEmpty(hfZoneValue))
                {
                    shopInfo.District_Code = hfZoneValue.Split('|')[0];
                    shopInfo.District_Name = hfZoneValue.Split('|')[1];
                }
                
                /*非null校验*/
                if (string.IsNullOrEmpty(shopInfo.Shop_Name))
                {
                    errorInfo = "01|[门店名称]该项不能为空!";
                    return false;
                }                
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                // The input code is derived from the city name as upper-case pinyin, so it follows
                // whatever City_Name holds, even when no city was chosen.
                shopInfo.City_InputCode = CodeChangeHelper.GetPinYinCodeUpper(shopInfo.City_Name); //设置 输入的编码 值：拼音码
                // A new shop always starts with the Normal status, stored as its numeric string.
                shopInfo.Status = ((int)DictDataStatus.Normal).ToString("d");
                
                string innerException = null;
                // On failure the business layer's message is passed through unchanged as
                // errorInfo.
                bool succeeded = shopDict.Add(shopInfo, out innerException);
                if (succeeded)
                    return true;
                else
                {
                    errorInfo = innerException;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 修改门店信息
        /// </summary>
        /// <returns></returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            string shopCode = Request.Form["hfKey"] as string;
            string shopName_Old = null;
            try
            {
                // The stored entity is loaded first, so fields this form does not post, such as
                // Status, keep their saved values.
                shopInfo = shopDict.GetEntity(shopCode);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            // The name from before the edit is passed to shopDict.Update together with the changed
            // entity.
            shopName_Old = shopInfo.Shop_Name;
            

            try
            {
                /*数据赋值 及 客户端校验未能完全覆盖的校验，如有不满足校验条件的值，抛出异常*/
                shopInfo.Shop_Name = StringHelper.HtmlEncode(Request.Form["txtShopName"]);  
                shopInfo.Shop_Phone = StringHelper.HtmlEncode(Request.Form["txtShopPhone"]);  
                shopInfo.Shop_Address = StringHelper.HtmlEncode(Request.Form["txtShopAddress"]);  
                shopInfo.BusinessHours = StringHelper.HtmlEncode(Request.Form["txtBusinessHours"]);  
                shopInfo.Shop_Photo = StringHelper.HtmlEncode(Request.Form["txtShopPhoto"]);

                /* 如果启用地址级联，这3项才会获取到值，否则为空 */
                var hfProvinceValue = Request.Form["province1"];// 省份值
                var hfCityValue = Request.Form["city1"];// 城市值
                var hfZoneValue = Request.Form["zone1"];// 区县值

                // Unlike Add, an empty cascade value here clears the stored code and name, so
                // deselecting a region removes it from the record.
                if (!string.IsNullOrEmpty(hfProvinceValue))
                {
                    shopInfo.Province_Code = hfProvinceValue.Split('|')[0];
                    shopInfo.Province_Name = hfProvinceValue.Split('|')[1];
                }
                else
                {
                    shopInfo.Province_Code = string.Empty;
                    shopInfo.Province_Name = string.Empty;
                }

                if (!string.IsNullOrEmpty(hfCityValue))
                {
                    shopInfo.City_Code = hfCityValue.Split('|')[0];
                    shopInfo.City_Name = hfCityValue.Split('|')[1];
                }
                else
                {
                    shopInfo.City_Code = string.Empty;
                    shopInfo.City_Name = string.Empty;
                }

                if (!string.IsNullOrEmpty(hfZoneValue))
                {
                    shopInfo.District_Code = hfZoneValue.Split('|')[0];
                    shopInfo.District_Name = hfZoneValue.Split('|')[1];
                }
                else
                {
                    shopInfo.District_Code = string.Empty;
                    shopInfo.District_Name = string.Empty;
                }
                
                /*非null校验*/
                if (string.IsNullOrEmpty(shopInfo.Shop_Name))
                {
                    errorInfo = "01|[门店名称]该项不能为空!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                shopInfo.City_InputCode = CodeChangeHelper.GetPinYinCodeUpper(shopInfo.City_Name); //设置 输入的编码 值：拼音码

                string innerException = null;
                bool succeeded = shopDict.Update(shopInfo,shopName_Old, out innerException);
                if (succeeded)
                {
                    #region 同步门店信息到系统配置项中

                    // For SoftType 1 the shop's phone and address are also copied into the system
                    // configuration items. Each region is stored as code|name, so an empty city
                    // gives "|". Any error in this copy is swallowed, so the shop update still
                    // reports success.
                    if (SystemInfo.SoftInfo.SoftType == "1")
                    {
                        try
                        {
                            SystemConfig.BizConfig.UpdateConfigItemToDB("COMPANY_PHONE", shopInfo.Shop_Phone);

                            SystemConfig.BizConfig.UpdateConfigItemToDB("COMPANY_ADDR_PROVINCE", shopInfo.Province_Code + "|" + shopInfo.Province_Name);
                            SystemConfig.BizConfig.UpdateConfigItemToDB("COMPANY_ADDR_CITY", shopInfo.City_Code + "|" + shopInfo.City_Name);
                            SystemConfig.BizConfig.UpdateConfigItemToDB("COMPANY_ADDR_DISTRICT", shopInfo.District_Code + "|" + shopInfo.District_Name);
                            SystemConfig.BizConfig.UpdateConfigItemToDB("COMPANY_ADDR_STREET", shopInfo.Shop_Address);
                        }
                        catch
                        {
                        }
                    }
                    #endregion 同步门店信息到系统配置项中

                    return true;
                }
                else
                {
                    errorInfo = innerException;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 删除图片
        /// </summary>       
        private void DeleteImage()
        {
            string shopcode = null;

            try
            {
                shopcode = Request.QueryString["shopcode"];
            }
            catch (Exception)
            {
                Response.Write("参数[shopcode]的值无效！");
                Response.End();
            }

            try
            {
                var shopModel = shopDict.GetEntity(shopcode);

                // A null entity or one with an empty code ends the response. Response.End raises a
                // thread abort, which the empty ThreadAbortException catch below absorbs.
                if (shopModel == null || string.IsNullOrEmpty(shopModel.Shop_Code))
                {
                    Response.Write("该记录不存在或已经删除！");
                    Response.End();
                }

                // Path.GetFileName keeps only the file name of the stored photo path. That name is
                // looked up in the s, m, l and src folders under the shop photo root. Each copy is
                // deleted only if it exists, so missing sizes are skipped.
                string photoFile_s_Dest = ResourceConfig.GetShopPhotoPhyRootFolder() + "\\s\\" + Path.GetFileName(shopModel.Shop_Photo);
                string photoFile_m_Dest = ResourceConfig.GetShopPhotoPhyRootFolder() + "\\m\\" + Path.GetFileName(shopModel.Shop_Photo);
                string photoFile_l_Dest = ResourceConfig.GetShopPhotoPhyRootFolder() + "\\l\\" + Path.GetFileName(shopModel.Shop_Photo);
                string photoFile_src_Dest = ResourceConfig.GetShopPhotoPhyRootFolder() + "\\src\\" + Path.GetFileName(shopModel.Shop_Photo);

                if (File.Exists(photoFile_s_Dest))
                    FSHelper.DeleteFile(photoFile_s_Dest);

                if (File.Exists(photoFile_m_Dest))
                    FSHelper.DeleteFile(photoFile_m_Dest);

                if (File.Exists(photoFile_l_Dest))
                    FSHelper.DeleteFile(photoFile_l_Dest);

                if (File.Exists(photoFile_src_Dest))
                    FSHelper.DeleteFile(photoFile_src_Dest);

                // The stored photo path is cleared only after the files are removed. If a delete
                // throws, the path stays as it was.
                shopDict.UpdateImage(shopcode, string.Empty);

                // Redirect with endResponse true aborts the thread. The ThreadAbortException catch
                // keeps that abort from reaching the general catch and being reported as a failed
                // delete.
                Response.Redirect(Request.CurrentExecutionFilePath + "?shopcode=" + shopcode, true);
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                Response.Write("删除失败：" + ex.Message);
                Response.End();
            }
        }

        #endregion 响应ajax请求的过程代码
    }
}
