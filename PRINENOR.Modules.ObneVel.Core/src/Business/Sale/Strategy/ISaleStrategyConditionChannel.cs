namespace PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy {
    /// <summary>
    /// 销售策略条件通道接口
    /// </summary>
    public interface ISaleStrategyConditionChannel {
        /// <summary>
        /// 是否通过
        /// </summary>
        /// <returns></returns>
        bool Pass(CustomerVisitInfo customerVisitInfo);

        /// <summary>
        /// 可直接忽略
        /// </summary>
        bool Ignore {get;}

        /// <summary>
        /// 策略代码
        /// </summary>
        string CurrentStrategyCode { get;}
    }
}
