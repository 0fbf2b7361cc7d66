<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.member_config"
    CodeBehind="member_config.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员参数</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <div>是否启用会员中心 <asp:DropDownList ID="ddlMyCenterEnabled" runat="server"><asp:ListItem Value="1" Text="是" /><asp:ListItem Value="0" Text="否" /></asp:DropDownList></div>
        <div>是否开放会员注册功能 <asp:DropDownList ID="ddlMemberRegEnabled" runat="server"><asp:ListItem Value="1" Text="是" /><asp:ListItem Value="0" Text="否" /></asp:DropDownList></div>
        <div>会员是否可以自行修改个人信息 <asp:DropDownList ID="ddlMemberCanEditPersonalInfo" runat="server"><asp:ListItem Value="1" Text="是" /><asp:ListItem Value="0" Text="否" /></asp:DropDownList></div>
        <div>是否开放会员提现功能 <asp:DropDownList ID="ddlMemberWithdrawEnabled" runat="server"><asp:ListItem Value="1" Text="是" /><asp:ListItem Value="0" Text="否" /></asp:DropDownList></div>
        <div>会员协议名称 <prn:TextBox ID="txtMemberAgreementName" runat="server" /></div>
        <div>会员协议内容 <textarea name="txtAgreementContent" rows="5" cols="60"><%= HttpUtility.HtmlEncode(memberAgreementContent) %></textarea></div>
        <div>提现说明 <textarea name="txtWithdrawGuide" rows="3" cols="60"><%= HttpUtility.HtmlEncode(memberWithdrawGuide) %></textarea></div>
        <div>PC端横幅 <prn:TextBox ID="txtCustomBanner" runat="server" /> <a href="#" onclick="window.open('../mycenter/mobile_uploadbanner.aspx?type=1'); return false;">上传</a> 链接 <prn:TextBox ID="txtCustomBannerLink" runat="server" /></div>
        <div>手机端横幅 <prn:TextBox ID="txtCustomBannerMobile" runat="server" /> <a href="#" onclick="window.open('../mycenter/mobile_uploadbanner.aspx?type=2'); return false;">上传</a> 链接 <prn:TextBox ID="txtCustomBannerMobileLink" runat="server" /></div>
        <input type="button" value="保存" onclick="return postAct('save')" />
        <div id="divResult"></div>
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
    </form>
</body>
</html>
