<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.sale.salestrategy_config_setdonatepointrule"
    CodeBehind="salestrategy_config_setdonatepointrule.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>送积分</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <table><tr id="trEditResult" runat="server"><td></td></tr></table>
        <asp:Literal ID="litEditResult" runat="server" />
        业务类型 <asp:Label ID="lblBizType" runat="server" />
        策略 <asp:Label ID="lblStrategyName" runat="server" />
        启用规则 <asp:RadioButtonList ID="rbnEnableRule" runat="server" RepeatLayout="Flow"><asp:ListItem Value="1" Text="启用" /><asp:ListItem Value="0" Text="不启用" /></asp:RadioButtonList>
        每元赠送积分 <prn:TextBox ID="txtDonatePoint" runat="server" />
        <input type="button" id="btnUpdate" runat="server" value="保存" onclick="return postAct('update')" />
        <asp:Label ID="lblNote" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <div id="divResult"></div>
        <a href="salestrategy_config_nav.aspx?strategycode=<%= HttpUtility.UrlEncode(strategyCode) %>">返回策略配置</a>
    </form>
</body>
</html>
