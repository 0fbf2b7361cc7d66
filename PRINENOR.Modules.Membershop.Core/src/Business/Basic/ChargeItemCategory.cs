/*
 * Business rules for the charge item category dictionary sit on top of one data-access object,
 * created in the constructor, to which nearly every public method delegates after its own checks.
 * Add, Delete and Update guard writes with several checks before calling the data layer:
 * duplicate-name and duplicate-code lookups, the system-defined flag, and counts of charge items
 * in the category (and, when the item type changes, in the categories found through
 * Category_Path). Read methods pass filters and ordering straight through, and the list overloads
 * turn each row into an entity through the data layer's row converter. The dropdown methods fill a
 * web DropDownList as an indented tree by following Parent_Code links recursively from the root
 * rows. Apart from the three dropdown methods, every method rewraps any exception in a new
 * Exception whose message starts with CODE_PATH and the method name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;

using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using DataAccess = PRINENOR.Modules.Membershop.Core.DataAccess.Basic;
using COMMONENUM = PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.Business.Basic
{
    /// <summary>
    /// 实现商品/服务项目分类字典业务逻辑的业务类
    /// </summary>
    public class ChargeItemCategory
    {
        /// <summary>
        /// Prefix at the start of every rewrapped exception message, so the class and method can be
        /// read from the text alone; only the message is carried over, and the original exception
        /// is not attached as inner exception.
        /// </summary>
        private const string CODE_PATH = "Core.ChargeItemCategoryDict.";
        /// <summary>
        /// Data-access object shared by all methods of one business instance; it is assigned once
        /// in the constructor, so each business object has its own.
        /// </summary>
        private DataAccess.Basic.ChargeItemCategory chargeItemCategoryDictObj;

        /// <summary>
        /// 类的构造函数
        /// </summary>
        public ChargeItemCategory()
        {
            chargeItemCategoryDictObj = new DataAccess.Basic.ChargeItemCategory();
        }


        #region IBasic 成员

        /// <summary>
        /// 向商品/服务项目分类字典表中添加新记录
        /// </summary>
        /// <param name="entity">要添加的实体数据</param>
        /// <param name="errorMsg">表示操作失败的原因：
        /// <para>如果返回结果为false，errorMsg用来描述failed原因；
        /// 如果返回结果为true，errorMsg的值为null。</para></param>
        /// <param name="args">扩展参数</param>
        /// <returns>如果新记录被成功添加到数据表中则返回true，否则返回false</returns>
        public bool Add(ChargeItemCategoryInfo entity, bool autoCreateCategoryCode, out string categoryCode, out string errorMsg, params object[] args)
        {
            // Both out values are set first because C# requires out parameters to be assigned on
            // every return path, including the early false returns below.
            categoryCode = null;
            errorMsg = null;
            try
            {
                // Name uniqueness is checked before code uniqueness, so a record that clashes on
                // both reports only the name clash.
                if (ExistsByName(entity.Category_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Category_Name + "]的分类！";
                    return false;
                }

                // The code checked here is the one on the incoming entity, read before any
                // automatic code is generated below.
                if (ExistsByID(entity.Category_Code))
                {
                    errorMsg = "系统中已经存在编码为[" + entity.Category_Code + "]的分类！";
                    return false;
                }

                if (autoCreateCategoryCode)
                {
                    // The next code comes from a maximum-value lookup over Category_Code in the
                    // prefixed categories table, and rows whose code is '9999' are left out of
                    // that lookup.
                    int maxCode = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "ChargeItemCategories", "Category_Code", "Category_Code<>'9999'", true);
                    // The number is left-padded with zeros to four characters, e.g. 12 becomes
                    // "0012"; a five-digit value such as 10000 stays "10000" because PadLeft never
                    // truncates.
                    categoryCode = maxCode.ToString().PadLeft(4, '0');
                    entity.Category_Code = categoryCode;
                }
                else
                {
                    // Without auto-generation the caller's code is echoed back, so categoryCode
                    // holds the code that is sent to Insert in both branches.
                    categoryCode = entity.Category_Code;
                }

                // The insert result is returned as-is; a false result here leaves errorMsg null.
                return chargeItemCategoryDictObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // Any failure, including one from the existence checks, surfaces as a plain
                // Exception carrying CODE_PATH, the method name and the original message.
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.Add(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 删除商品/服务项目分类字典表中指定ID的记录
        /// </summary>
        /// <param name="category_Code">要删除的记录ID</param>
        /// <param name="errorMsg">表示操作失败的原因：
        /// <para>如果返回结果为false，errorMsg用来描述failed原因；
        /// 如果返回结果为true，errorMsg的值为null。</para></param>
        /// <param name="args">扩展参数</param>
        /// <returns>如果数据表中的指定记录被成功删除则返回true，否则返回false</returns>
        public bool Delete(string category_Code, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The stored record, not a caller's copy, decides whether the category is
                // system-defined.
                ChargeItemCategoryInfo cicInfo = GetEntity(category_Code);
                // Is_SysDefine is compared as text, so the enum value is first turned into its
                // decimal digits.
                if (cicInfo.Is_SysDefine == ((int)Enums.DictDataIsSysDefine.Yes).ToString("d"))
                {
                    errorMsg = "不允许删除系统预定义分类！";
                    return false;
                }

                ChargeItem chargeItemObj = new ChargeItem();
                // Single quotes are doubled so the code stays inside the SQL string literal, and a
                // null code becomes an empty literal; the count covers only items whose
                // Category_Code equals this code exactly.
                int itemCnt = chargeItemObj.GetDataListCnt("Category_Code='" + (category_Code ?? "").Replace("'", "''") + "'");
                if (itemCnt > 0)
                {
                    errorMsg = "有隶属于该分类的商品/服务项目，暂时不能删除！";
                    return false;
                }

                // Deletion goes ahead only when the category is not system-defined and no item is
                // directly assigned to it.
                return chargeItemCategoryDictObj.Delete(category_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.Delete(...):" + ex.Message);
            }
        }

        
        /// <summary>
        /// 更新商品/服务项目分类字典表中的指定记录
        /// </summary>
        /// <param name="entity">要更新的记录</param>
        /// <param name="oldName">记录更新前的商品/服务项目分类字典名称</param>
        /// <param name="errorMsg">表示操作失败的原因：
        /// <para>如果返回结果为false，errorMsg用来描述failed原因；
        ///如果返回结果为true，errorMsg的值为null。</para></param>
        /// <param name="args">扩展参数</param>
        /// <returns>如果数据表中的指定记录被成功更新则返回true，否则返回false</returns>
        public bool Update(ChargeItemCategoryInfo entity, string oldName,
            string oldItemType, string oldParentCode, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Here the flag is read from the entity passed in, whereas Delete reloads the
                // stored record first.
                if (entity.Is_SysDefine == ((int)Enums.DictDataIsSysDefine.Yes).ToString("d"))
                {
                    errorMsg = "不允许修改系统预定义分类！";
                    return false;
                }

                // The name lookup runs only when the name actually changed, so keeping the old
                // name does not collide with the record's own row.
                if (entity.Category_Name != oldName && ExistsByName(entity.Category_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Category_Name + "]的分类！";
                    return false;
                }

                if (entity.Item_Type != oldItemType) //如果修改了产品分类所属的项目类型，则需要监测项目类型的分类下是否已经有商品
                {
                    // Quotes are doubled once here, and the escaped code is reused in both the
                    // path filter and the fallback filter below.
                    string safeCategoryCode = (entity.Category_Code ?? "").Replace("'", "''");

                    //获取该分类下的所有子分类
                    DataTable dtb = GetDataList("Category_Path LIKE '%|"
                        + safeCategoryCode + "|%'", "Category_Code ASC");

                    // The rows come from matching Category_Path against the code between pipe
                    // delimiters; for example, code 0003 matches any path containing "|0003|".
                    // Each found code is quoted and escaped for an IN list.
                    List<string> codeList = new List<string>();
                    foreach (DataRow dr in dtb.Rows)
                    {
                        string cate = dr["Category_Code"].ToString();
                        codeList.Add("'" + cate.Replace("'", "''") + "'");
                    }

                    // An IN list over all matched codes is used when the path search found rows,
                    // e.g. Category_Code IN ('0003','0007'); otherwise only the category's own
                    // code is checked.
                    string condition = "";
                    if (codeList.Count > 0)
                    {
                        condition = "Category_Code IN (" + string.Join(",", codeList.ToArray()) + ")";
                    }
                    else
                    {
                        condition = "Category_Code='" + safeCategoryCode + "'"; //如果不存在子分类，则按当前分类检查即可
                    }

                    ChargeItem chargeItemObj = new ChargeItem();
                    // Any charge item in the matched categories blocks the item-type change; with
                    // zero items the update continues to the parent check.
                    int itemCnt = chargeItemObj.GetDataListCnt(condition);
                    if (itemCnt > 0)
                    {
                        errorMsg = "有隶属于该分类的商品/服务项目，暂时不能修改项目类型！";
                        return false;
                    }
                }

                // A parent change is refused unless IsLastNode is exactly the text "1"; the
                // comparison is by string, so null or any other value counts as not last.
                if (entity.Parent_Code != oldParentCode && entity.IsLastNode!="1")
                {
                    errorMsg = "由于该分类不是末级分类，暂时不能修改其所属的父分类！";
                    return false;
                }

                // All checks above run before this single write, and oldParentCode is passed on so
                // the data layer receives both the old and the new parent.
                return chargeItemCategoryDictObj.Update(entity, oldParentCode);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新商品/服务项目分类数据表中指定记录的记录状态
        /// </summary>
        /// <param name="key">要更新的分类代码</param>
        /// <param name="value">要更新为的商品/服务项目分类状态</param>
        /// <returns>如果数据表中的指定记录被成功更新则返回true，否则返回false</returns>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // Thin pass-through: no business rule is applied to a status change in this class.
                return chargeItemCategoryDictObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.UpdateStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新商品/服务项目分类数据表中指定记录的排序指数
        /// </summary>
        /// <param name="categoryCode">要更新的商品/服务项目分类代码</param>
        /// <param name="orderIndex">要更新为的商品/服务项目分类排序指数</param>
        /// <returns>如果数据表中的指定记录被成功更新则返回true，否则返回false</returns>
        public bool UpdateOrderIndex(string categoryCode, int orderIndex)
        {
            try
            {
                // Passed straight to the data layer; orderIndex is not range-checked here.
                return chargeItemCategoryDictObj.UpdateOrderIndex(categoryCode, orderIndex);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductCategory.UpdateOrderIndex(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检查商品/服务项目分类字典表中是否已经存在指定ID的记录
        /// </summary>
        /// <param name="category_Code">要检查的记录ID</param>
        /// <returns>
        /// 如果商品/服务项目分类字典表中已经存在指定ID的记录则返回true，否则返回false
        /// </returns>
        public bool ExistsByID(string category_Code)
        {
            try
            {
                // Add calls this with the entity's incoming code before any code is generated.
                return chargeItemCategoryDictObj.ExistsByID(category_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.ExistsByID(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 检查商品/服务项目分类字典表中是否已经存在指定名称的记录
        /// </summary>
        /// <param name="category_Name">要检查的记录商品/服务项目分类字典名称</param>
        /// <returns>
        /// 如果商品/服务项目分类字典表中已经存在指定名称的记录则返回true，否则返回false
        /// </returns>
        public bool ExistsByName(string category_Name)
        {
            try
            {
                return chargeItemCategoryDictObj.ExistsByName(category_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.ExistsByName(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 得到商品/服务项目分类字典表中指定ID的记录
        /// </summary>
        /// <param name="category_Code">要获取的记录ID</param>
        /// <returns>
        /// 商品/服务项目分类字典表中指定ID的记录；如果没有指定ID的记录，则返回null
        /// </returns>
        public ChargeItemCategoryInfo GetEntity(string category_Code)
        {
            try
            {
                return chargeItemCategoryDictObj.GetEntity(category_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.GetEntity(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 得到商品/服务项目分类字典表中的所有记录
        /// </summary>
        /// <returns>商品/服务项目分类字典表中的所有记录的一个数据表；
        /// <para>如果商品/服务项目分类字典表中没有记录，则该数据表的Rows.Count=0。</para>
        /// </returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return chargeItemCategoryDictObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.GetDataList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 读取商品/服务项目分类字典表的指定页中的数据集
        /// </summary>
        /// <param name="currPage">页码(从1开始计数)</param>
        /// <param name="pageSize">每页显示的记录数量,pageSize不能小于1</param>
        /// <param name="sqlFilter">Sql过滤条件(注意：不能包含"WHERE"保留字！)：
        /// <para>如果 sqlFilter == null 或 sqlFilter == string.Empty, 方法返回所有记录列表</para>
        /// </param>
        /// <param name="orderBy">排序方式，例如："Log_ID DESC"表示按Log_ID字段的递减顺序排序。
        /// 注意：orderBy参数中需带排序方向参数ASC或DESC</param>
        /// <returns>指定页中的数据集(DataTable):
        /// <para> 如果查询成功, 返回包含指定页数据的数据集</para>
        /// <para> 如果查询失败, 返回null</para>
        /// <para> 如果指定的页不存在, 返回pageIndex为1时相同过滤条件的第1页数据</para>
        /// <para> 如果sqlFilter中包含"WHERE"保留字,将会引发异常</para>
        /// </returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return chargeItemCategoryDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.GetDataList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 返回商品/服务项目分类字典表中符合查询条件的数据集的记录条数
        /// </summary>
        /// <param name="sqlFilter">Sql过滤条件(注意：不能包含"WHERE"保留字！)：
        /// <para>如果 sqlFilter == null 或 sqlFilter == string.Empty, 方法返回记录总数</para>
        /// </param>
        /// <returns>如果成功, 则返回表中符合查询条件的数据集的记录条数；否则返回值小于0。
        /// <para>如果sqlFilter中包含"WHERE"保留字,将会引发异常</para></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return chargeItemCategoryDictObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.GetDataListCnt(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 得到商品/服务项目分类字典表中所有记录的列表
        /// </summary>
        /// <param name="sqlCondition">Sql查询条件(注意：不能包含"WHERE"保留字！)</param>
        /// <param name="orderBy">排序方式，例如："SMSLog_ID DESC"表示按SMSLog_ID字段的递减顺序排序。
        /// 注意：orderBy参数中需带排序方向参数ASC或DESC</param>
        /// <returns>系统支持的商品/服务项目分类字典表中的所有记录的列表；
        /// <para>如果数据表中没有记录，则返回的列表的Count=0</para>
        /// <para>如果sqlFilter中包含"WHERE"保留字,将会引发异常</para>
        /// </returns>
        public List<ChargeItemCategoryInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // The filter and ordering go to the data layer unchanged, and the resulting rows
                // are mapped one by one into entities.
                DataTable dtb = chargeItemCategoryDictObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.GetList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 读取商品/服务项目分类字典表的指定页中的列表
        /// </summary>
        /// <param name="currPage">页码(从1开始计数)</param>
        /// <param name="pageSize">每页显示的记录数量,pageSize不能小于1</param>
        /// <param name="sqlFilter">Sql过滤条件(注意：不能包含"WHERE"保留字！)：
        /// <para>如果 sqlFilter == null 或 sqlFilter == string.Empty, 方法返回所有记录列表</para>
        /// </param>
        /// <param name="orderBy">排序方式，例如："Log_ID DESC"表示按Log_ID字段的递减顺序排序。
        /// 注意：orderBy参数中需带排序方向参数ASC或DESC</param>
        /// <returns>系统支持的商品/服务项目分类字典表中的所有记录的列表中指定页的记录列表；
        /// <para>如果数据表中没有记录，则返回的列表的Count=0</para>
        /// <para>如果sqlFilter中包含"WHERE"保留字,将会引发异常</para></returns>
        public List<ChargeItemCategoryInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = chargeItemCategoryDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到商品/服务项目分类字典表中按指定条件和排序的前topNum行记录
        /// </summary>
        /// <param name="topNum">要读取的条数</param>
        /// <returns>商品/服务项目分类字典表中前topNum行记录的数据表；
        /// <para>如果商品/服务项目分类字典表中没有记录，则该数据表的Rows.Count=0。</para>
        /// </returns>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                // topNum, sqlFilter and orderBy pass through unchanged.
                return chargeItemCategoryDictObj.GetTopXDataList(topNum,sqlFilter,orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Builds a list in the table's row order by handing each row to the data layer's
        /// converter, so both list overloads and ConvertDataRowToEntity share one mapping.
        /// </summary>
        private List<ChargeItemCategoryInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            try
            {
                List<ChargeItemCategoryInfo> eiList = new List<ChargeItemCategoryInfo>();

                ChargeItemCategoryInfo ei = null;
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    ei = new ChargeItemCategoryInfo();
                    DataRow dr = dtb.Rows[i];

                    ei = chargeItemCategoryDictObj.ConvertDataRowToEntity(dr);

                    eiList.Add(ei);
                }

                return eiList;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataTableToEntityList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Public wrapper over the same row converter that the list methods use, for callers
        /// holding a single DataRow.
        /// </summary>
        public ChargeItemCategoryInfo ConvertDataRowToEntity(DataRow row)
        {
            try
            {
                return chargeItemCategoryDictObj.ConvertDataRowToEntity(row);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Loads categories ordered by Order_Index, optionally limited to rows whose Status equals
        /// the Enabled enum value as text, then builds the dropdown from that table.
        /// </summary>
        public void GetDropdownList(DropDownList ddlList,
                    string firstItemText, string firstItemValue,bool showFirstItem,bool showOnlyEnabledItems)
        {
            string filter = "";
            if (showOnlyEnabledItems)
            {
                // When showOnlyEnabledItems is false the filter stays an empty string.
                filter = "Status='" + ((int) COMMONENUM.DictDataStatus.Enabled).ToString("d") + "'";
            }

            DataTable allCategoryDataTable = chargeItemCategoryDictObj.GetDataList(filter, "Order_Index ASC");

            GetDropdownList(ddlList, allCategoryDataTable, firstItemText, firstItemValue, showFirstItem);

            return;
        }

        /// <summary>
        /// Items already in the list are kept and only their selection is cleared; the optional
        /// first item and then the category tree are appended after them. Root rows are those whose
        /// Parent_Code is an empty string, and a null Parent_Code does not match that filter.
        /// </summary>
        public void GetDropdownList(DropDownList ddlList, DataTable srcCategoryDataTable,
                        string firstItemText, string firstItemValue,bool showFirstItem)
        {
            if (ddlList.Items != null && ddlList.Items.Count > 0)
            {
                ddlList.ClearSelection();
            }

            if (showFirstItem)
            {
                ddlList.Items.Add(new ListItem(firstItemText, firstItemValue));
            }

            //Get the List of Root Level Categories
            DataRow[] rootCategoryRows = srcCategoryDataTable.Select("Parent_Code=''", "Order_Index ASC");
            DataTable rootCategoryDataTable = null;
            // CopyToDataTable throws on an empty set of rows, so the empty case returns first;
            // with no roots, only the optional first item is added.
            if (rootCategoryRows == null || rootCategoryRows.Length == 0)
            {
                return;
            }
            else
            {
                rootCategoryDataTable = rootCategoryRows.CopyToDataTable();

                foreach (DataRow topRow in rootCategoryDataTable.Rows)
                {
                    string topCategoryCode = topRow["Category_Code"].ToString();
                    string isLastNode = topRow["IsLastNode"].ToString();
                    string categoryName = topRow["Category_Name"].ToString();

                    // Root items are added without indentation, whatever their Category_Level.
                    ddlList.Items.Add(new ListItem(categoryName, topCategoryCode));

                    // Children are looked up only for rows not marked as last node, and they are
                    // inserted right after their parent, giving a depth-first order.
                    if(isLastNode != "1")
                    {
                        GetDropdownItems(ddlList, srcCategoryDataTable, topCategoryCode);
                    }
                }
                
            }

            return;
        }

        /// <summary>
        /// Adds every row whose Parent_Code equals parentCode, in Order_Index order, and recurses
        /// into each child not marked last, so a whole subtree is emitted before the next sibling.
        /// The walk stops at rows marked IsLastNode "1" or when Select finds no children.
        /// </summary>
        private void GetDropdownItems(DropDownList ddlList, DataTable srcCategoryDataTable, string parentCode)
        {
            DataRow[] rootCategoryRows = srcCategoryDataTable.Select("Parent_Code='"
                + parentCode.ToString() + "'",
                "Order_Index ASC");
            DataTable rootCategoryDataTable = null;
            if (rootCategoryRows == null || rootCategoryRows.Length == 0)
            {
                return;
            }
            else
            {
                // CopyToDataTable runs only once Select has found at least one child.
                rootCategoryDataTable = rootCategoryRows.CopyToDataTable();

                foreach (DataRow topRow in rootCategoryDataTable.Rows)
                {
                    string topCategoryCode = topRow["Category_Code"].ToString();
                    string isLastNode = topRow["IsLastNode"].ToString();
                    // Category_Level must convert to an integer; a DBNull here makes
                    // Convert.ToInt32 throw, and this method has no try block to rewrap the error.
                    int categoryLevel = Convert.ToInt32(topRow["Category_Level"]);
                    string categoryName = topRow["Category_Name"].ToString();

                    //按分类级别生成相应层次的空格缩进，以方便浏览
                    categoryName = "" + categoryName;
                    // One full-width space is prefixed per level, e.g. level 2 gives two leading
                    // full-width spaces, so deeper categories appear further right.
                    for (int i = 0; i < categoryLevel; i++)
                    {
                        categoryName = "　" + categoryName;
                    }

                    ddlList.Items.Add(new ListItem(categoryName, topCategoryCode));

                    if (isLastNode != "1")
                    {
                        GetDropdownItems(ddlList, srcCategoryDataTable, topCategoryCode);
                    }
                }
            }

            return;
        }

    }
}
