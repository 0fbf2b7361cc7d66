/*
 * Handles rows of the ChargeItem_Discount table, matched by shop and item code, through the
 * TableDAO base, which supplies TableName, Execute and Param. Both methods run on the caller's
 * transaction, so deleting an item's rows and inserting new ones can commit or roll back together.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Goods
{
    /// <summary>
    /// [DAL] ChargeItem_Discount
    /// </summary>
    public class ChargeItemDiscount : TableDAO<ChargeItemDiscountInfo>
    {
        public ChargeItemDiscount() : base("ChargeItem_Discount", "RID", "Item_Name") { }
            /// <summary>
            /// Returns true for any Execute result of zero or more, so an item with no discount
            /// rows still reports success.
            /// </summary>
            public bool DeleteByItemCode(string shopCode, string itemCode, SqlTransaction trans)
        {
            return Execute("DELETE FROM " + TableName + " WHERE Shop_Code=@Shop_Code AND Item_Code=@Item_Code", trans, Param("Shop_Code", shopCode), Param("Item_Code", itemCode)) >= 0;
        }

        /// <summary>
        /// Adds one row for a single level code and returns true only when Execute reports more
        /// than zero.
        /// </summary>
        public bool Insert(string shopCode, string itemCode, string levelCode, decimal memberDiscount, decimal memberPrice, SqlTransaction trans)
        {
            return Execute("INSERT INTO " + TableName + "(Shop_Code,Item_Code,Level_Code,Member_Discount,Member_Price) VALUES(@Shop_Code,@Item_Code,@Level_Code,@Member_Discount,@Member_Price)", trans,
                Param("Shop_Code", shopCode), Param("Item_Code", itemCode), Param("Level_Code", levelCode), Param("Member_Discount", memberDiscount), Param("Member_Price", memberPrice)) > 0;
        }
    }
}
