<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.memberlevel_upgraderule_edit"
    CodeBehind="memberlevel_upgraderule_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员升级规则</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        最低充值 <prn:TextBox ID="txtMinChargeAmount" runat="server" />
        最低消费 <prn:TextBox ID="txtMinConsumeAmount" runat="server" />
        最低计次卡充值 <prn:TextBox ID="txtMinPointCardChargeAmount" runat="server" />
        规则关系 <asp:RadioButtonList ID="rblRulesRelationShip" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="并且" /><asp:ListItem Value="2" Text="或者" /></asp:RadioButtonList>
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="保存" onclick="return postAct('update')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
