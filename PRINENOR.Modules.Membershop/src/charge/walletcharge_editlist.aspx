<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.charge.walletcharge_editlist"
    CodeBehind="walletcharge_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>充值记录</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        操作员 <asp:DropDownList ID="ddlOperators" runat="server" OnSelectedIndexChanged="ddlOperators_SelectedIndexChanged" AutoPostBack="true" />
        收费类型 <asp:DropDownList ID="ddlChargeType" runat="server" OnSelectedIndexChanged="ddlChargeType_SelectedIndexChanged" AutoPostBack="true" />
        查询字段 <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="姓名" /><asp:ListItem Value="2" Text="卡号" /><asp:ListItem Value="3" Text="操作员" /><asp:ListItem Value="4" Text="单号" /><asp:ListItem Value="5" Text="支付方式" /></asp:DropDownList>
        关键字 <asp:TextBox ID="txtKeyWords" runat="server" />
        日期 <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="" Text="按日期" /></asp:DropDownList>
        开始日期 <prn:TextBox ID="txtBeginDate" runat="server" />
        结束日期 <prn:TextBox ID="txtEndDate" runat="server" />
        结账状态 <asp:DropDownList ID="ddlDayAccountFlag" runat="server"><asp:ListItem Value="" Text="全部" /><asp:ListItem Value="1" Text="未结账" /><asp:ListItem Value="2" Text="已结账" /></asp:DropDownList>
        结账ID <prn:TextBox ID="txtDayAccountID" runat="server" />
        排序 <asp:DropDownList ID="ddlOrderBy" runat="server" OnSelectedIndexChanged="ddlOrderBy_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="RID|DESC" Text="新→旧" /><asp:ListItem Value="RID|ASC" Text="旧→新" /></asp:DropDownList>
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>交易流水号</th><th>会员姓名</th><th>充值合计</th><th>支付方式</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# ShowCXIcon(Eval("RID").ToString(), Eval("BizNo").ToString(), Eval("Bill_Status").ToString(), Eval("Bill_Type").ToString()) %></td><td><%# Eval("BizNo") %></td><td><%# Eval("Name") %></td><td><%# Eval("Charge_Amount") %></td><td><%# Eval("PayType_Name") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        撤销原因 <asp:DropDownList ID="ddlCXReason" runat="server"><asp:ListItem Value="录入错误" Text="录入错误" /><asp:ListItem Value="会员要求" Text="会员要求" /><asp:ListItem Value="其它" Text="其它" /></asp:DropDownList>
        打印小票 <asp:CheckBox ID="ckbPrintBill" runat="server" />
        发送通知 <asp:CheckBox ID="ckbNotify" runat="server" />
        <a href="member_charge.aspx">会员充值</a> <a href="wallet_charge_cx.aspx">充值撤销</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
