<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.account.withdrawrequest_list"
    CodeBehind="withdrawrequest_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="" Text="日期" /></asp:DropDownList>
        从<prn:TextBox ID="txtBeginDate" runat="server" />
        到<prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table><tr><th>申请时间</th><th>提现金额</th><th>账户类型</th><th>开户银行</th><th>账号</th><th>户名</th><th>状态</th><th>处理说明</th><th>处理时间</th><th>提现单号</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Request_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("Withdraw_Amount", "{0:F2}") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.Withdraw.AccountTypeConverter.Convert_Value_ToText(Eval("Account_Type").ToString(), false) %></td><td><%# Eval("Bank_Name") %></td><td><%# Eval("Account_No") %></td><td><%# Eval("Account_Name") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.Withdraw.StatusConverter.Convert_Value_ToText(Eval("Status").ToString(), false) %></td><td><%# Eval("Process_Desc") %></td><td><%# PRINENOR.Utils.DateHelper.GetDateStringFormatNullDate(Eval("Process_Date", "{0:yyyy-MM-dd HH:mm}")) %></td><td><%# Eval("Withdraw_BizNo") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>
