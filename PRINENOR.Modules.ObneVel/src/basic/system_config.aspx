<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.basic.system_config"
    CodeBehind="system_config.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>系统参数</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <br />公司名称 <prn:TextBox ID="txtCompanyName" runat="server" />
        <br />公司电话 <prn:TextBox ID="txtCompanyPhone" runat="server" />
        <br />公司地址 <prn:TextBox ID="txtCompanyAddress" runat="server" />
        <br />消费赠送积分系数 <prn:TextBox ID="txtPointXSConsumeDonate" runat="server" />
        <br />积分抵现系数 <prn:TextBox ID="txtPointXSEqualMoney" runat="server" />
        <br />项目启用库存管理 <asp:DropDownList ID="ddlChargeItem_Apply_StockManage" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList>
        <table><tr id="Tr1" runat="server"><td></td></tr></table>
        <br />礼品启用库存管理 <asp:DropDownList ID="ddlGift_Apply_StockManage" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList>
        <br />充值打印小票 <asp:DropDownList ID="ddlPrintWalletChargeBill" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList>
        <br />消费打印小票 <asp:DropDownList ID="ddlPrintConsumeChargeBill" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList>
        <br />充值时通知会员 <asp:DropDownList ID="ddlNotifyMemberWhenCharged" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList>
        <br />提现时通知会员 <asp:DropDownList ID="ddlNotifyMemberWhenWithdrawed" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList>
        <br />消费时通知会员 <asp:DropDownList ID="ddlNotifyMemberWhenConsumed" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList>
        <br />小票自定义信息 <prn:TextBox ID="txtBillCustomInfo" runat="server" />
        <br />启用会员中心 <asp:DropDownList ID="ddlMyCenterEnabled" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList>
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <br /><input type="button" value="保存" onclick="return postAct('save')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
