<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.memberservice.servicecard_renew"
    CodeBehind="usercenter_servicecard_renew.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>服务续期</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        续期数量 <prn:TextBox ID="txtRenewNumber" runat="server" />
        续期单位 <asp:DropDownList ID="ddlRenewUnit" runat="server"><asp:ListItem Value="年" Text="年" /><asp:ListItem Value="月" Text="月" /><asp:ListItem Value="天" Text="天" /></asp:DropDownList>
        续期金额 <prn:TextBox ID="txtRenewAmount" runat="server" />
        支付方式 <asp:DropDownList ID="ddlPayTypes" runat="server" />
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="续期" onclick="return postActState('add')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
