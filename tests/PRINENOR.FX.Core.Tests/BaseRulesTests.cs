/*
 * Checks shared helpers that need no database. Covered are how SqlParameter objects are built, MD5
 * hashing and the DES round trip, the fallback values of a refused authorization code, and the
 * converters that turn stored codes into display names.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment;
using PRINENOR.FX.Core;
using PRINENOR.Utils;
using Xunit;

namespace PRINENOR.Tests
{
    public class BaseRulesTests
    {
        [Fact]
        public void MakeInParamKeepsTheGivenTypeAndSendsNullAsDBNull()
        {
            // A null value is stored as DBNull.Value, which ADO.NET needs to send SQL NULL, and
            // the declared DateTime type is kept even though the value is null.
            SqlParameter p = SQLHelper.MakeInParam("@Backup_Date", SqlDbType.DateTime, null);
            Assert.Equal(SqlDbType.DateTime, p.SqlDbType);
            Assert.Equal(ParameterDirection.Input, p.Direction);
            Assert.Equal(DBNull.Value, p.Value);
            Assert.Equal(SqlDbType.VarChar, SQLHelper.MakeInParam("@Code", SqlDbType.VarChar, 12).SqlDbType);
        }

        [Fact]
        public void PasswordsHashAsUpperHexMd5AndDesRoundTrips()
        {
            // MD5 output is expected as a fixed upper-case hex string, so stored password hashes
            // compare as plain string equality.
            Assert.Equal("E10ADC3949BA59ABBE56E057F20F883E", SecurityHelper.Encrypt("123456", CryptProvider.MD5));
            string secret = SecurityHelper.Encrypt("门店|0001", CryptProvider.DES);
            Assert.NotEqual("门店|0001", secret);
            Assert.Equal("门店|0001", SecurityHelper.Decrypt(secret, CryptProvider.DES));
            // MD5 is one-way, so asking to decrypt with it throws NotSupportedException instead of
            // returning a value.
            Assert.Throws<NotSupportedException>(() => SecurityHelper.Decrypt(secret, CryptProvider.MD5));
        }

        [Fact]
        public void AnUnsignedAuthorizationCodeIsRefusedAndOnlyTheCardModuleStays()
        {
            // A refused code still fills every out parameter: a customer ID of ten zeros, a shop
            // limit of one and a module list of just "1".
            Assert.False(SoftSecurity.VerifySystemAuthorizationCode("not-a-code", "http://127.0.0.1/", out string customerID, out int maxShopCount, out string modules));
            Assert.Equal("0000000000", customerID);
            Assert.Equal(1, maxShopCount);
            Assert.Equal("1", modules);
        }

        [Fact]
        public void ConvertersNameKnownCodesAndPassOthersThrough()
        {
            Assert.Equal("现金", PayTypeConverter.Convert_Value_ToText(((int)PayType.Cash).ToString()));
            Assert.Equal("微信(扫码支付)", PayTypeConverter.Convert_Value_ToText("Weixin_NATIVE"));
            // A numeric code with no known name comes back unchanged, while a non-numeric unknown
            // name throws ArgumentException.
            Assert.Equal("77", CommisionTypeConverter.Convert_Value_ToText("77"));
            Assert.Throws<ArgumentException>(() => CommisionTypeConverter.Convert_Value_ToText("bogus"));
            Assert.Equal("旗舰版", SoftLevel.GetSoftLevelName(SoftLevel.Ultimate));
            // An unknown licence type gives an empty name, not an exception.
            Assert.Equal("", SoftLicenseType.GetLicenseTypeName("9"));
        }
    }
}
