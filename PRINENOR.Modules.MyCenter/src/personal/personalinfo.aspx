<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.personal.personalinfo"
    CodeBehind="personalinfo.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>个人资料</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        状态：<asp:Label ID="lblStatus" runat="server" /><br />
        姓名：<asp:Label ID="lblName" runat="server" /><br />
        性别：<asp:Label ID="lblSex" runat="server" /><br />
        出生日期：<asp:Label ID="lblBirthDate" runat="server" /><br />
        身份证号：<asp:Label ID="lblIDCardNo" runat="server" /><br />
        手机号：<asp:Label ID="lblMobileNo" runat="server" /><br />
        微信号：<asp:Label ID="lblWeixinNo" runat="server" /><br />
        电子邮箱：<asp:Label ID="lblEmail" runat="server" /><br />
        联系地址：<asp:Label ID="lblContactAddress" runat="server" /><br />
        卡号：<asp:Label ID="lblCardNo" runat="server" /><br />
        会员级别：<asp:Label ID="lblLevelName" runat="server" /><br />
        账户余额：<asp:Label ID="lblAccountBalance" runat="server" /><br />
        积分：<asp:Label ID="lblPoints" runat="server" /><br />
        累计充值：<asp:Label ID="lblTotalChargeAmount" runat="server" /><br />
        累计提现：<asp:Label ID="lblTotalWithdrawAmount" runat="server" /><br />
        累计消费：<asp:Label ID="lblTotalConsumeAmount" runat="server" /><br />
        累计充次：<asp:Label ID="lblTotalPointCardChargeAmount" runat="server" /><br />
        累计划次：<asp:Label ID="lblTotalPointCardConsumeAmount" runat="server" /><br />
        累计受赠：<asp:Label ID="lblTotalBeDonatedAmount" runat="server" /><br />
        受赠消费：<asp:Label ID="lblTotalDonatedConsumeAmount" runat="server" /><br />
        办卡日期：<asp:Label ID="lblCreateDate" runat="server" /><br />
        经办人：<asp:Label ID="lblOperatorName" runat="server" /><br />
        推荐人：<asp:Label ID="lblIntroducerName" runat="server" /><br />
        客户经理：<asp:Label ID="lblSalesmanName" runat="server" /><br />
        备注：<asp:Label ID="lblRemark" runat="server" /><br />
        <a href="personalinfo_edit.aspx">修改资料</a> <a href="uploadphoto.aspx">上传照片</a> <a href="change_mobileno.aspx">更换手机号</a> <a href="upgrade.aspx">会员升级</a>
    </form>
</body>
</html>
