/*
 * Lets a member request a refund for one of their own orders. A plain request with orderID loads
 * the order and checks its owner, binds its items and prefills the expected amount; if a refund
 * was already posted, it redirects to the refund view. act=save runs Refund, which re-reads the
 * order from the posted hidden key, checks it, and builds an OrderRefundInfo with every order item
 * and any uploaded images. It then calls OrderRefund.Create and, only on success, moves the images
 * from the temporary folder to the permanent one with thumbnails. act=delImage deletes one
 * temporary upload by file name.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Collections.Generic;
using System.Linq;


using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Models.Sale;

using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Log;
using PRINENOR.FX.Core.Config;

using PRINENOR.Modules.Membershop.Core.Enums.GiftShop;

using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.Modules.MyCenter.WebBase;

// <summary>
//  页面: order_refund_post.aspx.cs
//  功能：订单退单页面构造函数。
//  说明：本页用于浏览、独立文件方式存放。
//  创建时间：2010/11/28
// </summary>
namespace PRINENOR.Modules.MyCenter.shop
{
    /// <summary>
    /// 订单退单页面类
    /// </summary>
    public class order_refund_post : BasePage_Edit
    {
        Order order = new Order();

        /// <summary>
        /// Public so the markup can read it; filled by Page_Load on a normal request and by Refund
        /// on save.
        /// </summary>
        public OrderInfo orderInfo;

        protected HtmlForm Form1;
        protected Repeater rpOrderItems;
        protected RadioButtonList rblRefundType;
        protected PRINENOR.Controls.TextBox txtRefundReason;
        protected PRINENOR.Controls.TextBox txtExpectRefundAmount;
        protected HiddenField hfKey;

        #region 页面事件

        private int RID;
        /// <summary>
        /// 页面加载事件
        /// </summary>
        /// <returns></returns>
        protected void Page_Load(object sender, EventArgs e)
        {

            string act = this.Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {
                bool isOk = false;
                string errorInfo = null;
                switch (act)
                {
                    case "save":
                        isOk = this.Refund(out errorInfo);
                        break;
                    case "delImage":
                        isOk = this.DeleteImage(out errorInfo);
                        break;
                }
                if (isOk)
                    this.ResponseOk();
                else
                {
                    if (errorInfo == null)
                        errorInfo = string.Concat("未知的参数值：act=", act);
                    this.ResponseError(errorInfo);
                }
                return;
            }


            // -1 is the value this code treats as a missing or invalid orderID; Response.End stops
            // the request there.
            RID = this.context.GetIntFromQueryString("orderID");
            if (RID == -1)
            {
                Response.Write("参数RID的值无效！");
                Response.End();
            }

            if (this.Page.IsPostBack == false)
            {
                orderInfo = order.GetEntity(RID, true);
                // An Order_ID of 0 means no record was found.
                if (orderInfo.Order_ID == 0)
                {
                    this.Response.Write("该记录不存在或已经删除!");
                    this.Response.End();
                }
                // An order belonging to another member gets the same "not found" style reply, so
                // the page does not reveal that it exists.
                if (orderInfo.MemberID != this.MemberID)
                {
                    this.Response.Write("订单不存在!");
                    this.Response.End();
                }

                // The hidden field carries the order ID into the later save post.
                this.hfKey.Value = RID.ToString();

                this.rpOrderItems.DataSource = orderInfo.Items;
                this.rpOrderItems.DataBind();

                // The prefill is order charges minus shipping, with two decimals, e.g. 128.50 -
                // 10.00 gives "118.50".
                this.txtExpectRefundAmount.Text = (orderInfo.Order_Charges - orderInfo.Shipping_Costs).ToString("F2");

                if (orderInfo.Is_Refund_Post == "1")
                {//已经申请退单，则不允许再次退单
                    // This check runs after binding, but the redirect with true ends the request,
                    // so nothing of this page is sent.
                    Response.Redirect(string.Concat("orderrefund_view.aspx?refundNo=", orderInfo.Refund_No), true);
                }
            }
        }

        #endregion

        #region 私有方法
        /// <summary>
        /// 退单。记得保存数据上传的图片的名称。
        /// 参考：订单处理-退单。
        /// </summary>
        /// <param name="errorInfo">错误信息</param>
        /// <returns>成功：返回true；失败：返回false</returns>
        private bool Refund(out string errorInfo)
        {
            errorInfo = string.Empty;

            // Posted field names use '$' where the ClientID has '_', so the ClientID is rewritten
            // to find the form value, e.g. "ctl00_hfKey" becomes "ctl00$hfKey".
            string keyParam = this.Request.Form[hfKey.ClientID.Replace("_", "$")];

            try
            {
                orderInfo = order.GetEntity(int.Parse(keyParam), true);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            // Ownership is checked again because the key now comes from the form, not from the
            // earlier page load.
            if (orderInfo == null || orderInfo.Order_ID == 0 || orderInfo.MemberID != this.MemberID)
            {
                errorInfo = "01|订单不存在!";
                return false;
            }

            OrderRefundInfo costObj = new OrderRefundInfo();
            Shop.Core.Business.Sale.OrderRefund refundObj = new Shop.Core.Business.Sale.OrderRefund();
            try
            {
                #region 数据赋值和合法性校验

                // The reason is HTML-encoded before it is stored. Errors from here on use a "01|"
                // prefix.
                string refundReasonParam = StringHelper.HtmlEncode(this.Request.Form[txtRefundReason.ClientID.Replace("_", "$")]);
                string refundTypeParam = this.Request.Form[rblRefundType.ClientID.Replace("_", "$")];
                decimal expectRefundAmountParam = 0.0M;
                try
                {
                    expectRefundAmountParam = decimal.Parse(this.Request.Form[txtExpectRefundAmount.ClientID.Replace("_", "$")]);
                }
                catch
                {
                    errorInfo = "01|申退金额无效!";
                    return false;
                }

                // hfImage holds a comma-separated list of image URLs; empty entries are skipped,
                // e.g. "a.jpg,,b.jpg" yields two images, neither of them a cover.
                string imagesParam = this.Request.Form["hfImage"];//图片的URL

                if (!string.IsNullOrEmpty(imagesParam))
                {
                    string[] arrImages = imagesParam.Split(',');
                    List<OrderRefundImageInfo> lstImages = new List<OrderRefundImageInfo>();
                    OrderRefundImageInfo imageInfo = null;
                    foreach (string image in arrImages)
                    {
                        if (!string.IsNullOrEmpty(image))
                        {
                            imageInfo = new OrderRefundImageInfo();
                            imageInfo.Image_URL = image;
                            imageInfo.Is_Cover = "0";
                            imageInfo.Operator_Code = base.MemberID;
                            imageInfo.Operator_Name = base.MemberName;
                            imageInfo.Upload_Date = DateTime.Now;

                            lstImages.Add(imageInfo);
                        }
                    }
                    costObj.Images = lstImages;
                }

                // Type and reason are checked only after the images are gathered, but any failure
                // still returns before anything is saved.
                if (string.IsNullOrEmpty(refundTypeParam))
                {
                    errorInfo = "01|请选择退单类型!";
                    return false;
                }
                if (string.IsNullOrEmpty(refundReasonParam))
                {
                    errorInfo = "01|退单原因不能为空!";
                    return false;
                }

                #endregion

                #region 订单信息赋值

                // The refund number is "R" followed by the order number, e.g. order "1001" gives
                // "R1001", so each order gets one fixed refund number.
                costObj.Refund_No = "R" + orderInfo.Order_No;//退单号=退单商品的原始订单号,跟以前不同啦，可不能用时间
                costObj.Order_ID = orderInfo.Order_ID;
                costObj.Order_No = orderInfo.Order_No;
                costObj.Refund_Type = refundTypeParam;
                costObj.Refund_Quantity = "1";
                costObj.Refund_Reason = refundReasonParam;
                costObj.Refund_Status = "100";//买家发起退单
                costObj.Refund_Post_Date = DateTime.Now;
                costObj.Expect_Refund_Amount = expectRefundAmountParam;
                costObj.Express_Company_Name = string.Empty;
                costObj.Express_TrackingNo = string.Empty;
                costObj.Express_Company_Code = string.Empty;//快递公司编码
                costObj.Is_Shipped = "0";
                // NULL_DATE marks the shipped and finish dates as not yet set.
                costObj.Shipped_Date = DateHelper.NULL_DATE;
                costObj.Refund_Finish_Date = DateHelper.NULL_DATE;
                costObj.Actual_Refund_Amount = 0.0M;
                #endregion

                OrderRefundItemInfo itemInfo = null;//item
                // Every item of the order is copied into the refund, with its full quantity and
                // price.
                foreach (OrderItemInfo item in orderInfo.Items)
                {
                    itemInfo = new OrderRefundItemInfo();
                    itemInfo.SKU_ID = item.SKU_ID;
                    itemInfo.SKU = item.SKU;
                    itemInfo.SKU_Content = item.SKU_Content;
                    itemInfo.Product_Category = item.Product_Category;
                    itemInfo.Product_ID = item.Product_ID;
                    itemInfo.Product_Code = item.Product_Code;
                    itemInfo.Product_Name = item.Product_Name;
                    itemInfo.Unit = item.Unit;
                    itemInfo.Price = item.Price;
                    itemInfo.Quantity = item.Quantity;
                    itemInfo.Product_Image = item.Product_Image;

                    costObj.Items.Add(itemInfo);
                }

            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }


            try
            {
                string result = null;
                //调用逻辑方法进行申退
                bool isOk = refundObj.Create(costObj, ((int)PRINENOR.BizComponents.CommonEntities.Enums.BasicData.OperatorType.Member).ToString("d"), base.MemberID, base.MemberName, out result);

                // Images are moved only after Create succeeds. A failure for one image is logged
                // and skipped, and the request still reports success because the refund already
                // exists.
                if (isOk)
                {//移动图片到正确位置
                    //移动图片并创建缩略图
                    if (costObj.Images != null && costObj.Images.Count > 0)
                    {
                        int thumWidth = 120;
                        int thumHeight = 120;

                        string sourceRootFolder = PRINENOR.Modules.Shop.Core.Config.ResourceConfig.GetOrderRefundTempImagesPhyRootFolder();//源根目录
                        string targetRootFolder = PRINENOR.Modules.Shop.Core.Config.ResourceConfig.GetOrderRefundImagesPhyRootFolder();//目标根目录

                        foreach (OrderRefundImageInfo image in costObj.Images)
                        {
                            try
                            {
                                string imageName = System.IO.Path.GetFileName(image.Image_URL);
                                // The extension is the text after the last dot, lowercased, e.g.
                                // "Photo.JPG" gives "jpg". A name with no dot keeps the whole
                                // name.
                                string extName = imageName.Remove(0, imageName.LastIndexOf(".") + 1).ToLower();
                                // Full-size images go under the "l" subfolder and thumbnails under
                                // "s".
                                string targetFolderForLagerImage = targetRootFolder + "\\l";
                                string targetFolderForThumImage = targetRootFolder + "\\s";
                                string sourceFilePath = sourceRootFolder + "\\" + imageName;
                                string targetFileLocationForThumImage = targetFolderForThumImage + "\\" + imageName; //缩略图目标位置
                                string targetFileLocationForLagerImage = targetFolderForLagerImage + "\\" + imageName; //大图目标位置
                                #region 检查 并创建目录
                                if (System.IO.Directory.Exists(targetFolderForLagerImage) == false)
                                    System.IO.Directory.CreateDirectory(targetFolderForLagerImage);
                                if (System.IO.Directory.Exists(targetFolderForThumImage) == false)
                                    System.IO.Directory.CreateDirectory(targetFolderForThumImage);
                                #endregion 
                                //创建缩略图
                                PicOpr.CreateThumPic(sourceFilePath, targetFileLocationForThumImage, thumWidth, thumHeight, extName, string.Empty);
                                //移动图片
                                System.IO.File.Move(sourceFilePath, targetFileLocationForLagerImage);


                            }
                            catch (Exception ex)
                            {
                                SystemLog.Error(this.Request.CurrentExecutionFilePath, "在目标位置创建缩略图并转移源图时发生异常：" + ex.Message);
                            }
                        }
                    }

                    return true;
                }
                else
                {
                    errorInfo = result;
                    return false;
                }

            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// 删除图片
        /// </summary>
        /// <param name="errorInfo">错误信息</param>
        /// <returns>成功：返回true；失败：返回false</returns>
        private bool DeleteImage(out string errorInfo)
        {
            errorInfo = string.Empty;

            string fileNameParam = this.Request.Form["filename"];

            try
            {
                if (string.IsNullOrEmpty(fileNameParam))
                {
                    errorInfo = "01|文件名不能为空!";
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
                string phyRootFolder = PRINENOR.Modules.Shop.Core.Config.ResourceConfig.GetOrderRefundTempImagesPhyRootFolder();
                // GetFileName keeps only the last path segment, so the delete always targets a
                // file directly inside the temporary folder, e.g. "x/y/a.jpg" becomes "a.jpg".
                string phyFilePath = phyRootFolder + "\\" + System.IO.Path.GetFileName(fileNameParam);

                try
                {
                    // A file that is already gone still counts as success.
                    if (System.IO.File.Exists(phyFilePath))
                        System.IO.File.Delete(phyFilePath);

                    return true;
                }
                catch (Exception ex2)
                {
                    errorInfo = ex2.Message;
                    return false;
                }

            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion
    }
}
