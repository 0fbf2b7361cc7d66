<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.datasrc.get_charge_list"
    CodeBehind="get_charge_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlChargeBizType" runat="server" OnSelectedIndexChanged="ddlChargeBizType_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlCustomerType" runat="server" OnSelectedIndexChanged="ddlCustomerType_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="姓名" /><asp:ListItem Value="2" Text="卡号" /><asp:ListItem Value="3" Text="操作员" /><asp:ListItem Value="4" Text="单号" /><asp:ListItem Value="5" Text="支付方式" /></asp:DropDownList>
        <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:DropDownList ID="ddlDateRule" runat="server" />
        <prn:TextBox ID="txtBeginDate" runat="server" />
        <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" />
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>交易流水号</th><th>收银时间</th><th>会员姓名</th><th>会员卡号</th><th>手机号</th><th>本单金额</th><th>优惠后金额</th><th>支付方式</th><th>操作员</th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("BizNo") %>" /></td><td><%# Eval("BizNo") %></td><td><%# Eval("Operate_Date") %></td><td><%# Eval("Name") %></td><td><%# Eval("CardNo") %></td><td><%# Eval("MobileNo") %></td><td><%# Eval("Costs") %></td><td><%# Eval("Charges") %></td><td><%# Eval("PayType_Desc") %></td><td><%# Eval("Operator_Name") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
    </form>
</body>
</html>
