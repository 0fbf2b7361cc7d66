<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.memerplat_config"
    CodeBehind="memerplat_config.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员平台设置</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        是否启用会员中心 <asp:DropDownList ID="ddlMyCenterEnabled" runat="server"><asp:ListItem Value="1" Text="是" /><asp:ListItem Value="0" Text="否" /></asp:DropDownList>
        PC端横幅 <prn:TextBox ID="txtCustomBanner" runat="server" /> <a href="#" onclick="window.open('../mycenter/mobile_uploadbanner.aspx?type=1'); return false;">上传</a>
        链接 <prn:TextBox ID="txtCustomBannerLink" runat="server" />
        手机端横幅 <prn:TextBox ID="txtCustomBannerMobile" runat="server" /> <a href="#" onclick="window.open('../mycenter/mobile_uploadbanner.aspx?type=2'); return false;">上传</a>
        链接 <prn:TextBox ID="txtCustomBannerMobileLink" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="保存" onclick="return postAct('save')" />
        <a href="system_logo_change.aspx">更换Logo</a> <a href="system_logo_change_mobile.aspx">更换手机端Logo</a> <a href="member_commission_config.aspx">会员分佣设置</a> <a href="system_iplimit_config.aspx">IP访问限制</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
