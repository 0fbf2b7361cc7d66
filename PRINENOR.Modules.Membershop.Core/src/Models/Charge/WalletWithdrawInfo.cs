/*
 * Carries one wallet withdrawal: the member, the amount and time, the shop and operator, the
 * payout method, the member's receiving account, and the settlement account. Every string property
 * returns string.Empty while its field is null. The amount, the date and the IDs are value types
 * that default to 0 or DateTime.MinValue. Clone copies each property into a new object.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.Charge
{
    /// <summary>
    /// 钱包提现
    /// </summary>
    [Serializable]
    public class WalletWithdrawInfo
    {
        #region Private Members

        /// <summary>
        /// RID reads 0 until a stored ID is assigned.
        /// </summary>
        private int _RID;
        /// <summary>
        /// 流水ID
        /// </summary>
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }

        private string _CardNo;
        /// <summary>
        /// 会员卡号
        /// </summary>
        public string CardNo
        {
            get
            {
                // CardNo, MemberID and the other member fields are stored separately. Setting one
                // does not fill in or check the others.
                if (_CardNo == null)
                    return string.Empty;
                return _CardNo;
            }
            set { _CardNo = value; }
        }

        private string _MemberID;
        /// <summary>
        /// 会员ID
        /// </summary>
        public string MemberID
        {
            get
            {
                if (_MemberID == null)
                    return string.Empty;
                return _MemberID;
            }
            set { _MemberID = value; }
        }

        private string _Member_Name;
        /// <summary>
        /// 会员姓名
        /// </summary>
        public string Member_Name
        {
            get
            {
                if (_Member_Name == null)
                    return string.Empty;
                return _Member_Name;
            }
            set { _Member_Name = value; }
        }

        private string _Sex;
        /// <summary>
        /// 性别
        /// </summary>
        public string Sex
        {
            get
            {
                if (_Sex == null)
                    return string.Empty;
                return _Sex;
            }
            set { _Sex = value; }
        }

        private string _MobileNo;
        /// <summary>
        /// 手机号
        /// </summary>
        public string MobileNo
        {
            get
            {
                if (_MobileNo == null)
                    return string.Empty;
                return _MobileNo;
            }
            set { _MobileNo = value; }
        }

        private string _BizNo;
        /// <summary>
        /// 业务单号(PayType = 0-现金是 RiHuaPOS/MobilePOS.Withdraw.BillNo;
        /// PayType = 1-银行卡转账是 BankPOS.BankPOSTransaction.BillNo;
        /// PayType = 2-支付宝转账是 StoreApp.AliPayTransaction.BillNo)
        /// </summary>
        public string BizNo
        {
            get
            {
                // BizNo is a single string whatever the payout channel, so its meaning comes only
                // from the payment type stored alongside it.
                if (_BizNo == null)
                    return string.Empty;
                return _BizNo;
            }
            set { _BizNo = value; }
        }

        private DateTime _Withdraw_Date;
        /// <summary>
        /// 提现时间
        /// </summary>
        public DateTime Withdraw_Date
        {
            // Withdraw_Date is not nullable and reads DateTime.MinValue until set.
            get { return _Withdraw_Date; }
            set { _Withdraw_Date = value; }
        }

        private decimal _Withdraw_Amount;
        /// <summary>
        /// 提现金额
        /// </summary>
        public decimal Withdraw_Amount
        {
            // Withdraw_Amount is a decimal, so currency values are held exactly. The setter
            // applies no sign or range check, so zero or negative amounts pass through unchanged.
            get { return _Withdraw_Amount; }
            set { _Withdraw_Amount = value; }
        }

        private string _Operator_Code;
        /// <summary>
        /// 操作人员编码
        /// </summary>
        public string Operator_Code
        {
            // The operator code and name are independent strings. Changing one leaves the other as
            // it was.
            get
            {
                if (_Operator_Code == null)
                    return string.Empty;
                return _Operator_Code;
            }
            set { _Operator_Code = value; }
        }

        private string _Operator_Name;
        /// <summary>
        /// 操作人员名称
        /// </summary>
        public string Operator_Name
        {
            get
            {
                if (_Operator_Name == null)
                    return string.Empty;
                return _Operator_Name;
            }
            set { _Operator_Name = value; }
        }

        private string _Shop_Code;
        /// <summary>
        /// 提现门店编码
        /// </summary>
        public string Shop_Code
        {
            // The shop code and name are stored separately in the same way. No lookup links them.
            get
            {
                if (_Shop_Code == null)
                    return string.Empty;
                return _Shop_Code;
            }
            set { _Shop_Code = value; }
        }

        private string _Shop_Name;
        /// <summary>
        /// 提现门店名称
        /// </summary>
        public string Shop_Name
        {
            get
            {
                if (_Shop_Name == null)
                    return string.Empty;
                return _Shop_Name;
            }
            set { _Shop_Name = value; }
        }
        private string _PayType_Code;
        /// <summary>
        /// 支付方式（取现方式）
        /// </summary>
        public string PayType_Code
        {
            // PayType_Code is the text code of the payout method, compared as a string. An unset
            // code reads as empty.
            get
            {
                if (_PayType_Code == null)
                    return string.Empty;
                return _PayType_Code;
            }
            set { _PayType_Code = value; }
        }

        private string _PayType_Name;
        /// <summary>
        /// 支付方式名称
        /// </summary>
        public string PayType_Name
        {
            get
            {
                if (_PayType_Name == null)
                    return string.Empty;
                return _PayType_Name;
            }
            set { _PayType_Name = value; }
        }

        private string _Member_Account_No;
        /// <summary>
        /// 会员账户账号（银行卡号|支付宝账号）
        /// </summary>
        public string Member_Account_No
        {
            get
            {
                // Member_Account_No keeps the account number as plain text, with no format check,
                // whichever account type it belongs to.
                if (_Member_Account_No == null)
                    return string.Empty;
                return _Member_Account_No;
            }
            set { _Member_Account_No = value; }
        }

        private string _Member_Account_Type;
        /// <summary>
        /// 会员账户类型?( 'Bank'-银行, 'Zhifubao'-支付宝)
        /// </summary>
        public string Member_Account_Type
        {
            // The documented values 'Bank' and 'Zhifubao' are member names of the withdrawal
            // AccountType enum, so this text can be passed to
            // AccountTypeConverter.Convert_Value_ToText, which matches names without regard to
            // case. An unset value reads as empty, which Enum.Parse there would reject.
            get
            {
                if (_Member_Account_Type == null)
                    return string.Empty;
                return _Member_Account_Type;
            }
            set { _Member_Account_Type = value; }
        }

        private string _Member_Bank_Name;
        /// <summary>
        /// 会员开户银行|明文
        /// </summary>
        public string Member_Bank_Name
        {
            get
            {
                // The bank name and the account holder name are kept exactly as given.
                if (_Member_Bank_Name == null)
                    return string.Empty;
                return _Member_Bank_Name;
            }
            set { _Member_Bank_Name = value; }
        }

        private string _Member_Account_Name;
        /// <summary>
        /// 会员账户姓名|明文
        /// </summary>
        public string Member_Account_Name
        {
            get
            {
                if (_Member_Account_Name == null)
                    return string.Empty;
                return _Member_Account_Name;
            }
            set { _Member_Account_Name = value; }
        }

        private string _Remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get
            {
                if (_Remark == null)
                    return string.Empty;
                return _Remark;
            }
            set { _Remark = value; }
        }

        private string _Request_No;
        /// <summary>
        /// 取现申请单号  申请单对话框打印使用
        /// </summary>
        public string Request_No
        {
            get
            {
                // Request_No reads as empty until a request number is assigned.
                if (_Request_No == null)
                    return string.Empty;
                return _Request_No;
            }
            set { _Request_No = value; }
        }

        private string _Settle_Account_Flag;
        /// <summary>
        /// 取现方式入账账户标记allPos 配置文件 xml  PayTypeCode,PayTypeName,SettleAccountID,SettleAccountName
        /// </summary>
        public string Settle_Account_Flag
        {
            get
            {
                // Settle_Account_Flag is held as one string. Nothing in this class splits it into
                // the parts its comment lists.
                if (_Settle_Account_Flag == null)
                    return string.Empty;
                return _Settle_Account_Flag;
            }
            set { _Settle_Account_Flag = value; }
        }

        private int _Settle_Account_ID;
        /// <summary>
        /// 门店可用账户ID BankPOS.TerminalBinding.BindingID
        /// </summary>
        public int Settle_Account_ID
        {
            // Settle_Account_ID is an int and reads 0 until set, so a zero ID cannot be told apart
            // from one that was never assigned.
            get { return _Settle_Account_ID; }
            set { _Settle_Account_ID = value; }
        }
        #endregion Private Members

        #region Cloneable support
        /// <summary>
        /// Clone copies each property through its getter, so null string fields arrive as empty
        /// strings. The copy shares no mutable state with the source.
        /// </summary>
        public WalletWithdrawInfo Clone()
        {
            WalletWithdrawInfo newInfo = new WalletWithdrawInfo();
            newInfo.RID = this.RID;
            newInfo.CardNo = this.CardNo;
            newInfo.MemberID = this.MemberID;
            newInfo.Member_Name = this.Member_Name;
            newInfo.Sex = this.Sex;
            newInfo.MobileNo = this.MobileNo;
            newInfo.BizNo = this.BizNo;
            newInfo.Withdraw_Date = this.Withdraw_Date;
            newInfo.Withdraw_Amount = this.Withdraw_Amount;
            newInfo.Operator_Code = this.Operator_Code;
            newInfo.Operator_Name = this.Operator_Name;
            newInfo.Shop_Code = this.Shop_Code;
            newInfo.Shop_Name = this.Shop_Name;
            newInfo.PayType_Code = this.PayType_Code;
            newInfo.PayType_Name = this.PayType_Name;
            newInfo.Member_Account_No = this.Member_Account_No;
            newInfo.Member_Account_Type = this.Member_Account_Type;
            newInfo.Member_Bank_Name = this.Member_Bank_Name;
            newInfo.Member_Account_Name = this.Member_Account_Name;
            newInfo.Remark = this.Remark;
            newInfo.Request_No = this.Request_No;
            newInfo.Settle_Account_Flag = this.Settle_Account_Flag;
            newInfo.Settle_Account_ID = this.Settle_Account_ID;
            return newInfo;
        }
        #endregion
    }
}
