/*
 * Reads and writes the ChargeItem_Discount table, which holds a member discount and a member price
 * per shop, item and member level. Insert, DeleteByItemCode and UpdateAdvancedSettingFlag run
 * inside a SqlTransaction the caller supplies, so committing or rolling back is left to the
 * caller. GetDataList instead runs on DBConfig.ConnectionString. Each write returns true only when
 * the returned count is above zero. Database errors are rethrown as a plain Exception whose
 * message carries a method-name prefix.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Config;
using VU=PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Sale;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Sale
{

	/// <summary>
	/// 充次会员折扣价表
	/// </summary>
	public class ChargeItemDiscount:DAOBase
	{
		private const string CODE_PATH="DAL.ChargeItemDiscount.";
        /// <summary>
        /// Read from DBConfig once per type; the instance SQL strings below are concatenated from
        /// it whenever an instance is constructed.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "ChargeItem_Discount" +
            "(Shop_Code,Item_Code,Level_Code,Member_Discount,Member_Price)" +
        "VALUES(@Shop_Code,@Item_Code,@Level_Code,@Member_Discount,@Member_Price)";
        /// <summary>
        /// Matches on shop and item only, so one call removes the rows for every member level of
        /// that item.
        /// </summary>
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "ChargeItem_Discount" + " WHERE Shop_Code=@Shop_Code AND Item_Code=@Item_Code";
        /// <summary>
        /// Keyed by shop, item and level together, so only rows for that exact level change; a
        /// missing row is never added.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "ChargeItem_Discount" +
            " SET Member_Discount=@Member_Discount,Member_Price=@Member_Price" +
            " WHERE Shop_Code=@Shop_Code AND Item_Code=@Item_Code AND Level_Code=@Level_Code";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Discount";
        /// <summary>
        /// Assigned by Insert and UpdateAdvancedSettingFlag just before their statement runs; each
        /// such call overwrites it.
        /// </summary>
        private SqlParameter[] parms;

		
		#region 构造方法
		
		public ChargeItemDiscount()
		{
        }

		#endregion

		#region ChargeItemDiscount成员方法
        
		/// <summary>
		/// 增加一条记录    
		/// </summary>	
		/// <returns></returns>
		public bool Insert(string shopCode,string itemCode,string memberLevelCode,
            decimal memberDiscount,decimal memberPrice,SqlTransaction trans)
		{
			try
			{
				#region 输入参数
				this.parms= new SqlParameter[]{VU.SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode),
					                                     VU.SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,itemCode),
					                                     VU.SQLHelper.MakeInParam("@Level_Code",SqlDbType.VarChar,memberLevelCode),
                                                         VU.SQLHelper.MakeInParam("@Member_Discount",SqlDbType.Decimal,memberDiscount),
                                                         VU.SQLHelper.MakeInParam("@Member_Price",SqlDbType.Decimal,memberPrice)
													             };
				#endregion

				// Runs on the caller's transaction, so the new row stays uncommitted until the
				// caller commits.
				var cnt=VU.SQLHelper.ExecuteNonQuery(trans,CommandType.Text, SQL_INSERT,this.parms);
				return cnt>0;
			}
			catch(Exception ex)
			{
                // Only the original message survives; the original exception type is replaced by a
                // plain Exception.
                throw new Exception("DAL.ChargeItemDiscount.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 按商店代码和产品代码删除
        /// </summary>
        /// <param name="shopCode"></param>
        /// <param name="itemCode"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public bool DeleteByItemCode(string shopCode, string itemCode, SqlTransaction trans)
        {
            try
            {
                #region 输入参数
                SqlParameter[] parms = new SqlParameter[]{VU.SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode),
					                                     VU.SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,itemCode)};
                SqlParameter[] parameterArr = parms;
                #endregion

                // Returns false when the item had no discount rows, for example on a second delete
                // of the same shop and item.
                var cnt = VU.SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_DELETE, parameterArr);
                return cnt > 0;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.ChargeItemDiscount.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新折扣价的方式
        /// </summary>
        /// <param name="shopCode"></param>
        /// <param name="itemCode"></param>
        /// <param name="memberLevelCode"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public bool UpdateAdvancedSettingFlag(string shopCode, string itemCode,
            string memberLevelCode, decimal memberDiscount, decimal memberPrice,SqlTransaction trans)
        {
            try
            {
                #region 输入参数
                this.parms = new SqlParameter[]{VU.SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode),
					                                     VU.SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,itemCode),
					                                     VU.SQLHelper.MakeInParam("@Level_Code",SqlDbType.VarChar,memberLevelCode),
                                                         VU.SQLHelper.MakeInParam("@Member_Discount",SqlDbType.Decimal,memberDiscount),
                                                         VU.SQLHelper.MakeInParam("@Member_Price",SqlDbType.Decimal,memberPrice)
													             };
                #endregion

                var cnt = VU.SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE, this.parms);
                // False means nothing changed, for example when that level has no row yet; this
                // method does not insert one.
                return cnt > 0;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.ChargeItemDiscount.UpdateAdvancedSettingFlag(...):" + ex.Message);
            }
        }

       

        /// <summary>
        /// 按条件查询(返回DataTable方式)
        /// </summary>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {            
            #region 检查参数值是否合法
            // A null filter becomes empty, so the query then returns the whole table.
            sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;
            string filterTrim = sqlFilter.ToUpper().Trim();
            // The check runs on an upper-cased, trimmed copy, so " where Shop_Code='S1'" and "And
            // ..." are both rejected; the filter must be a bare condition because WHERE 1=1 AND is
            // prepended below.
            if (filterTrim.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (filterTrim.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string sql = SQL_GETLIST;            
            if (!String.IsNullOrEmpty(sqlFilter))
            {
                // For sqlFilter "Shop_Code='S1'" and orderBy "Item_Code" the text becomes SELECT *
                // FROM <prefix>ChargeItem_Discount WHERE 1=1 AND Shop_Code='S1' ORDER BY
                // Item_Code; both strings are inserted as written.
                sql = sql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!String.IsNullOrEmpty(orderBy))
            {
                sql = sql + " ORDER BY " + orderBy;
            }
            #endregion

            try
            {
                // Runs outside any transaction and returns only the first table of the result set.
                var ds = VU.SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];                
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.ChargeItemDiscount.GetDataList(...):" + ex.Message);
            }
        }


		#endregion


    }
}
