<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume.chargebook_editlist"
    CodeBehind="chargebook_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>chargebook_editlist</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        操作员 <asp:DropDownList ID="ddlOperators" runat="server" OnSelectedIndexChanged="ddlOperators_SelectedIndexChanged" AutoPostBack="true" />
        顾客类型 <asp:DropDownList ID="ddlCustomerType" runat="server" OnSelectedIndexChanged="ddlCustomerType_SelectedIndexChanged" AutoPostBack="true" />
        查询字段 <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="姓名" /><asp:ListItem Value="2" Text="卡号" /><asp:ListItem Value="3" Text="操作员" /><asp:ListItem Value="4" Text="单号" /><asp:ListItem Value="5" Text="支付方式" /><asp:ListItem Value="6" Text="商户编码" /><asp:ListItem Value="7" Text="商户" /></asp:DropDownList>
        关键字 <asp:TextBox ID="txtKeyWords" runat="server" />
        日期 <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="" Text="按日期" /></asp:DropDownList>
        开始日期 <prn:TextBox ID="txtBeginDate" runat="server" />
        结束日期 <prn:TextBox ID="txtEndDate" runat="server" />
        结账状态 <asp:DropDownList ID="ddlDayAccountFlag" runat="server"><asp:ListItem Value="" Text="全部" /><asp:ListItem Value="1" Text="未结账" /><asp:ListItem Value="2" Text="已结账" /></asp:DropDownList>
        结账ID <prn:TextBox ID="txtDayAccountID" runat="server" />
        排序 <asp:DropDownList ID="ddlOrderBy" runat="server" OnSelectedIndexChanged="ddlOrderBy_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="RID|DESC" Text="新→旧" /><asp:ListItem Value="RID|ASC" Text="旧→新" /></asp:DropDownList>
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>交易流水号</th><th>会员姓名</th><th>优惠后金额</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><%# ShowCXIcon(Eval("Charge_ID").ToString(), Eval("BizNo").ToString(), Eval("Bill_Status").ToString(), Eval("Bill_Type").ToString()) %></td><td><%# Eval("BizNo") %></td><td><%# Eval("Name") %></td><td><%# Eval("Charges") %></td><td><a href="charge_view.aspx?bizNo=<%# Eval("BizNo") %>">查看</a> <a href="chargebookitem_editlist.aspx?masterid=<%# Eval("Charge_ID") %>">明细</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        撤销原因 <asp:DropDownList ID="ddlCXReason" runat="server"><asp:ListItem Value="录入错误" Text="录入错误" /><asp:ListItem Value="会员要求" Text="会员要求" /><asp:ListItem Value="其它" Text="其它" /></asp:DropDownList>
        打印小票 <asp:CheckBox ID="ckbPrintBill" runat="server" />
        发送通知 <asp:CheckBox ID="ckbNotify" runat="server" />
        <a href="charge_cx.aspx">消费撤销</a> <a href="normalpoint_chargebook_editlist.aspx">积分消费单据</a> <a href="pc_charge_list.aspx">计次消费单据</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
