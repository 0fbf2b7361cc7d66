/*
 * Static entry point for charge items and their specs. Each method creates a new
 * DataAccess.ChargeItem or DataAccess.ChargeItemSpec, passes its arguments through, and returns
 * the entity, table, count or price unchanged. Filter, range and sort arguments travel on as raw
 * SQL fragments; the only filter built here is the spec list's, which is pinned to one item ID.
 * The entity-list methods map table rows to ChargeItemInfo in this class, column by column, and
 * skip database nulls. Every catch rethrows a plain Exception whose message is CODE_PATH, a method
 * label and the inner message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.BizComponents.SystemBasic.Entities.Models;

///<summary>
///计费项目
///</summary>
namespace PRINENOR.BizComponents.SystemBasic.DataInterface
{
    public class ChargeItem
    {
        /// <summary>
        /// Each label in this class begins with "ChargeItemDict." as well, so a GetEntity failure
        /// reads "Core.ChargeItemDict.ChargeItemDict.GetEntity(...):" followed by the inner
        /// message.
        /// </summary>
        private const string CODE_PATH = "Core.ChargeItemDict.";

        /// <summary>
        /// Every member except GetDataList_With_Spec_Cnt is static, and that one method is the only
        /// reason to create an instance.
        /// </summary>
        public ChargeItem()
        {

        }

        /// <summary>
        /// 获取一个实体对象
        /// </summary>
        /// <param name="rID">系统内码</param>
        public static ChargeItemInfo GetEntity(int rID)
        {
            try
            {
                // A fresh data-access object is created on every call, so no data-access object
                // state carries over from one call to the next.
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ChargeItem objDB
                    = new DataAccess.ChargeItem();
                return objDB.GetEntity(rID);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetEntity(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取一个实体对象
        /// </summary>
        /// <param name="itemCode">项目编号</param>
        public static ChargeItemInfo GetEntityByItemCode(string itemCode)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ChargeItem objDB
                    = new DataAccess.ChargeItem();
                // Looks up by the business item code instead of the numeric rID used by GetEntity.
                return objDB.GetEntityByItemCode(itemCode);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetEntityByItemCode(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取一个数据集合
        /// </summary>
        /// <param name="sqlFilter">SQL条件(注意防止SQL注入)</param>
        /// <param name="orderBy">排序语句</param>
        public static DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ChargeItem objDB
                    = new DataAccess.ChargeItem();
                // sqlFilter and orderBy are passed on as written. Any value embedded in them must
                // already be quoted, with single quotes doubled as Area.GetChildAreaDataList does.
                return objDB.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取一个数据集合
        /// </summary>
        /// <param name="sqlFilter">SQL条件(注意防止SQL注入)</param>
        /// <param name="orderBy">排序语句</param>
        public static DataTable GetDataList(string sqlFilter, string orderBy, SqlTransaction trans)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ChargeItem objDB
                    = new DataAccess.ChargeItem();
                // Passes the caller's SqlTransaction on so the read can take part in work the
                // caller has already begun. The caller still owns the transaction and decides when
                // to commit, roll back or dispose it.
                return objDB.GetDataList(sqlFilter, orderBy, trans);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 按页获取一个数据集合(当返回所有数据项时,总数可能会发生变化)
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">SQL条件(注意防止SQL注入)</param>
        /// <param name="orderBy">排序语句</param>
        public static DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ChargeItem objDB
                    = new DataAccess.ChargeItem();
                // To get the page count, call GetDataListCnt with the identical filter; for
                // example, 45 matches at pageSize 20 gives 3 pages, and the last page holds 5
                // rows.
                return objDB.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取列表的总数
        /// </summary>
        /// <param name="sqlFilter">SQL条件(注意防止SQL注入)</param>
        public static int GetDataListCnt(string sqlFilter)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ChargeItem objDB
                    = new DataAccess.ChargeItem();
                return objDB.GetDataListCnt(sqlFilter);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetDataListCnt(...):" + e.Message);
            }
        }

        /// <summary>
        /// 返回实体类的集合
        /// </summary>
        /// <param name="sqlCondition">SQL条件(注意防止SQL注入)</param>
        /// <param name="orderBy">排序语句</param>
        public static List<ChargeItemInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ChargeItem objDB
                    = new DataAccess.ChargeItem();
                DataTable dtb = objDB.GetDataList(sqlCondition, orderBy);
                // The whole unpaged table is fetched first and then mapped locally; an empty
                // result gives an empty list.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 按页返回实体类的集合
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">SQL条件(注意防止SQL注入)</param>
        /// <param name="orderBy">排序语句</param>
        public static List<ChargeItemInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ChargeItem objDB
                    = new DataAccess.ChargeItem();
                DataTable dtb = objDB.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // The mapper reads every column by name, so the paged query must return all of
                // them; otherwise the DataRow indexer throws ArgumentException, which this catch
                // wraps with the GetList label.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 把DataTable转为实体类集合
        /// </summary>
        /// <param name="dtb">实体集合源数据对象</param>
        private static List<ChargeItemInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Has no try block of its own, so a missing column or a failed conversion surfaces in
            // the calling GetList and takes that method's label.
            List<ChargeItemInfo> lstModel = new List<ChargeItemInfo>();
            ChargeItemInfo item = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                // A new instance per row, so list entries never share state; any field whose
                // column is DBNull keeps its ChargeItemInfo default.
                item = new ChargeItemInfo();
                DataRow row = dtb.Rows[i];
                // Each column is tested against DBNull before it is converted, because
                // Convert.ToInt32, ToDecimal, ToDateTime and ToByte throw InvalidCastException
                // when given DBNull.
                if (row["RID"] != System.DBNull.Value)
                {
                    item.RID = System.Convert.ToInt32(row["RID"]);
                }
                if (row["Item_Type"] != System.DBNull.Value)
                {
                    item.Item_Type = row["Item_Type"].ToString();
                }
                if (row["Item_Code"] != System.DBNull.Value)
                {
                    item.Item_Code = row["Item_Code"].ToString();
                }
                if (row["Item_Name"] != System.DBNull.Value)
                {
                    item.Item_Name = row["Item_Name"].ToString();
                }
                if (row["Input_Code"] != System.DBNull.Value)
                {
                    item.Input_Code = row["Input_Code"].ToString();
                }
                if (row["Unit"] != System.DBNull.Value)
                {
                    item.Unit = row["Unit"].ToString();
                }
                if (row["Price"] != System.DBNull.Value)
                {
                    // Convert.ToDecimal accepts any numeric column type, so money, decimal or
                    // float prices all land in the decimal properties.
                    item.Price = System.Convert.ToDecimal(row["Price"]);
                }
                if (row["Purchase_Price"] != System.DBNull.Value)
                {
                    item.Purchase_Price = System.Convert.ToDecimal(row["Purchase_Price"]);
                }
                if (row["Item_Image"] != System.DBNull.Value)
                {
                    item.Item_Image = row["Item_Image"].ToString();
                }
                if (row["Create_Date"] != System.DBNull.Value)
                {
                    // Convert.ToDateTime passes a datetime column value through unchanged.
                    item.Create_Date = System.Convert.ToDateTime(row["Create_Date"]);
                }
                if (row["Operator_Code"] != System.DBNull.Value)
                {
                    item.Operator_Code = row["Operator_Code"].ToString();
                }
                if (row["Operator_Name"] != System.DBNull.Value)
                {
                    item.Operator_Name = row["Operator_Name"].ToString();
                }
                if (row["Category_Code"] != System.DBNull.Value)
                {
                    item.Category_Code = row["Category_Code"].ToString();
                }
                if (row["Commision_Type"] != System.DBNull.Value)
                {
                    item.Commision_Type = row["Commision_Type"].ToString();
                }
                if (row["Commision_XS"] != System.DBNull.Value)
                {
                    item.Commision_XS = System.Convert.ToDecimal(row["Commision_XS"]);
                }
                if (row["Is_Support_SaleActivity"] != System.DBNull.Value)
                {
                    // Flag columns such as this one stay strings exactly as stored and are not
                    // turned into bool, so compare them against the stored flag text.
                    item.Is_Support_SaleActivity = row["Is_Support_SaleActivity"].ToString();
                }
                if (row["Is_SysDefine"] != System.DBNull.Value)
                {
                    item.Is_SysDefine = row["Is_SysDefine"].ToString();
                }
                if (row["Is_Auto_StockManage"] != System.DBNull.Value)
                {
                    item.Is_Auto_StockManage = row["Is_Auto_StockManage"].ToString();
                }
                if (row["Min_Level_Number"] != System.DBNull.Value)
                {
                    // This value and Max_Level_Number go through ToString before ToDecimal, so the
                    // text is parsed with the current culture; 10.5 parses as 10.5 only where the
                    // culture's decimal separator is a dot.
                    item.Min_Level_Number = System.Convert.ToDecimal(row["Min_Level_Number"].ToString());
                }
                if (row["Max_Level_Number"] != System.DBNull.Value)
                {
                    item.Max_Level_Number = System.Convert.ToDecimal(row["Max_Level_Number"].ToString());
                }
                if (row["Is_DeviceID_Enabled"] != System.DBNull.Value)
                {
                    item.Is_DeviceID_Enabled = row["Is_DeviceID_Enabled"].ToString();
                }
                if (row["Is_Spec_Enabled"] != System.DBNull.Value)
                {
                    item.Is_Spec_Enabled = row["Is_Spec_Enabled"].ToString();
                }
                if (row["Remark"] != System.DBNull.Value)
                {
                    item.Remark = row["Remark"].ToString();
                }
                if (row["Member_Discount"] != System.DBNull.Value)
                {
                    item.Member_Discount = System.Convert.ToDecimal(row["Member_Discount"]);
                }
                if (row["Status"] != System.DBNull.Value)
                {
                    item.Status = row["Status"].ToString();
                }
                if (row["Item_Desc"] != System.DBNull.Value)
                {
                    item.Item_Desc = row["Item_Desc"].ToString();
                }
                if (row["Stars"] != System.DBNull.Value)
                {
                    // Convert.ToByte throws OverflowException for values outside 0 to 255, and
                    // that aborts the whole list rather than just this row.
                    item.Stars = System.Convert.ToByte(row["Stars"]);
                }
                if (row["Order_Count"] != System.DBNull.Value)
                {
                    // The count columns go through Convert.ToInt32, which throws OverflowException
                    // for values above Int32.MaxValue.
                    item.Order_Count = System.Convert.ToInt32(row["Order_Count"]);
                }
                if (row["Comment_Count"] != System.DBNull.Value)
                {
                    item.Comment_Count = System.Convert.ToInt32(row["Comment_Count"]);
                }
                if (row["Share_Count"] != System.DBNull.Value)
                {
                    item.Share_Count = System.Convert.ToInt32(row["Share_Count"]);
                }
                if (row["Is_Support_Comment"] != System.DBNull.Value)
                {
                    item.Is_Support_Comment = row["Is_Support_Comment"].ToString();
                }
                if (row["Is_Support_Appointment"] != System.DBNull.Value)
                {
                    item.Is_Support_Appointment = row["Is_Support_Appointment"].ToString();
                }
                if (row["Is_ReleasedToPortal"] != System.DBNull.Value)
                {
                    item.Is_ReleasedToPortal = row["Is_ReleasedToPortal"].ToString();
                }
                if (row["Is_ReleasedToShop"] != System.DBNull.Value)
                {
                    item.Is_ReleasedToShop = row["Is_ReleasedToShop"].ToString();
                }
                if (row["Shop_Code"] != System.DBNull.Value)
                {
                    item.Shop_Code = row["Shop_Code"].ToString();
                }
                // The item is added even when every column was null, so the list always has
                // exactly one entry per table row.
                lstModel.Add(item);
            }
            return lstModel;
        }

        /// <summary>
        /// 获取TopX项目列表
        /// </summary>
        /// <param name="sqlFilter">SQL条件(注意防止SQL注入)</param>
        /// <param name="orderBy">排序语句</param>
        public static DataTable GetTopXDataList(int topNumber, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ChargeItem objDB
                    = new DataAccess.ChargeItem();
                // topNumber limits how many rows come back; the filter and sort text pass through
                // unchanged.
                return objDB.GetTopXDataList(topNumber, sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetTopXDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取项目列表(同时获取本门店的库存数量)
        /// </summary>
        /// <param name="sqlFilter">SQL条件(注意防止SQL注入)</param>
        /// <param name="orderBy">排序语句</param>
        public static DataTable GetDataList_With_Stock(int topNumber, string rangeLimitSQL, string localShopCode, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ChargeItem objDB
                    = new DataAccess.ChargeItem();
                // All five arguments pass through unchanged, and rangeLimitSQL is one more raw SQL
                // fragment alongside sqlFilter.
                return objDB.GetDataList_With_Stock(topNumber, rangeLimitSQL, localShopCode, sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList_With_Stock(...):" + e.Message);
            }
        }

        #region Item Spec

        /// <summary>
        /// 获取一个数据集合
        /// </summary>
        /// <param name="sqlFilter">SQL条件(注意防止SQL注入)</param>
        /// <param name="orderBy">排序语句</param>
        public static DataTable GetDataList_With_Spec(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ChargeItem objDB
                    = new DataAccess.ChargeItem();
                // Paged like GetDataList but returned only as a table, with no entity mapping;
                // count it with GetDataList_With_Spec_Cnt using the same filter.
                return objDB.GetDataList_With_Spec(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList_With_Spec(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取列表的总数
        /// </summary>
        /// <param name="sqlFilter">SQL条件(注意防止SQL注入)</param>
        public int GetDataList_With_Spec_Cnt(string sqlFilter)
        {
            try
            {
                // Unlike its neighbours this is an instance method, so callers write new
                // ChargeItem().GetDataList_With_Spec_Cnt(filter).
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ChargeItem objDB
                    = new DataAccess.ChargeItem();
                return objDB.GetDataList_With_Spec_Cnt(sqlFilter);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList_With_Spec_Cnt(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取一个实体对象
        /// </summary>
        /// <param name="specID">规格系统内码</param>
        public static ChargeItemSpecInfo GetSpecEntity(int specID)
        {
            try
            {
                // Reads through the spec data-access class; specID is the ID of the spec row
                // itself, not of its item.
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ChargeItemSpec objDB = new DataAccess.ChargeItemSpec();
                return objDB.GetEntity(specID);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetSpecEntity(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据商品系统内码,获取商品规格列表
        /// </summary>
        public static DataTable GetSpecDataList(int itemID)
        {
            try
            {
                // Passes an empty filter so only the ItemID condition applies. A failure is
                // wrapped by both overloads, so its message carries the GetSpecDataList label
                // twice.
                return GetSpecDataList(itemID, string.Empty);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetSpecDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据商品系统内码,获取商品规格列表
        /// </summary>
        public static DataTable GetSpecDataList(int itemID, string sqlFilter)
        {
            try
            {
                // The item condition comes first and any extra filter is joined with AND; for
                // example, itemID 7 with Status='1' gives ItemID=7 AND Status='1'. A filter that
                // contains OR needs parentheses, because AND binds tighter: ItemID=7 AND A OR B
                // also matches B rows of any item.
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "ItemID=" + itemID.ToString() + " AND " + sqlFilter;
                }
                else
                {
                    sqlFilter = "ItemID=" + itemID.ToString();
                }
                // The order is fixed to RID ascending, and callers of either overload cannot
                // change it.
                return new DataAccess.ChargeItemSpec().GetDataList(sqlFilter, "RID ASC");
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetSpecDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据项目规格编号,获取项目价格
        /// </summary>
        /// <param name="itemSpecCode">项目规格编号</param>
        /// <returns>价格</returns>
        public static decimal GetItemPriceBySpec(string itemSpecCode)
        {
            try
            {
                // The price is looked up by the spec code string, and a failure is labelled
                // GetItemPrice(...) after the data-access method called here.
                return new DataAccess.ChargeItemSpec().GetItemPrice(itemSpecCode);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GetItemPrice(...):" + e.Message);
            }
        }

        #endregion
    }
}
