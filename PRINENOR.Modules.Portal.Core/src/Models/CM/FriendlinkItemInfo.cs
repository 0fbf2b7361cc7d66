/*
 * Holds one friend link entry as plain properties. The creator is stored by both code and name,
 * and Status is a plain string that is not checked against any list here.
 */
using System;

namespace PRINENOR.Modules.Portal.Core.Models.CM
{
    /// <summary>
    /// 友情链接
    /// </summary>
    [Serializable]
    public class FriendlinkItemInfo
    {
        public int LinkItem_ID { get; set; }
        public int Category_ID { get; set; }
        public string LinkItem_Name { get; set; }
        public string LinkItem_Url { get; set; }
        public string LinkItem_Image { get; set; }
        public string Status { get; set; }
        public int Order_Index { get; set; }
        public DateTime Create_Date { get; set; }
        public string Create_Operator_Code { get; set; }
        public string Create_Operator_Name { get; set; }
    }
}
