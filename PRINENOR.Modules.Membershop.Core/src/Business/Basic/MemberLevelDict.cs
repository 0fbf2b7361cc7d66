/*
 * Business rules for the member level dictionary wrap one data-access object created in the
 * constructor. Add and Update refuse a duplicate Level_Name and turn a failed write into an
 * exception rather than a false return. After either write succeeds, they call SetDefault when the
 * entity's Is_Default flag matches the Yes value. Delete first counts members holding the level
 * through the member API and refuses while any remain. The list methods map rows locally and fill
 * only four fields, and every public method rewraps failures in an Exception whose message starts
 * with CODE_PATH.
 */
using System;
using System.Collections.Generic;
using System.Data;

using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using DataAccess = PRINENOR.Modules.Membershop.Core.DataAccess;

using CALC = PRINENOR.BizComponents.Member.API;
using COMMONENUM = PRINENOR.BizComponents.CommonEntities.Enums;
using MEMBERENUM= PRINENOR.BizComponents.Member.Entities.Enums;

namespace PRINENOR.Modules.Membershop.Core.Business.Basic
{
    /// <summary>
    /// 实现会员级别字典业务逻辑的业务类
    /// </summary>
    public class MemberLevelDict
    {
        /// <summary>
        /// Prefix at the start of every rewrapped exception message; only the original message text
        /// is kept, not the original exception.
        /// </summary>
        private const string CODE_PATH = "Core.MemberLevelDict.";
        /// <summary>
        /// Data-access object for member levels, assigned once in the constructor and used by every
        /// method.
        /// </summary>
        private DataAccess.MemberLevelDict memberLevelDictObj;

        /// <summary>
        /// 类的构造函数
        /// </summary>
        public MemberLevelDict()
        {
            memberLevelDictObj = new DataAccess.MemberLevelDict();
        }


        #region IBasic 成员

        /// <summary>
        /// 向会员级别字典表中添加新记录
        /// </summary>
        /// <param name="entity">要添加的实体数据</param>
        /// <param name="errorMsg">表示操作失败的原因：
        /// <para>如果返回结果为false，errorMsg用来描述failed原因；
        /// 如果返回结果为true，errorMsg的值为null。</para></param>
        /// <param name="args">扩展参数</param>
        /// <returns>如果新记录被成功添加到数据表中则返回true，否则返回false</returns>
        public bool Add(MemberLevelDictInfo entity, out string errorMsg, params object[] args)
        {
            // The out parameter is assigned first so every return path, including the early false,
            // has a value.
            errorMsg = null;
            try
            {
                // A name already in the table ends the call with false and a message, before
                // anything is written.
                if (ExistsByName(entity.Level_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Level_Name + "]的级别！";
                    return false;
                }

                // A false insert becomes an exception, which the catch below rewraps, so this
                // method returns false only for a duplicate name.
                if (!memberLevelDictObj.Insert(entity))
                {
                    throw new Exception("添加失败！");
                }

                // SetDefault runs only after the insert succeeded, with the new row's Level_Code;
                // its return value is ignored.
                if (entity.Is_Default == ((int) MEMBERENUM.MemberLevel.IsDefault.Yes).ToString("d"))
                {
                    memberLevelDictObj.SetDefault(entity.Level_Code);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Failures from the name check, the insert or SetDefault all surface here as one
                // plain Exception with the method name in front.
                throw new Exception(CODE_PATH + "MemberLevelDict.Add(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 删除会员级别字典表中指定ID的记录
        /// </summary>
        /// <param name="level_Code">要删除的记录ID</param>
        /// <param name="errorMsg">表示操作失败的原因：
        /// <para>如果返回结果为false，errorMsg用来描述failed原因；
        /// 如果返回结果为true，errorMsg的值为null。</para></param>
        /// <param name="args">扩展参数</param>
        /// <returns>如果数据表中的指定记录被成功删除则返回true，否则返回false</returns>
        public bool Delete(string level_Code, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Members are counted through the member API with the level code quoted and its
                // single quotes doubled; a null code is searched as an empty string.
                int mbrCnt = CALC.Member.GetMemberDataListCnt("Level_Code='" + (level_Code ?? "").Replace("'", "''") + "'");
                if (mbrCnt > 0)
                {
                    errorMsg = "有会员属于该级别，不能删除！";
                    return false;
                }

                // Reached only when the count is zero, meaning no member has this level.
                return memberLevelDictObj.Delete(level_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.Delete(...):" + ex.Message);
            }
        }

        
        /// <summary>
        /// 更新会员级别字典表中的指定记录
        /// </summary>
        /// <param name="entity">要更新的记录</param>
        /// <param name="oldName">记录更新前的级别名称</param>
        /// <param name="errorMsg">表示操作失败的原因：
        /// <para>如果返回结果为false，errorMsg用来描述failed原因；
        ///如果返回结果为true，errorMsg的值为null。</para></param>
        /// <param name="args">扩展参数</param>
        /// <returns>如果数据表中的指定记录被成功更新则返回true，否则返回false</returns>
        public bool Update(MemberLevelDictInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The name check runs only when the name changed, so saving under the old name is
                // allowed.
                if (entity.Level_Name != oldName && ExistsByName(entity.Level_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Level_Name + "]的级别！";
                    return false;
                }

                // As in Add, a failed write becomes an exception, so false comes back only for a
                // name clash.
                if (!memberLevelDictObj.Update(entity))
                {
                    throw new Exception("更新失败！");
                }

                // A level saved with Is_Default set to Yes is passed to SetDefault after the
                // update; when the flag is anything else, SetDefault is not called.
                if (entity.Is_Default == ((int)MEMBERENUM.MemberLevel.IsDefault.Yes).ToString("d"))
                {
                    memberLevelDictObj.SetDefault(entity.Level_Code);
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新会员级别字典表中指定记录的记录状态
        /// </summary>
        /// <param name="key">要更新的会员级别代码</param>
        /// <param name="value">要更新为的会员级别状态</param>
        /// <returns>如果数据表中的指定记录被成功更新则返回true，否则返回false</returns>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // Passed straight to the data layer; no rule on status values is applied in this
                // class.
                return memberLevelDictObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.UpdateStatus(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 检查会员级别字典表中是否已经存在指定ID的记录
        /// </summary>
        /// <param name="level_Code">要检查的记录ID</param>
        /// <returns>
        /// 如果会员级别字典表中已经存在指定ID的记录则返回true，否则返回false
        /// </returns>
        public bool ExistsByID(string level_Code)
        {
            try
            {
                // Passed through unchanged; this class itself uses only the name lookup when
                // adding or updating.
                return memberLevelDictObj.ExistsByID(level_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.ExistsByID(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 检查会员级别字典表中是否已经存在指定名称的记录
        /// </summary>
        /// <param name="level_Name">要检查的记录会员级别名称</param>
        /// <returns>
        /// 如果会员级别字典表中已经存在指定名称的记录则返回true，否则返回false
        /// </returns>
        public bool ExistsByName(string level_Name)
        {
            try
            {
                return memberLevelDictObj.ExistsByName(level_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.ExistsByName(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 得到会员级别字典表中指定ID的记录
        /// </summary>
        /// <param name="level_Code">要获取的记录ID</param>
        /// <returns>
        /// 会员级别字典表中指定ID的记录；如果没有指定ID的记录，则返回null
        /// </returns>
        public MemberLevelDictInfo GetEntity(string level_Code)
        {
            try
            {
                return memberLevelDictObj.GetEntity(level_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.GetEntity(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 得到会员级别字典表中的所有记录
        /// </summary>
        /// <returns>会员级别字典表中的所有记录的一个数据表；
        /// <para>如果会员级别字典表中没有记录，则该数据表的Rows.Count=0。</para>
        /// </returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Filter and ordering are passed through unchanged.
                return memberLevelDictObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.GetDataList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 读取会员级别字典表的指定页中的数据集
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
                return memberLevelDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.GetDataList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 返回会员级别字典表中符合查询条件的数据集的记录条数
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
                return memberLevelDictObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.GetDataListCnt(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 得到会员级别字典表中所有记录的列表
        /// </summary>
        /// <param name="sqlCondition">Sql查询条件(注意：不能包含"WHERE"保留字！)</param>
        /// <param name="orderBy">排序方式，例如："SMSLog_ID DESC"表示按SMSLog_ID字段的递减顺序排序。
        /// 注意：orderBy参数中需带排序方向参数ASC或DESC</param>
        /// <returns>系统支持的会员级别字典表中的所有记录的列表；
        /// <para>如果数据表中没有记录，则返回的列表的Count=0</para>
        /// <para>如果sqlFilter中包含"WHERE"保留字,将会引发异常</para>
        /// </returns>
        public List<MemberLevelDictInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Rows are mapped by the local converter below, not by the data layer.
                DataTable dtb = memberLevelDictObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.GetList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 读取会员级别字典表的指定页中的列表
        /// </summary>
        /// <param name="currPage">页码(从1开始计数)</param>
        /// <param name="pageSize">每页显示的记录数量,pageSize不能小于1</param>
        /// <param name="sqlFilter">Sql过滤条件(注意：不能包含"WHERE"保留字！)：
        /// <para>如果 sqlFilter == null 或 sqlFilter == string.Empty, 方法返回所有记录列表</para>
        /// </param>
        /// <param name="orderBy">排序方式，例如："Log_ID DESC"表示按Log_ID字段的递减顺序排序。
        /// 注意：orderBy参数中需带排序方向参数ASC或DESC</param>
        /// <returns>系统支持的会员级别字典表中的所有记录的列表中指定页的记录列表；
        /// <para>如果数据表中没有记录，则返回的列表的Count=0</para>
        /// <para>如果sqlFilter中包含"WHERE"保留字,将会引发异常</para></returns>
        public List<MemberLevelDictInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = memberLevelDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // The page is fetched by the data layer, and only the mapping happens here.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.GetList(...):" + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Maps only Level_Code, Level_Name, Level_Value and Status, so other properties of
        /// MemberLevelDictInfo, such as Is_Default, keep their default values in the returned
        /// entities. A DBNull column is skipped, and a column missing from the table makes the
        /// DataRow indexer throw.
        /// </summary>
        private List<MemberLevelDictInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<MemberLevelDictInfo> eiList = new List<MemberLevelDictInfo>();

            MemberLevelDictInfo ei = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                ei = new MemberLevelDictInfo();
                DataRow dr = dtb.Rows[i];

                if (dr["Level_Code"] != DBNull.Value)
                {
                    ei.Level_Code = dr["Level_Code"].ToString();
                }

                if (dr["Level_Name"] != DBNull.Value)
                {
                    ei.Level_Name = dr["Level_Name"].ToString();
                }

                if (dr["Level_Value"] != DBNull.Value)
                {
                    // Level_Value is converted to a byte, so a stored value outside 0 to 255
                    // raises an OverflowException, which the calling GetList rewraps.
                    ei.Level_Value = Convert.ToByte(dr["Level_Value"]);
                }

                if (dr["Status"] != DBNull.Value)
                {
                    ei.Status = dr["Status"].ToString();
                }

                eiList.Add(ei);
            }

            // An empty table yields an empty list rather than null.
            return eiList;
        }


        /// <summary>
        /// 设置会员级别字典表中代码为levelCode的记录为默认级别
        /// </summary>
        /// <param name="levelCode">会员级别的代码</param>
        /// <returns></returns>
        public bool SetDefault(string levelCode)
        {
            try
            {
                // Lets callers make a level the default without a full update; Add and Update call
                // the data-layer method directly instead of going through here.
                return memberLevelDictObj.SetDefault(levelCode);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.SetDefault(...):" + ex.Message);
            }
        }
    }
}
