/*
 * Manages shop products together with their SKUs and images through three static table gateways
 * that every instance shares. Add writes a product, then its SKUs and images, in one transaction,
 * and copies the new product key into each child row. GetEntity reads the product first and loads
 * images or SKUs only when asked. Cover handling keeps the images' Is_Cover flags and the
 * product's Product_Image1 column in step: SetCover rewrites both, AddImages calls it when a
 * product has no cover yet, and DeleteImage clears the product column when the cover image is
 * removed. TakeStock changes stock inside a transaction that the caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.Modules.Shop.Core.DataAccess;
using PRINENOR.Modules.Shop.Core.Models.Commodity;

namespace PRINENOR.Modules.Shop.Core.Business.Commodity
{
    /// <summary>
    /// 商品：商品、规格（SKU）与图片。状态：1-未发布 2-已发布 3-已下架
    /// </summary>
    public partial class Product
    {
        /// <summary>
        /// The gateways are static and readonly, so all Product instances and both stock paths use
        /// the same objects.
        /// </summary>
        private static readonly TableGateway<ProductInfo> products = new TableGateway<ProductInfo>("Shop_Products", "Product_ID");
        /// <summary>
        /// Unlike the other two gateways, this one is built with a third argument of false. Add
        /// supplies SKU_ID itself and never reads a key back from skus.Insert.
        /// </summary>
        private static readonly TableGateway<SKUInfo> skus = new TableGateway<SKUInfo>("Shop_Product_SKUs", "SKU_ID", false);
        private static readonly TableGateway<ProductImageInfo> images = new TableGateway<ProductImageInfo>("Shop_Product_Images", "Image_ID");

        /// <summary>
        /// 添加商品（连同其SKU与图片）
        /// </summary>
        public bool Add(ProductInfo info, List<SKUInfo> skuList, List<ProductImageInfo> imageList, out string errorInfo)
        {
            // errorInfo is set to null first so that a successful call leaves no message. Only the
            // product name is checked before the database is touched.
            errorInfo = null;
            if (string.IsNullOrEmpty(info.Product_Name))
            {
                errorInfo = "商品名称不能为空！";
                return false;
            }
            // One transaction covers the product and all its child rows, so a failing SKU or image
            // insert also undoes the product insert.
            using (TransactionWrapper trans = new TransactionWrapper(DBConfig.ConnectionString, IsolationLevel.ReadCommitted))
            {
                try
                {
                    trans.BeginTrans();
                    // The generated key is written back into info so that the child rows below,
                    // and the caller, can use it.
                    info.Product_ID = products.Insert(info, trans.Transaction);
                    // Null lists are accepted and mean there are no SKUs or no images to add.
                    if (skuList != null)
                        foreach (SKUInfo sku in skuList)
                        {
                            sku.Product_ID = info.Product_ID;
                            // A SKU without its own key gets one built from the product key and
                            // its SKU code. For example, product 12 with SKU "red-L" becomes
                            // "12_red-L", so two entries with the same SKU code produce the same
                            // key.
                            if (string.IsNullOrEmpty(sku.SKU_ID)) sku.SKU_ID = info.Product_ID + "_" + sku.SKU;
                            skus.Insert(sku, trans.Transaction);
                        }
                    if (imageList != null)
                        foreach (ProductImageInfo image in imageList)
                        {
                            image.Product_ID = info.Product_ID;
                            images.Insert(image, trans.Transaction);
                        }
                    trans.Complete();
                    return true;
                }
                catch (Exception e)
                {
                    // Any exception from the inserts is rolled back and turned into a false
                    // return, with the message in errorInfo.
                    trans.Rollback();
                    errorInfo = "添加商品失败：" + e.Message;
                    return false;
                }
            }
        }

        /// <summary>
        /// These are shorthand overloads: the first loads only the product row, the second loads
        /// the product plus its images.
        /// </summary>
        public ProductInfo GetEntity(int productID)
        {
            return GetEntity(productID, false, false, false);
        }

        public ProductInfo GetEntity(int productID, bool loadImages)
        {
            return GetEntity(productID, loadImages, false, false);
        }

        /// <summary>
        /// 取商品；没有时返回空商品（Product_ID为0）
        /// </summary>
        /// <param name="loadImages">带出图片</param>
        /// <param name="loadAttributes">属性值（已在商品的 Attributes 列中，随商品读出）</param>
        /// <param name="loadSKUs">带出规格（SKU）</param>
        public ProductInfo GetEntity(int productID, bool loadImages, bool loadAttributes, bool loadSKUs)
        {
            ProductInfo info = products.GetEntity(productID);
            // An id with no row comes back as an empty product with Product_ID 0, and the extra
            // loads are skipped.
            if (info.Product_ID == 0) return info;
            // Images are read in Image_ID order and SKUs in SKU order. The loadAttributes flag is
            // never read.
            if (loadImages) info.ImageList = images.GetList("Product_ID=@ID", "Image_ID ASC", TableGateway<ProductInfo>.MakeParam("@ID", productID));
            if (loadSKUs) info.SKUList = skus.GetList("Product_ID=@ID", "SKU ASC", TableGateway<ProductInfo>.MakeParam("@ID", productID));
            return info;
        }

        /// <summary>
        /// The list methods pass the filter and order text to the gateway as given. The paged,
        /// top-N and count forms take the same filter, so a page and its total agree.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            return products.GetDataList(sqlFilter, orderBy);
        }

        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            return products.GetDataList(currPage, pageSize, sqlFilter, orderBy);
        }

        public DataTable GetTopXDataList(int topN, string sqlFilter, string orderBy)
        {
            return products.GetDataList(topN, sqlFilter, orderBy);
        }

        public int GetDataListCnt(string sqlFilter)
        {
            return products.GetDataListCnt(sqlFilter);
        }

        /// <summary>
        /// 点击量加一
        /// </summary>
        public bool UpdateHits(int productID)
        {
            // The increment is done in the database in a single UPDATE. It returns false when no
            // row has that id.
            return products.UpdateFields("Hit_Count=Hit_Count+1", "Product_ID=@ID", null, TableGateway<ProductInfo>.MakeParam("@ID", productID)) > 0;
        }

        /// <summary>
        /// 相关商品：同一分类下已发布的其它商品（最多10个）
        /// </summary>
        public DataTable GetRelatedProducts(int productID)
        {
            ProductInfo info = products.GetEntity(productID);
            // The result is ordered by Order_Index, then newest Product_ID first. The category
            // comes from the product row read just above.
            return products.GetDataList(10, "Status='2' AND ProductCategory_ID=" + info.ProductCategory_ID + " AND Product_ID<>" + productID, "Order_Index ASC, Product_ID DESC");
        }

        /// <summary>
        /// 添加商品图片；商品还没有封面时，第一张作为封面
        /// </summary>
        public bool AddImages(List<ProductImageInfo> imageList, out string errorInfo)
        {
            errorInfo = null;
            if (imageList == null || imageList.Count == 0)
            {
                errorInfo = "没有要添加的图片！";
                return false;
            }
            // Each image is checked against its own product, so one call can add images to several
            // products. The loop stops at the first missing product, and images inserted before
            // that point stay inserted.
            foreach (ProductImageInfo image in imageList)
            {
                ProductInfo info = products.GetEntity(image.Product_ID);
                if (info.Product_ID == 0)
                {
                    errorInfo = "商品不存在或已经删除！";
                    return false;
                }
                image.Image_ID = images.Insert(image);
                // The product is read again for every image. Once the first image has become the
                // cover, later images see Product_Image1 set and leave it alone. A message from
                // SetCover goes into errorInfo, but the method still returns true.
                if (string.IsNullOrEmpty(info.Product_Image1))
                    SetCover(image.Image_ID, out _, out errorInfo);
            }
            return true;
        }

        /// <summary>
        /// 把一张图片设为商品封面（商品的 Product_Image1）
        /// </summary>
        public bool SetCover(int imageID, out string fileName, out string errorInfo)
        {
            errorInfo = null;
            ProductImageInfo image = images.GetEntity(imageID);
            fileName = image.Product_Image;
            if (image.Image_ID == 0)
            {
                errorInfo = "图片不存在或已经删除！";
                return false;
            }
            // One UPDATE over all of the product's images sets Is_Cover to '1' on the chosen image
            // and '0' on the rest, so each product has at most one cover. The product row then
            // gets the same file name in Product_Image1. Both updates run with a null transaction.
            images.UpdateFields("Is_Cover=CASE WHEN Image_ID=@ID THEN '1' ELSE '0' END", "Product_ID=@PID", null,
                TableGateway<ProductImageInfo>.MakeParam("@ID", imageID), TableGateway<ProductImageInfo>.MakeParam("@PID", image.Product_ID));
            products.UpdateFields("Product_Image1=@Image", "Product_ID=@PID", null,
                TableGateway<ProductInfo>.MakeParam("@Image", image.Product_Image), TableGateway<ProductInfo>.MakeParam("@PID", image.Product_ID));
            return true;
        }

        /// <summary>
        /// 删除图片；删的是封面时清空商品的封面
        /// </summary>
        /// <param name="fileName">图片文件名（调用者据此删除各尺寸的文件）</param>
        /// <param name="attributeImages">随之删除的属性图（逗号分隔）；商品图片没有属性图，为空</param>
        public bool DeleteImage(int imageID, out string fileName, out string attributeImages)
        {
            attributeImages = string.Empty;
            ProductImageInfo image = images.GetEntity(imageID);
            // fileName is returned so the caller can delete the image files. It is taken before
            // the existence check.
            fileName = image.Product_Image;
            if (image.Image_ID == 0)
            {
                return false;
            }
            // The row is deleted first, and the cover test uses the Is_Cover value read
            // beforehand. Deleting the cover leaves Product_Image1 empty; no other image is
            // promoted to cover.
            images.Delete(imageID);
            if (image.Is_Cover == "1")
                products.UpdateFields("Product_Image1=''", "Product_ID=@PID", null, TableGateway<ProductInfo>.MakeParam("@PID", image.Product_ID));
            return true;
        }

        /// <summary>
        /// 扣减（quantity为负时退回）商品或SKU的库存；库存不足时返回false
        /// </summary>
        internal static bool TakeStock(int productID, string skuID, decimal quantity, SqlTransaction trans)
        {
            // With a SKU id, only that SKU row's Stock changes. Without one, the product's
            // Stock_Count changes and Order_Count moves by one.
            if (!string.IsNullOrEmpty(skuID))
            {
                // The stock test and the change happen in one UPDATE. A positive quantity applies
                // only while enough stock remains, and a zero or negative quantity applies with no
                // stock test. For example, Stock 3 with quantity 5 matches no row and returns
                // false, while quantity -5 adds 5 back.
                return skus.UpdateFields("Stock=Stock-@Qty", "SKU_ID=@SKU AND Product_ID=@ID AND (@Qty<=0.0 OR Stock>=@Qty)", trans,
                    SQLHelper.MakeInParam("@Qty", SqlDbType.Decimal, quantity),
                    SQLHelper.MakeInParam("@SKU", SqlDbType.NVarChar, skuID),
                    SQLHelper.MakeInParam("@ID", SqlDbType.Int, productID)) > 0;
            }
            // Order_Count goes up by one for a positive quantity and down by one otherwise, so a
            // quantity of 0 also lowers it by one.
            return products.UpdateFields("Stock_Count=Stock_Count-@Qty,Order_Count=Order_Count+CASE WHEN @Qty>0.0 THEN 1 ELSE -1 END", "Product_ID=@ID AND (@Qty<=0.0 OR Stock_Count>=@Qty)", trans,
                SQLHelper.MakeInParam("@Qty", SqlDbType.Decimal, quantity),
                SQLHelper.MakeInParam("@ID", SqlDbType.Int, productID)) > 0;
        }
    }
}
