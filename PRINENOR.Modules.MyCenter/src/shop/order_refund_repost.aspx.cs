/*
 * Lets a member re-submit a refund request for one of their shop orders. The page serves two
 * script calls chosen by act: save (Refund) and delImage (DeleteImage). On a normal first load,
 * the refund is read from refundID and its order is loaded and checked against the signed-in
 * member. The form is then filled with the refund type, HTML-decoded reason and expected amount.
 * Refund reads the posted values back, rebuilds the image list, calls Repost, and only after that
 * succeeds makes thumbnails and moves uploaded files out of the temp folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.Log;
using PRINENOR.Utils;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Controls;
using PRINENOR.Modules.Membershop.Core.Enums.GiftShop;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Models.Sale;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.Modules.Shop.Core.Config;
using System.IO;
using PRINENOR.BizComponents.SystemBasic.DataInterface;

namespace PRINENOR.Modules.MyCenter.shop
{
    public partial class order_refund_repost : PRINENOR.Modules.MyCenter.WebBase.BasePage_Edit
    {
        #region 全局变量

        /// <summary>
        /// Holds the refund id taken from the query string. Refund declares its own local RID,
        /// which hides this field.
        /// </summary>
        private int RID;
        public PRINENOR.Modules.Shop.Core.Models.Sale.OrderInfo orderInfo;
        public OrderRefundInfo orderRefundInfo;

        PRINENOR.Modules.Shop.Core.Business.Sale.Order order = new PRINENOR.Modules.Shop.Core.Business.Sale.Order();
        private PRINENOR.Modules.Shop.Core.Business.Sale.OrderRefund orderRefund = new PRINENOR.Modules.Shop.Core.Business.Sale.OrderRefund();

        #endregion


        #region Page_Load

        protected void Page_Load(object sender, EventArgs e)
        {
            string action = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(action))
            {
                bool result = false;
                string errorInfo = null;

                switch (action)
                {
                    case "save":
                        result = Refund(out errorInfo);
                        break;
                    case "delImage":
                        result = DeleteImage(out errorInfo);
                        break;
                }

                // ResponseOk or ResponseError writes the reply for the script call, and return
                // then skips all page rendering.
                if (result)
                {
                    this.ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(action))
                    {
                        errorInfo = "未知的参数值：act=" + action;
                    }
                    this.ResponseError(errorInfo);
                }

                return;
            }

            // -1 marks an absent or non-numeric refundID.
            RID = context.GetIntFromQueryString("refundID");
            if (RID == -1)
            {
                Response.Write("参数RID的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                // A RID of 0 on the loaded refund stands for "not found". The order is loaded next
                // from its Order_ID, and an Order_ID of 0 likewise means the order is missing.
                orderRefundInfo = orderRefund.GetEntity(RID, true, true, true);
                if (orderRefundInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }

                orderInfo = this.order.GetEntity(orderRefundInfo.Order_ID, true);
                if (orderInfo.Order_ID == 0)
                {
                    Response.Write("该申请对应的订单信息不存在或已经删除!");
                    Response.End();
                }
                // When the order belongs to someone else, the page answers "order does not exist"
                // and does not reveal that it exists.
                if (orderInfo.MemberID != this.MemberID)
                {
                    Response.Write("订单不存在!");
                    Response.End();
                }

                hfKey.Value = RID.ToString();
                rpOrderItems.DataSource = this.orderInfo.Items;
                rpOrderItems.DataBind();


                // Setting SelectedValue to a value absent from the list throws. The empty catch
                // leaves the list with no selection in that case.
                try
                {
                    rblRefundType.ClearSelection();
                    rblRefundType.SelectedValue = orderRefundInfo.Refund_Type;
                }
                catch
                { }

                // The reason is stored HTML-encoded by Refund, so it is decoded here before being
                // shown for editing.
                txtRefundReason.Text = PRINENOR.Utils.StringHelper.HtmlDecode(orderRefundInfo.Refund_Reason);
                // "F2" shows two decimals; for example, 12.5 is displayed as 12.50.
                txtExpectRefundAmount.Text = orderRefundInfo.Expect_Refund_Amount.ToString("F2");

            }

        }

        #endregion
        #region 退单

        /// <summary>
        /// 退单
        /// </summary>
        private bool Refund(out string errorInfo)
        {
            errorInfo = string.Empty;

            // The posted field name is derived from ClientID by turning "_" into "$". For example,
            // a ClientID of ctl00_main_hfKey is read as ctl00$main$hfKey.
            int RID = int.Parse(Request.Form[hfKey.ClientID.Replace("_", "$")]);
            try
            {
                // The refund is reloaded from the store, and the posted values below overwrite its
                // fields before Repost.
                this.orderRefundInfo = this.orderRefund.GetEntity(RID, false);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            string[] Flags = null;
            
            try
            {
                // Encoding here pairs with the HtmlDecode in Page_Load, so the stored reason is
                // always the encoded form.
                string refundReason = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form[txtRefundReason.ClientID.Replace("_", "$")]);
                string refundType = Request.Form[rblRefundType.ClientID.Replace("_", "$")];
                decimal expectRefundAmount = 0.0M;
                try
                {
                    // Any parse failure, including a missing field, becomes the "01|" amount
                    // message.
                    expectRefundAmount = decimal.Parse(Request.Form[txtExpectRefundAmount.ClientID.Replace("_", "$")]);
                }
                catch
                {
                    errorInfo = "01|申退金额无效!";
                    return false;
                }

                // hfImage is a comma-separated list of image URLs. Empty entries are skipped, so
                // "a.jpg,,b.jpg" yields two records. When the field is empty, the reloaded Images
                // list is kept as it was.
                string hfImage = Request.Form["hfImage"];
                if (!string.IsNullOrEmpty(hfImage))
                {
                    string[] Imgs = hfImage.Split(',');

                    List<OrderRefundImageInfo> ImgList = new List<OrderRefundImageInfo>();
                    OrderRefundImageInfo ImgInfo = null;

                    foreach (string Img in Imgs)
                    {
                        if (!string.IsNullOrEmpty(Img))
                        {
                            ImgInfo = new OrderRefundImageInfo();
                            ImgInfo.Image_URL = Img;
                            ImgInfo.Is_Cover = "0";
                            ImgInfo.Operator_Code = MemberID;
                            ImgInfo.Operator_Name = MemberName;
                            ImgInfo.Upload_Date = DateTime.Now;

                            ImgList.Add(ImgInfo);
                        }
                    }

                    orderRefundInfo.Images = ImgList;
                }

                string hfImageFlag = Request.Form["hfImageFlag"];
                if (!string.IsNullOrEmpty(hfImageFlag))
                {
                    // Flags are matched to images by position after Repost. The i-th flag belongs
                    // to the i-th entry in ImgList.
                    Flags = hfImageFlag.Split(',');
                }

                // The checks run in order: type, then reason, then amount. The first failure is
                // returned.
                if (string.IsNullOrEmpty(refundType))
                {
                    errorInfo = "01|请选择退单类型!";
                    return false;
                }

                if (string.IsNullOrEmpty(refundReason))
                {
                    errorInfo = "01|退单原因不能为空!";
                    return false;
                }

                if (expectRefundAmount <= 0)
                {
                    // Unlike the checks above, this one throws. The outer catch then returns the
                    // message with the "数据赋值及校验失败：" prefix and no "01|" code.
                    throw new Exception("申退金额必须为大于0的数字！");
                }

                orderRefundInfo.Refund_Type = refundType;
                orderRefundInfo.Refund_Reason = refundReason;
                orderRefundInfo.Refund_Post_Date = DateTime.Now;
                orderRefundInfo.Expect_Refund_Amount = expectRefundAmount;
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                string resultMsg = null;

                // Files are only touched after Repost succeeds. If it fails, uploaded images stay
                // in the temp folder and resultMsg is returned.
                bool boolResult = this.orderRefund.Repost(this.orderRefundInfo, ((int)PRINENOR.BizComponents.CommonEntities.Enums.BasicData.OperatorType.Member).ToString("d"), this.MemberID, this.MemberName, out resultMsg);
                if (boolResult)
                {
                    List<OrderRefundImageInfo> ImgList = orderRefundInfo.Images;
                    if (ImgList != null && ImgList.Count > 0)
                    {
                        int ThumnailWidth = 120;
                        int ThumnailHeight = 120;
                        string tempRootFolder = PRINENOR.Modules.Shop.Core.Config.ResourceConfig.GetOrderRefundTempImagesPhyRootFolder();
                        string targetRootFolder = PRINENOR.Modules.Shop.Core.Config.ResourceConfig.GetOrderRefundImagesPhyRootFolder();

                        int i = 0;
                        foreach(var Img in ImgList)
                        {
                            // Only images flagged "2" are processed. Each one gets a 120×120
                            // thumbnail in the "s" folder, and its temp file is moved to the "l"
                            // folder.
                            if(Flags[i]=="2")
                            {
                                try
                                {
                                    string fileName = Path.GetFileName(Img.Image_URL);
                                    // The extension is the text after the last dot, in lower case;
                                    // for example, "photo.JPG" gives "jpg". With no dot,
                                    // LastIndexOf returns -1, Remove(0, 0) removes nothing, and
                                    // the whole name is used.
                                    string extName = fileName.Remove(0, (fileName.LastIndexOf(".") + 1)).ToLower();
                                    string lgImgFolder = targetRootFolder + "\\l";
                                    string thumnailFolder = targetRootFolder + "\\s";

                                    string tempFilePath = tempRootFolder + @"\" + fileName;
                                    string targetFilePath = thumnailFolder + @"\" + fileName;
                                    string lgFilePath = lgImgFolder + @"\" + fileName;

                                    if (!Directory.Exists(lgImgFolder))
                                    {
                                        Directory.CreateDirectory(lgImgFolder);
                                    }
                                    if (!Directory.Exists(thumnailFolder))
                                    {
                                        Directory.CreateDirectory(thumnailFolder);
                                    }

                                    // The thumbnail must be made before File.Move, because both
                                    // read the same temp file.
                                    PRINENOR.Utils.PicOpr.CreateThumPic(tempFilePath, targetFilePath, ThumnailWidth, ThumnailHeight, extName, string.Empty);
                                    File.Move(tempFilePath, lgFilePath);

                                }
                                catch (Exception ex)
                                {
                                    // A failure for one image is logged and the loop continues.
                                    // Refund still returns true, because the refund was already
                                    // saved.
                                    SystemLog.Error(this.Request.CurrentExecutionFilePath, "在目标位置创建缩略图并转移源图时发生异常：" + ex.Message);
                                }
                            }
                            // i advances for every image, processed or not, so it stays aligned
                            // with Flags.
                            ++i;
                        }
                    }

                    return true;
                }
                else
                {
                    errorInfo = resultMsg;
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

        #region DeleteImage

        /// <summary>
        /// 删除图片
        /// </summary>
        private bool DeleteImage(out string errorInfo)
        {
            errorInfo = string.Empty;

            string RID = Request.Form["RID"];
            string fileName = Request.Form["filename"];

            try
            {
                // Both RID and filename must be non-empty; only RID is passed to
                // DeleteRefundImage, together with the member's id.
                if (string.IsNullOrEmpty(RID))
                {
                    errorInfo = "01|RID的值不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(fileName))
                {
                    errorInfo = "01|fileName的值不能为空!";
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
                string resultMsg = null;
                // int.Parse sits inside the try, so a non-numeric RID becomes an exception
                // message.
                bool boolResult = this.orderRefund.DeleteRefundImage(int.Parse(RID), this.MemberID, out resultMsg);
                if (boolResult)
                {
                    return true;
                }
                else
                {
                    errorInfo = resultMsg;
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
