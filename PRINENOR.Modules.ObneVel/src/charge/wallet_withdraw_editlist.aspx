<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.charge.wallet_withdraw_editlist"
    CodeBehind="wallet_withdraw_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>提现记录</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" /> <a href="wallet_withdraw.aspx">会员提现</a><br />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="会员姓名" /><asp:ListItem Value="2" Text="会员卡号" /><asp:ListItem Value="3" Text="操作员" /><asp:ListItem Value="4" Text="单号" /><asp:ListItem Value="5" Text="支付方式" /></asp:DropDownList>
        关键字 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="1" Text="提现日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        日结 <asp:DropDownList ID="ddlDayAccountFlag" runat="server"><asp:ListItem Value="" Text="全部" /><asp:ListItem Value="1" Text="未结账" /><asp:ListItem Value="2" Text="已结账" /></asp:DropDownList>
        结账ID <prn:TextBox ID="txtDayAccountID" runat="server" />
        <asp:DropDownList ID="ddlOrderBy" runat="server" OnSelectedIndexChanged="ddlOrderBy_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="RID|DESC" Text="按时间（新→旧）" /><asp:ListItem Value="RID|ASC" Text="按时间（旧→新）" /></asp:DropDownList>
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>提现单号</th><th>会员卡号</th><th>会员姓名</th><th>提现金额</th><th>支付方式</th><th>提现日期</th><th>备注</th><th>操作员</th><th>门店</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# HttpUtility.HtmlEncode(Eval("BizNo")) %></td><td><%# HttpUtility.HtmlEncode(Eval("CardNo")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Name")) %></td><td><%# Eval("Withdraw_Amount", "{0:F2}") %></td><td><%# HttpUtility.HtmlEncode(Eval("PayType_Name")) %></td><td><%# Eval("Withdraw_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# HttpUtility.HtmlEncode(Eval("Remark")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Operator_Name")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Shop_Name")) %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>
