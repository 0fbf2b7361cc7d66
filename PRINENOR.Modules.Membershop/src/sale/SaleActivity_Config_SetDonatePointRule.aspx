<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.sale.saleactivity_config_setdonatepointrule"
    CodeBehind="SaleActivity_Config_SetDonatePointRule.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>赠送积分规则</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <table><tr id="trEditResult" runat="server"><td></td></tr></table>
        <asp:Literal ID="litEditResult" runat="server" />
        活动类型 <asp:Label ID="lblBizType" runat="server" />
        活动 <asp:Label ID="lblStrategyName" runat="server" /><br />
        规则 <asp:RadioButtonList ID="rbnEnableRule" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="启用" /><asp:ListItem Value="0" Text="不启用" /></asp:RadioButtonList><br />
        赠送积分（每消费1元） <prn:TextBox ID="txtDonatePoint" runat="server" />
        <input type="button" id="btnUpdate" runat="server" />
        <asp:Label ID="lblNote" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="保存" onclick="return postAct('update')" />
        <a href="saleactivity_config_nav.aspx?activitycode=<%= Request.QueryString["activitycode"] %>">返回</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
