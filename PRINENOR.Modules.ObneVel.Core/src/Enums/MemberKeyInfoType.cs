namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
	/// 会员关键信息类型
	/// </summary>
	public enum MemberKeyInfoType {

		/// <summary>
		/// 会员卡号
		/// </summary>
		CardNo = 1,

		/// <summary>
		/// 会员等级
		/// </summary>
		MemberLevel = 2,

		/// <summary>
		/// 移动电话
		/// </summary>
		MobileNo = 3,

		/// <summary>
		/// 会员密码
		/// </summary>
		Password = 4,

		/// <summary>
		/// 会员状态
		/// </summary>
		MemberStatus = 5,

		/// <summary>
		/// 会员账户余额
		/// </summary>
		MemberAccountBalance = 6,

		/// <summary>
		/// 会员账户积分
		/// </summary>
		MemberAccountPoints = 7,

		/// <summary>
		/// 介绍人编号
		/// </summary>
		IntroducerID = 8,

		/// <summary>
		/// 售卡发展员编号
		/// </summary>
		SalesmanCode = 9
}
}
