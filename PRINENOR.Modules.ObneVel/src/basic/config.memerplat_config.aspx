<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.basic.memerplat_config"
    CodeBehind="config.memerplat_config.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员中心设置</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        启用会员中心 <asp:DropDownList ID="ddlMyCenterEnabled" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList>
        <br />自定义横幅 <prn:TextBox ID="txtCustomBanner" runat="server" />
        <br />横幅链接 <prn:TextBox ID="txtCustomBannerLink" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <a href="#" onclick="window.open('mycenter_mobile_uploadbanner.aspx');return false;">上传横幅</a>
        <br /><input type="button" value="保存" onclick="return postAct('save')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
