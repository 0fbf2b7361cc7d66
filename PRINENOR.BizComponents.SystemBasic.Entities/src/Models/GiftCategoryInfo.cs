/*
 * Stored part of the partial GiftCategoryInfo; the [Serializable] attribute here applies to the
 * whole combined type, including the computed IsLastNode in the other part.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Models
{
    /// <summary>
    /// GiftCategoryInfo
    /// </summary>
    [Serializable]
    public partial class GiftCategoryInfo
    {
        public string Category_Code { get; set; }
        public string Category_Name { get; set; }
        public string Status { get; set; }
    }
}
