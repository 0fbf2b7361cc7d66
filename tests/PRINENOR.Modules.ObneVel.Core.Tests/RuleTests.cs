using System;
using PRINENOR.Utils;
using Xunit;

namespace PRINENOR.Modules.ObneVel.Core.Tests
{
    public class RuleTests
    {
        // 会员编码/名称的拼音首字母：汉字取首字母，字母数字大写保留，其余略去
        [Fact]
        public void PinYinCode_TakesInitialsAndKeepsLettersDigits()
        {
            Assert.Equal("ZSA1", CodeChangeHelper.GetPinYinCodeUpper("张三a-1"));
        }

        // 数据层拒绝以where/and开头的过滤条件（在访问数据库之前）
        [Fact]
        public void DataList_RejectsFilterStartingWithWhere()
        {
            PRINENOR.Tests.WebContext.Use();
            var dao = new DataAccess.Consume.ChargeGroup();
            Exception ex = Assert.ThrowsAny<Exception>(() => dao.GetDataListCnt("where 1=1"));
            Assert.Contains("where", ex.Message);
        }
    }
}
