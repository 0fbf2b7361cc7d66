<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.payment.payonline_editlist1"
    CodeBehind="payonline_editlist1.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>支付记录</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        支付平台 <asp:DropDownList ID="ddlPaymentFactories" runat="server" OnSelectedIndexChanged="ddlPaymentFactories_SelectedIndexChanged" AutoPostBack="true" />
        支付接口 <asp:DropDownList ID="ddlPaymentInterfaces" runat="server" OnSelectedIndexChanged="ddlPaymentInterfaces_SelectedIndexChanged" AutoPostBack="true" />
        业务类型 <asp:DropDownList ID="ddlBizType" runat="server" OnSelectedIndexChanged="ddlBizType_SelectedIndexChanged" AutoPostBack="true" />
        查询字段 <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="会员姓名" /><asp:ListItem Value="2" Text="会员卡号" /><asp:ListItem Value="3" Text="手机号" /><asp:ListItem Value="4" Text="交易平台订单号" /><asp:ListItem Value="5" Text="支付平台交易号" /></asp:DropDownList>
        关键字 <asp:TextBox ID="txtKeyWords" runat="server" />
        日期 <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="" Text="按日期" /></asp:DropDownList>
        开始日期 <prn:TextBox ID="txtBeginDate" runat="server" />
        结束日期 <prn:TextBox ID="txtEndDate" runat="server" />
        排序 <asp:DropDownList ID="ddlOrderBy" runat="server" OnSelectedIndexChanged="ddlOrderBy_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="RID|DESC" Text="新→旧" /><asp:ListItem Value="RID|ASC" Text="旧→新" /></asp:DropDownList>
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>商户系统统一支付订单号</th><th>商户系统业务单号</th><th>会员姓名</th><th>支付接口</th><th>支付金额</th><th>支付日期</th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Order_No") %></td><td><%# Eval("Biz_No") %></td><td><%# Eval("Member_Name") %></td><td><%# Eval("Payment_Interface_Name") %></td><td><%# Eval("Payed_Amount") %></td><td><%# Eval("Payed_Date") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>
