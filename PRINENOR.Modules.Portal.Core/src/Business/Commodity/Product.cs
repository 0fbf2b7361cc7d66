/*
 * Manages a product's database row together with its image rows and the image files behind them.
 * Adding a product writes the product and its image records in one caller-supplied transaction.
 * Uploaded image files are moved from the temporary folder's size subfolders into the product
 * folder before their records are inserted. Whenever the cover image changes, Product_Image1 on
 * the product row is written so that it holds the same file name as the image record flagged
 * Is_Cover '1'. Deleting an image removes only its record and hands the file name back to the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using PRINENOR.Modules.Portal.Core.Config;
using PRINENOR.Modules.Portal.Core.Models.Commodity;

namespace PRINENOR.Modules.Portal.Core.Business.Commodity
{
    /// <summary>
    /// 门户商品及其图片：图片文件存于商品图片目录的 s、m、l 下（上传处理程序先存入临时目录，加入商品时移过来）；
    /// 封面图片（Is_Cover 为 1）的文件名同时记在商品的 Product_Image1
    /// </summary>
    public class Product : BizBase<ProductInfo, DataAccess.Commodity.Product>
    {
        /// <summary>
        /// Image rows are read and written through this DAO, while product rows go through the
        /// inherited dal.
        /// </summary>
        private DataAccess.Commodity.ProductImage imageDal = new DataAccess.Commodity.ProductImage();

        /// <summary>
        /// 获取商品；loadImages 为 true 时同时载入其图片（ImageList）
        /// </summary>
        public ProductInfo GetEntity(int productID, bool loadImages)
        {
            // The result is null when no row has this ID, and in that case no image query is run.
            ProductInfo info = dal.GetEntity(productID);
            if (info != null && loadImages)
            {
                info.ImageList = imageDal.GetListByProduct(productID);
            }
            return info;
        }

        /// <summary>
        /// 添加商品：商品代码不能重复。imageList 为商品的图片；为空而商品有 Product_Image1 时，以它为封面图片
        /// </summary>
        public bool Add(ProductInfo productInfo, List<ProductImageInfo> imageList, SqlTransaction trans, ref string errorInfo)
        {
            // Apostrophes are doubled so the code stays a valid SQL literal, e.g. code A'1 becomes
            // 'A''1'. This count runs on its own connection, outside trans.
            if (dal.GetDataListCnt("Product_Code='" + productInfo.Product_Code.Replace("'", "''") + "'") > 0)
            {
                errorInfo = "商品代码“" + productInfo.Product_Code + "”已存在！";
                return false;
            }
            int productID;
            // On success, productID receives the new identity value produced by the insert.
            if (!dal.Insert(productInfo, trans, out productID))
            {
                errorInfo = "添加商品失败！";
                return false;
            }
            // The new ID is written back so the caller's object carries it after the call.
            productInfo.Product_ID = productID;
            // Only a null list triggers the fallback. An empty list inserts no image rows, even
            // when Product_Image1 is set.
            if (imageList == null && !string.IsNullOrEmpty(productInfo.Product_Image1))
            {
                imageList = new List<ProductImageInfo>
                {
                    new ProductImageInfo { Product_Image = productInfo.Product_Image1, Is_Cover = "1", Upload_Date = productInfo.Create_Date, Operator_Code = productInfo.Operator_Code, Operator_Name = productInfo.Operator_Name }
                };
            }
            if (imageList != null)
            {
                foreach (ProductImageInfo image in imageList)
                {
                    image.Product_ID = productID;
                    // Each image row is inserted in the same transaction as the product, and the
                    // returned flag is not checked.
                    imageDal.Insert(image, trans);
                }
            }
            return true;
        }

        /// <summary>
        /// 为商品加入已上传（在临时目录中）的图片：s、m、l 三种尺寸的文件（及原图 src，有则）移到商品图片目录，商品还没有封面时第一张成为封面。
        /// 失败时 returnKey 为原因
        /// </summary>
        public bool AddImages(List<ProductImageInfo> imageList, ref string returnKey)
        {
            try
            {
                // Both folders are mapped through the current request, so this must run inside an
                // HTTP request.
                string tempFolder = ResourceConfig.GetProductTempPhyRootFolder();
                string productFolder = ResourceConfig.GetProductPhyRootFolder();
                foreach (ProductImageInfo image in imageList)
                {
                    ProductInfo productInfo = dal.GetEntity(image.Product_ID);
                    if (productInfo == null)
                    {
                        returnKey = "商品（ID：" + image.Product_ID + "）不存在或已经删除！";
                        return false;
                    }
                    // Any directory part of the stored path is dropped, e.g. temp/s/abc.jpg gives
                    // abc.jpg, because only the bare name is looked up under each size folder.
                    string fileName = Path.GetFileName(image.Product_Image);
                    // The s, m and l files are required and src is optional. A missing required
                    // size ends the method after the sizes before it have already been moved.
                    foreach (string size in new[] { "s", "m", "l", "src" })
                    {
                        string src = Path.Combine(Path.Combine(tempFolder, size), fileName);
                        string dest = Path.Combine(productFolder, size);
                        if (size == "src" && !File.Exists(src))
                        {
                            continue;
                        }
                        if (!File.Exists(src))
                        {
                            returnKey = "图片“" + fileName + "”不存在，请重新上传！";
                            return false;
                        }
                        Directory.CreateDirectory(dest);
                        // Copying with overwrite and then deleting the source acts as a move that
                        // replaces any file of the same name already in the product folder.
                        File.Copy(src, Path.Combine(dest, fileName), true);
                        File.Delete(src);
                    }
                    image.Product_Image = fileName;
                    // This check runs again for every image after the earlier ones were inserted.
                    // For a product without a cover that gets three images, only the first becomes
                    // the cover.
                    bool hasCover = imageDal.GetDataListCnt("Product_ID=" + image.Product_ID + " AND Is_Cover='1'") > 0;
                    if (!hasCover)
                    {
                        image.Is_Cover = "1";
                    }
                    int imageID;
                    // The insert runs outside any transaction, so later images in the same list
                    // see this row when they check for a cover.
                    imageDal.Insert(image, null, out imageID);
                    // After the loop, returnKey holds the ID of the last image inserted.
                    returnKey = imageID.ToString();
                    if (!hasCover)
                    {
                        // Product_Image1 is set only when this image became the cover, so it
                        // matches the flagged record.
                        dal.UpdateColumn(image.Product_ID, "Product_Image1", fileName);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // The exception message replaces returnKey, and files moved before the failure
                // stay in the product folder.
                returnKey = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 删除商品的一张图片的记录（fileName 返回其文件名，由调用者删除文件）；删除的是封面时商品不再有封面图片
        /// </summary>
        public bool DeleteImage(int imageID, ref string fileName, ref string errorInfo)
        {
            ProductImageInfo image = imageDal.GetEntity(imageID);
            if (image == null)
            {
                errorInfo = "该图片不存在或已经删除！";
                return false;
            }
            // Only the record is removed. The files in the s, m, l and src folders stay on disk
            // until the caller deletes them by fileName.
            imageDal.Delete(imageID);
            fileName = image.Product_Image;
            if (image.Is_Cover == "1")
            {
                // No other image is promoted, so the product has no cover until SetCover is
                // called.
                dal.UpdateColumn(image.Product_ID, "Product_Image1", string.Empty);
            }
            return true;
        }

        /// <summary>
        /// 把一张图片设为其商品的封面（returnKey 返回商品ID）；失败时 fileName 为原因，成功时为该图片的文件名
        /// </summary>
        public bool SetCover(int imageID, ref string returnKey, ref string fileName)
        {
            ProductImageInfo image = imageDal.GetEntity(imageID);
            if (image == null)
            {
                fileName = "该图片不存在或已经删除！";
                return false;
            }
            // Clears Is_Cover on all of the product's images and then flags this one, so exactly
            // one image is the cover.
            imageDal.SetCover(image.Product_ID, imageID);
            // Mirrors the new cover's file name into the product row so both places agree.
            dal.UpdateColumn(image.Product_ID, "Product_Image1", image.Product_Image);
            returnKey = image.Product_ID.ToString();
            fileName = image.Product_Image;
            return true;
        }
    }
}
