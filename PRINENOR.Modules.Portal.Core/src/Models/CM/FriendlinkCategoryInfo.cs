/*
 * Holds one friend-link category as an integer ID and a name, with no logic.
 */
using System;

namespace PRINENOR.Modules.Portal.Core.Models.CM
{
    /// <summary>
    /// 友情链接分类
    /// </summary>
    [Serializable]
    public class FriendlinkCategoryInfo
    {
        public int Category_ID { get; set; }
        public string Category_Name { get; set; }
    }
}
