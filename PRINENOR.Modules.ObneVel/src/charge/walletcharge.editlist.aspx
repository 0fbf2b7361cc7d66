<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.charge.walletcharge_editlist"
    CodeBehind="walletcharge.editlist.aspx.cs" %>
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
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" /> <a href="member_charge.aspx">会员充值</a><br />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="会员姓名" /><asp:ListItem Value="2" Text="会员卡号" /><asp:ListItem Value="3" Text="操作员" /><asp:ListItem Value="4" Text="单号" /><asp:ListItem Value="5" Text="支付方式" /></asp:DropDownList>
        关键字 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="1" Text="充值日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        日结 <asp:DropDownList ID="ddlDayAccountFlag" runat="server"><asp:ListItem Value="" Text="全部" /><asp:ListItem Value="1" Text="未结账" /><asp:ListItem Value="2" Text="已结账" /></asp:DropDownList>
        结账ID <prn:TextBox ID="txtDayAccountID" runat="server" />
        <asp:DropDownList ID="ddlOrderBy" runat="server" OnSelectedIndexChanged="ddlOrderBy_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="RID|DESC" Text="按时间（新→旧）" /><asp:ListItem Value="RID|ASC" Text="按时间（旧→新）" /></asp:DropDownList>
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>充值单号</th><th>会员卡号</th><th>会员姓名</th><th>充值金额</th><th>赠送金额</th><th>充值合计</th><th>支付方式</th><th>充值日期</th><th>备注</th><th>操作员</th><th>门店</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><%# HttpUtility.HtmlEncode(Eval("BizNo")) %></td><td><%# HttpUtility.HtmlEncode(Eval("CardNo")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Name")) %></td><td><%# Eval("Pay_Amount", "{0:F2}") %></td><td><%# Eval("Donate_Amount", "{0:F2}") %></td><td><%# Eval("Charge_Amount", "{0:F2}") %></td><td><%# HttpUtility.HtmlEncode(Eval("PayType_Name")) %></td><td><%# Eval("Charge_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# HttpUtility.HtmlEncode(Eval("Remark")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Operator_Name")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Shop_Name")) %></td><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        撤单原因 <asp:DropDownList ID="ddlCXReason" runat="server"><asp:ListItem Value="录入错误" Text="录入错误" /><asp:ListItem Value="会员要求" Text="会员要求" /><asp:ListItem Value="其它" Text="其它" /></asp:DropDownList>
        <asp:CheckBox ID="ckbPrintBill" runat="server" />
        <asp:CheckBox ID="ckbNotify" runat="server" />
        <input type="button" value="撤单" onclick="return listAct('CX')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
