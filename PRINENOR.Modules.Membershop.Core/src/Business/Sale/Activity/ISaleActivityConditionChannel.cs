using PRINENOR.Modules.Membershop.Core.Models.Sale.Activity;

namespace PRINENOR.Modules.Membershop.Core.Business.Sale.Activity
{
    /// <summary>
    /// 
    /// 活动条件频道
    /// 
    /// 怎样才算通过活动条件频道？
    ///     1）给“活动条件频道”提供足够的信息
    ///     2）通过 GetCustomerPassedActVerify() 方法得到的“当前客户的通过情况”的接口要关联到唯一的客户
    /// 
    /// Customer Filter 和 客户的通过情况 有什么区别？
    /// 
    ///     客户的通过情况：有n个客户类型的活动条件，每个条件都有可以通过的客户
    ///       Filter：针对客户类型的活动条件，提供要通过客户的基本信息
    /// 
    /// </summary>
    public interface ISaleActivityConditionChannel
    {
        /// <summary>
        /// 是否通过活动条件频道
        /// </summary>
        /// <param name="customerVisitInfo"></param>
        /// <returns></returns>
        bool Pass(CustomerVisitInfo customerVisitInfo);

        /// <summary>
        /// 忽略活动条件的逻辑判断
        /// </summary>
        bool Ignore
        {
            // Read-only on the contract. Each implementation fixes its own value.
            get;
        }

        /// <summary>
        /// 当前策略代码
        /// 
        /// 双单活动，如果“通过活动条件的客户箱”的频道通过条件是客户类型的策略（组），
        /// 要返回null。因为没有办法在通过前知道一个会员他通过哪个客户的
        /// 
        /// 
        /// </summary>
        string CurrentStrategyCode
        {
            // May be null, as the summary says for customer-type strategies on double orders, so
            // callers must check before using it.
            get;
        }

        
    }
}
