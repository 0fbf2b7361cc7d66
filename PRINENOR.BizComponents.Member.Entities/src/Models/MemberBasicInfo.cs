/*
 * Carries one member's full profile: identity and contact details, an address by province, city
 * and district, card and level data, and account balance and points. It also records who created
 * and last handled the record, card pickup, recent activity dates, status, and running totals for
 * charges, consumption, point cards, donations and orders. It is a data holder only, and no
 * property derives one value from another. Every string property returns string.Empty instead of
 * null, every DateTime starts at DateTime.MinValue and every number at 0. Coded fields such as
 * Create_Type, CardType, Got_MemberCard_Flag and Status are strings, the form the converters'
 * Convert_Value_ToText methods parse.
 */
using System;

namespace PRINENOR.BizComponents.Member.Entities.Models
{
    [Serializable]
    public class MemberBasicInfo
    {
        #region Attributes Fields

        private string _MemberID;

        private string _MemberName;

        /// <summary>
        /// Free text; this class does not restrict it to particular codes.
        /// </summary>
        private string _Sex;

        /// <summary>
        /// A plain DateTime, not nullable, so an unknown birth date shows up only as
        /// DateTime.MinValue.
        /// </summary>
        private DateTime _BirthDate;

        private string _IDCardNo;

        private string _Photo;

        /// <summary>
        /// Kept as a string, so leading zeros or a plus sign survive; no format check is made.
        /// </summary>
        private string _MobileNo;

        private string _WeixinNo;

        private string _Email;

        /// <summary>
        /// Each region is kept as a code and a name. Nothing here checks that a name matches its
        /// code, so both need to be set together.
        /// </summary>
        private string _Province_Code;

        private string _Province_Name;

        private string _City_Code;

        private string _City_Name;

        private string _District_Code;

        private string _District_Name;

        private string _Contact_Address;

        private string _Postal_Code;

        /// <summary>
        /// Only a code is kept, with no level name beside it, unlike the province, city and
        /// district pairs.
        /// </summary>
        private string _Level_Code;

        private string _CardNo;

        /// <summary>
        /// Stored as text, which MemberConverter.CardTypeConverter parses: "2" or "ElectronicCard"
        /// in any case both give 电子会员卡. An unset property reads as an empty string, which makes
        /// Enum.Parse throw ArgumentException, so only a filled-in value can be labeled.
        /// </summary>
        private string _CardType;

        private string _Password;

        /// <summary>
        /// decimal keeps money exact in base ten, so 0.1 plus 0.2 stays 0.3; points, by contrast,
        /// are a whole int.
        /// </summary>
        private decimal _Account_Balance;

        private int _Account_Points;

        private string _Introducer_ID;

        private string _Introducer_Name;

        /// <summary>
        /// Create_Date and Operate_Date are separate values. The class never sets either, so both
        /// stay DateTime.MinValue until a caller assigns them.
        /// </summary>
        private DateTime _Create_Date;

        /// <summary>
        /// Setting other properties does not touch Operate_Date; a caller that wants it current
        /// sets it itself.
        /// </summary>
        private DateTime _Operate_Date;

        private string _Operator_Code;

        private string _Operator_Name;

        private string _Salesman_Code;

        private string _Salesman_Name;

        private string _Shop_Code;

        private string _Shop_Name;

        /// <summary>
        /// Holds the creation-type code as text, as the property summary lists. Passing "3" to
        /// MemberConverter.CreateTypeConverter gives 自助办理.
        /// </summary>
        private string _Create_Type;

        /// <summary>
        /// The summary's codes, "1" picked up and "0" not, match Member.GotCardFlag, so
        /// GotCardFlagConverter labels them 已领取 and 未领取.
        /// </summary>
        private string _Got_MemberCard_Flag;

        /// <summary>
        /// Kept apart from the flag: setting one does not change the other, so a "0" flag may sit
        /// beside a set date or the reverse.
        /// </summary>
        private DateTime _Got_MemberCard_Date;

        private string _ReleaseCard_Operator_Code;

        private string _ReleaseCard_Operator_Name;

        /// <summary>
        /// The three Last_ dates and the expiration date all start at DateTime.MinValue. To tell
        /// whether an event ever happened, a caller compares against that value.
        /// </summary>
        private DateTime _Last_Charge_Date;

        private DateTime _Last_Consume_Date;

        private DateTime _Last_Login_Date;

        private DateTime _Membership_ExpirationDate;

        /// <summary>
        /// Spelled Last_Cosume_ShopID in both the field and the property, and anything that refers
        /// to it by name has to use this spelling.
        /// </summary>
        private string _Last_Cosume_ShopID;

        private string _Remark;

        /// <summary>
        /// A string holding the codes listed in the property summary, passed to
        /// MemberStatusConverter for labels; the empty string of an unset value throws there.
        /// </summary>
        private string _Status;

        /// <summary>
        /// Both verification codes are opaque strings; nothing in this class computes them or
        /// compares them with Account_Balance or Account_Points.
        /// </summary>
        private string _AccountBalance_Verification_Code;

        private string _AccountPoints_Verification_Code;

        /// <summary>
        /// All running totals, counts included, are decimal and start at 0. None is recomputed
        /// here, so they change only when a caller sets them.
        /// </summary>
        private decimal _Total_Charge_Amount;//累计充值

        private decimal _Total_Withdraw_Amount;//累计退值

        private decimal _Total_Consume_Amount;//累计成功消费

        private decimal _Total_PointCardCharge_Amount;//累计点数卡充值

        private decimal _Total_PointCardConsume_Amount;//累计点数卡消费

        private decimal _Total_BeDonated_Amount;//被赠送总值，即：总共为ta人服务赚了多少

        private decimal _Total_DonatedConsume_Amount;//帮别人消费总值，即：总共为别人付了多少钱


        private decimal _Total_Order_Amount;//累计成功订单

        private decimal _Total_Charge_Count;//累计充值次数

        private decimal _Total_Consume_Count;//累计成功消费次数

        private decimal _Total_PointCardCharge_Count;//累计点数卡充值次数

        private decimal _Total_Order_Count;//累计成功订单次数

        #endregion

        /// <summary>
        /// Builds a new instance and copies every field through the properties, so null strings in
        /// the source come out as string.Empty. Every field is a string, a number or a DateTime, so
        /// the copy is independent: changing the clone's Account_Balance leaves the source
        /// unchanged.
        /// </summary>
        public MemberBasicInfo Clone()
        {
            MemberBasicInfo to = new MemberBasicInfo();
            to.MemberID = MemberID;
            to.MemberName = MemberName;
            to.Sex = Sex;
            to.BirthDate = BirthDate;
            to.IDCardNo = IDCardNo;
            to.Photo = Photo;
            to.MobileNo = MobileNo;
            to.WeixinNo = WeixinNo;
            to.Email = Email;
            to.Province_Code = Province_Code;
            to.Province_Name = Province_Name;
            to.City_Code = City_Code;
            to.City_Name = City_Name;
            to.District_Code = District_Code;
            to.District_Name = District_Name;
            to.Contact_Address = Contact_Address;
            to.Postal_Code = Postal_Code;
            to.Level_Code = Level_Code;
            to.CardNo = CardNo;
            to.CardType = CardType;
            to.Password = Password;
            to.Account_Balance = Account_Balance;
            to.Account_Points = Account_Points;
            to.Introducer_ID = Introducer_ID;
            to.Introducer_Name = Introducer_Name;
            to.Create_Date = Create_Date;
            to.Operate_Date = Operate_Date;
            to.Operator_Code = Operator_Code;
            to.Operator_Name = Operator_Name;
            to.Salesman_Code = Salesman_Code;
            to.Salesman_Name = Salesman_Name;
            to.Shop_Code = Shop_Code;
            to.Shop_Name = Shop_Name;
            to.Create_Type = Create_Type;
            to.Got_MemberCard_Flag = Got_MemberCard_Flag;
            to.Got_MemberCard_Date = Got_MemberCard_Date;
            to.ReleaseCard_Operator_Code = ReleaseCard_Operator_Code;
            to.ReleaseCard_Operator_Name = ReleaseCard_Operator_Name;
            to.Last_Charge_Date = Last_Charge_Date;
            to.Last_Consume_Date = Last_Consume_Date;
            to.Last_Login_Date = Last_Login_Date;
            to.Membership_ExpirationDate = Membership_ExpirationDate;
            to.Last_Cosume_ShopID = Last_Cosume_ShopID;
            to.Remark = Remark;
            to.AccountBalance_Verification_Code = AccountBalance_Verification_Code;
            to.AccountPoints_Verification_Code = AccountPoints_Verification_Code;
            // Status is copied out of field order. The result is the same, because no setter reads
            // any other property.
            to.Status = Status;
            // A field added to the class also needs a line in this method, or clones keep that
            // field at its default.
            to.Total_Charge_Amount = Total_Charge_Amount;
            to.Total_Withdraw_Amount = Total_Withdraw_Amount;
            to.Total_Consume_Amount = Total_Consume_Amount;
            to.Total_PointCardCharge_Amount = Total_PointCardCharge_Amount;
            to.Total_PointCardConsume_Amount = Total_PointCardConsume_Amount;
            to.Total_BeDonated_Amount = Total_BeDonated_Amount;
            to.Total_DonatedConsume_Amount = Total_DonatedConsume_Amount;
            to.Total_Order_Amount = Total_Order_Amount;
            to.Total_Charge_Count = Total_Charge_Count;
            to.Total_Consume_Count = Total_Consume_Count;
            to.Total_PointCardCharge_Count = Total_PointCardCharge_Count;
            to.Total_Order_Count = Total_Order_Count;
            return to;
        }

        #region Properties

        /// <summary>
        /// 会员ID(MemberID)
        /// </summary>
        public string MemberID
        {
            get
            {
                // The same rule holds for every string property below: a null backing field, never
                // set or set to null, reads as string.Empty.
                if (_MemberID == null)
                {
                    return string.Empty;
                }
                return _MemberID;
            }
            set { _MemberID = value; }
        }

        /// <summary>
        /// 会员名称(MemberName)
        /// </summary>
        public string MemberName
        {
            get
            {
                if (_MemberName == null)
                {
                    return string.Empty;
                }
                return _MemberName;
            }
            set { _MemberName = value; }
        }

        /// <summary>
        /// 性别
        /// </summary>
        public string Sex
        {
            get
            {
                if (_Sex == null)
                {
                    return string.Empty;
                }
                return _Sex;
            }
            set { _Sex = value; }
        }

        /// <summary>
        /// 生日
        /// </summary>
        public DateTime BirthDate
        {
            get
            {
                return _BirthDate;
            }
            set { _BirthDate = value; }
        }

        /// <summary>
        /// 身份证号
        /// </summary>
        public string IDCardNo
        {
            get
            {
                if (_IDCardNo == null)
                {
                    return string.Empty;
                }
                return _IDCardNo;
            }
            // Stored exactly as passed, with no trimming or format check; the same holds for every
            // setter in this class.
            set { _IDCardNo = value; }
        }

        /// <summary>
        /// 相片
        /// </summary>
        public string Photo
        {
            get
            {
                if (_Photo == null)
                {
                    return string.Empty;
                }
                return _Photo;
            }
            set { _Photo = value; }
        }

        /// <summary>
        /// 手机号码
        /// </summary>
        public string MobileNo
        {
            get
            {
                if (_MobileNo == null)
                {
                    return string.Empty;
                }
                return _MobileNo;
            }
            set { _MobileNo = value; }
        }

        /// <summary>
        /// 微信号
        /// </summary>
        public string WeixinNo
        {
            get
            {
                if (_WeixinNo == null)
                {
                    return string.Empty;
                }
                return _WeixinNo;
            }
            set { _WeixinNo = value; }
        }

        /// <summary>
        /// 电子邮箱
        /// </summary>
        public string Email
        {
            get
            {
                if (_Email == null)
                {
                    return string.Empty;
                }
                return _Email;
            }
            set { _Email = value; }
        }

        /// <summary>
        /// 省份代号
        /// </summary>
        public string Province_Code
        {
            get
            {
                if (_Province_Code == null)
                {
                    return string.Empty;
                }
                return _Province_Code;
            }
            set { _Province_Code = value; }
        }

        /// <summary>
        /// 省份名称
        /// </summary>
        public string Province_Name
        {
            get
            {
                if (_Province_Name == null)
                {
                    return string.Empty;
                }
                return _Province_Name;
            }
            set { _Province_Name = value; }
        }

        /// <summary>
        /// 地区号
        /// </summary>
        public string City_Code
        {
            get
            {
                if (_City_Code == null)
                {
                    return string.Empty;
                }
                return _City_Code;
            }
            set { _City_Code = value; }
        }

        /// <summary>
        /// 城市名称
        /// </summary>
        public string City_Name
        {
            get
            {
                if (_City_Name == null)
                {
                    return string.Empty;
                }
                return _City_Name;
            }
            set { _City_Name = value; }
        }

        /// <summary>
        /// 区号
        /// </summary>
        public string District_Code
        {
            get
            {
                if (_District_Code == null)
                {
                    return string.Empty;
                }
                return _District_Code;
            }
            set { _District_Code = value; }
        }

        /// <summary>
        /// 区县名称
        /// </summary>
        public string District_Name
        {
            get
            {
                if (_District_Name == null)
                {
                    return string.Empty;
                }
                return _District_Name;
            }
            set { _District_Name = value; }
        }

        /// <summary>
        /// 联系地址
        /// </summary>
        public string Contact_Address
        {
            get
            {
                if (_Contact_Address == null)
                {
                    return string.Empty;
                }
                return _Contact_Address;
            }
            set { _Contact_Address = value; }
        }

        /// <summary>
        /// 邮政编码
        /// </summary>
        public string Postal_Code
        {
            get
            {
                if (_Postal_Code == null)
                {
                    return string.Empty;
                }
                return _Postal_Code;
            }
            set { _Postal_Code = value; }
        }

        /// <summary>
        /// 会员级别代号
        /// </summary>
        public string Level_Code
        {
            get
            {
                if (_Level_Code == null)
                {
                    return string.Empty;
                }
                return _Level_Code;
            }
            set { _Level_Code = value; }
        }

        /// <summary>
        /// 会员卡卡号(唯一)(CardNO)
        /// </summary>
        public string CardNo
        {
            // The summary marks the card number as unique, but this class does not enforce it.
            get
            {
                if (_CardNo == null)
                {
                    return string.Empty;
                }
                return _CardNo;
            }
            set { _CardNo = value; }
        }

        /// <summary>
        /// 会员卡类型(CardType)
        /// </summary>
        public string CardType
        {
            get
            {
                // Returns the stored text untouched: "electroniccard", "ElectronicCard" and "2"
                // all read back as written, and only the converter treats them alike.
                if (_CardType == null)
                {
                    return string.Empty;
                }
                return _CardType;
            }
            set { _CardType = value; }
        }

        /// <summary>
        /// 会员卡密码
        /// </summary>
        public string Password
        {
            // Returned as stored. This class applies no hashing or masking, and Clone copies it
            // along with everything else.
            get
            {
                if (_Password == null)
                {
                    return string.Empty;
                }
                return _Password;
            }
            set { _Password = value; }
        }

        /// <summary>
        /// 账户余额
        /// </summary>
        public decimal Account_Balance
        {
            // Read and written as is; no rule here keeps it in step with Total_Charge_Amount,
            // Total_Consume_Amount or Total_Withdraw_Amount.
            get
            {
                return _Account_Balance;
            }
            set { _Account_Balance = value; }
        }

        /// <summary>
        /// 账户积分
        /// </summary>
        public int Account_Points
        {
            // An int, so points go up to int.MaxValue. Adding past that wraps around silently
            // unless the caller's arithmetic runs in a checked context.
            get
            {
                return _Account_Points;
            }
            set { _Account_Points = value; }
        }

        /// <summary>
        /// 推荐人ID
        /// </summary>
        public string Introducer_ID
        {
            get
            {
                if (_Introducer_ID == null)
                {
                    return string.Empty;
                }
                return _Introducer_ID;
            }
            set { _Introducer_ID = value; }
        }

        /// <summary>
        /// 推荐人名称
        /// </summary>
        public string Introducer_Name
        {
            get
            {
                if (_Introducer_Name == null)
                {
                    return string.Empty;
                }
                return _Introducer_Name;
            }
            set { _Introducer_Name = value; }
        }

        /// <summary>
        /// 建档时间
        /// </summary>
        public DateTime Create_Date
        {
            get
            {
                return _Create_Date;
            }
            set { _Create_Date = value; }
        }

        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime Operate_Date
        {
            get
            {
                return _Operate_Date;
            }
            set { _Operate_Date = value; }
        }

        /// <summary>
        /// 操作员登录账号
        /// </summary>
        public string Operator_Code
        {
            get
            {
                if (_Operator_Code == null)
                {
                    return string.Empty;
                }
                return _Operator_Code;
            }
            set { _Operator_Code = value; }
        }

        /// <summary>
        /// 操作员姓名
        /// </summary>
        public string Operator_Name
        {
            get
            {
                if (_Operator_Name == null)
                {
                    return string.Empty;
                }
                return _Operator_Name;
            }
            set { _Operator_Name = value; }
        }

        /// <summary>
        /// 客户经理登录账号
        /// </summary>
        public string Salesman_Code
        {
            // Salesman, operator and card-issuing operator are three separate code and name pairs,
            // each set independently.
            get
            {
                if (_Salesman_Code == null)
                {
                    return string.Empty;
                }
                return _Salesman_Code;
            }
            set { _Salesman_Code = value; }
        }

        /// <summary>
        /// 客户经理姓名
        /// </summary>
        public string Salesman_Name
        {
            get
            {
                if (_Salesman_Name == null)
                {
                    return string.Empty;
                }
                return _Salesman_Name;
            }
            set { _Salesman_Name = value; }
        }

        /// <summary>
        /// 商场登录账号
        /// </summary>
        public string Shop_Code
        {
            // Separate from Last_Cosume_ShopID; setting one leaves the other unchanged.
            get
            {
                if (_Shop_Code == null)
                {
                    return string.Empty;
                }
                return _Shop_Code;
            }
            set { _Shop_Code = value; }
        }

        /// <summary>
        /// 商场名称
        /// </summary>
        public string Shop_Name
        {
            get
            {
                if (_Shop_Name == null)
                {
                    return string.Empty;
                }
                return _Shop_Name;
            }
            set { _Shop_Name = value; }
        }

        /// <summary>
        /// 建档类型:1-店内办理；2-网站注册；3-自助办理
        /// </summary>
        public string Create_Type
        {
            // An unset value reads as empty, which CreateTypeConverter cannot parse, so callers
            // need a non-empty code before labeling it.
            get
            {
                if (_Create_Type == null)
                {
                    return string.Empty;
                }
                return _Create_Type;
            }
            set { _Create_Type = value; }
        }

        /// <summary>
        /// 领取会员卡标志,1-已领取,0-未领取
        /// </summary>
        public string Got_MemberCard_Flag
        {
            get
            {
                if (_Got_MemberCard_Flag == null)
                {
                    return string.Empty;
                }
                return _Got_MemberCard_Flag;
            }
            set { _Got_MemberCard_Flag = value; }
        }


        /// <summary>
        /// 领取会员卡时间
        /// </summary>
        public DateTime Got_MemberCard_Date
        {
            get
            {
                return _Got_MemberCard_Date;
            }
            set { _Got_MemberCard_Date = value; }
        }

        /// <summary>
        /// 发卡员登录账号
        /// </summary>
        public string ReleaseCard_Operator_Code
        {
            get
            {
                if (_ReleaseCard_Operator_Code == null)
                {
                    return string.Empty;
                }
                return _ReleaseCard_Operator_Code;
            }
            set { _ReleaseCard_Operator_Code = value; }
        }

        /// <summary>
        /// 发卡员名称
        /// </summary>
        public string ReleaseCard_Operator_Name
        {
            get
            {
                if (_ReleaseCard_Operator_Name == null)
                {
                    return string.Empty;
                }
                return _ReleaseCard_Operator_Name;
            }
            set { _ReleaseCard_Operator_Name = value; }
        }

        /// <summary>
        /// 最近充值时间
        /// </summary>
        public DateTime Last_Charge_Date
        {
            // No property updates this when Total_Charge_Amount or Total_Charge_Count changes;
            // each is set separately.
            get
            {
                return _Last_Charge_Date;
            }
            set { _Last_Charge_Date = value; }
        }

        /// <summary>
        /// 最近消费时间
        /// </summary>
        public DateTime Last_Consume_Date
        {
            // Likewise independent of Total_Consume_Amount, Total_Consume_Count and
            // Last_Cosume_ShopID.
            get
            {
                return _Last_Consume_Date;
            }
            set { _Last_Consume_Date = value; }
        }

        /// <summary>
        /// 最近登录时间
        /// </summary>
        public DateTime Last_Login_Date
        {
            get
            {
                return _Last_Login_Date;
            }
            set { _Last_Login_Date = value; }
        }

        /// <summary>
        /// 会员有效期
        /// </summary>
        public DateTime Membership_ExpirationDate
        {
            // An unset expiration reads as DateTime.MinValue, earlier than any real date, so a
            // plain expiration-before-now test treats such a member as expired.
            get
            {
                return _Membership_ExpirationDate;
            }
            set { _Membership_ExpirationDate = value; }
        }

        /// <summary>
        /// 最后消费地
        /// </summary>
        public string Last_Cosume_ShopID
        {
            get
            {
                if (_Last_Cosume_ShopID == null)
                {
                    return string.Empty;
                }
                return _Last_Cosume_ShopID;
            }
            set { _Last_Cosume_ShopID = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            // Like every string here it may be set to null, which reads back as empty, so a null
            // and an empty remark look the same to callers.
            get
            {
                if (_Remark == null)
                {
                    return string.Empty;
                }
                return _Remark;
            }
            set { _Remark = value; }
        }

        /// <summary>
        /// 会员状态,1-正常2-挂失
        /// </summary>
        public string Status
        {
            get
            {
                if (_Status == null)
                {
                    return string.Empty;
                }
                return _Status;
            }
            set { _Status = value; }
        }

        public string AccountBalance_Verification_Code
        {
            get
            {
                if (_AccountBalance_Verification_Code == null)
                {
                    return string.Empty;
                }
                return _AccountBalance_Verification_Code;
            }
            set { _AccountBalance_Verification_Code = value; }
        }

        /// <summary>
        /// Follows the same null rule as the balance code. The two codes are set and copied
        /// independently of each other and of the values they sit beside.
        /// </summary>
        public string AccountPoints_Verification_Code
        {
            get
            {
                if (_AccountPoints_Verification_Code == null)
                {
                    return string.Empty;
                }
                return _AccountPoints_Verification_Code;
            }
            set { _AccountPoints_Verification_Code = value; }
        }

        /// <summary>
        /// Property order here differs from field order, with Consume before Withdraw. This has no
        /// effect on Clone, which copies by name, or on serialization of the fields.
        /// </summary>
        public decimal Total_Charge_Amount
        {
            get
            {
                return _Total_Charge_Amount;
            }
            set { _Total_Charge_Amount = value; }
        }


        public decimal Total_Consume_Amount
        {
            get
            {
                return _Total_Consume_Amount;
            }
            set { _Total_Consume_Amount = value; }
        }

        /// <summary>
        /// Nothing checks it against Total_Charge_Amount; a withdraw total larger than the charge
        /// total is stored as given.
        /// </summary>
        public decimal Total_Withdraw_Amount
        {
            get
            {
                return _Total_Withdraw_Amount;
            }
            set { _Total_Withdraw_Amount = value; }
        }
        public decimal Total_PointCardCharge_Amount
        {
            get
            {
                return _Total_PointCardCharge_Amount;
            }
            set { _Total_PointCardCharge_Amount = value; }
        }
        public decimal Total_PointCardConsume_Amount
        {
            get
            {
                return _Total_PointCardConsume_Amount;
            }
            set { _Total_PointCardConsume_Amount = value; }
        }
        /// <summary>
        /// Kept separate from Total_DonatedConsume_Amount; no property nets the two against each
        /// other.
        /// </summary>
        public decimal Total_BeDonated_Amount
        {
            get
            {
                return _Total_BeDonated_Amount;
            }
            set { _Total_BeDonated_Amount = value; }
        }
        public decimal Total_DonatedConsume_Amount
        {
            get
            {
                return _Total_DonatedConsume_Amount;
            }
            set { _Total_DonatedConsume_Amount = value; }
        }


        /// <summary>
        /// Separate from Total_Consume_Amount; setting one never changes the other.
        /// </summary>
        public decimal Total_Order_Amount
        {
            get
            {
                return _Total_Order_Amount;
            }
            set { _Total_Order_Amount = value; }
        }

        /// <summary>
        /// Each count sits beside its amount. An average charge worked out as Total_Charge_Amount /
        /// Total_Charge_Count, say 300 over 3 giving 100, throws DivideByZeroException on a fresh
        /// instance, where the count is still 0.
        /// </summary>
        public decimal Total_Charge_Count
        {
            get
            {
                return _Total_Charge_Count;
            }
            set { _Total_Charge_Count = value; }
        }

        public decimal Total_Consume_Count
        {
            get
            {
                return _Total_Consume_Count;
            }
            set { _Total_Consume_Count = value; }
        }

        public decimal Total_PointCardCharge_Count
        {
            get
            {
                return _Total_PointCardCharge_Count;
            }
            set { _Total_PointCardCharge_Count = value; }
        }

        /// <summary>
        /// Paired with Total_Order_Amount. Both stay 0 until set, so a fresh instance reports no
        /// orders rather than an unknown count.
        /// </summary>
        public decimal Total_Order_Count
        {
            get
            {
                return _Total_Order_Count;
            }
            set { _Total_Order_Count = value; }
        }
        #endregion
    }
}
