<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.query.point_chargebook_list"
    CodeBehind="point_chargebook_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>积分消费</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        门店 <prn:TextBox ID="txtShop" runat="server" />
        <asp:HiddenField ID="txtShop_hiddenValue" runat="server" /> <select onchange="pickInto(this, 'txtShop')"><option value="">门店</option><% foreach (System.Data.DataRow r in new PRINENOR.Modules.ObneVel.Core.Business.Basic.ShopDict().GetDataList("", "Shop_Code ASC").Rows) { %><option value="<%= r["Shop_Code"] %>"><%= r["Shop_Name"] %></option><% } %></select>
        <asp:Button ID="btnViewAllShop" runat="server" Text="全部门店" OnClientClick="document.getElementById('txtShop').value = ''; document.getElementById('txtShop_hiddenValue').value = ''; return false;" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        查询项 <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="姓名" /><asp:ListItem Value="2" Text="卡号" /><asp:ListItem Value="3" Text="操作员" /><asp:ListItem Value="4" Text="单号" /></asp:DropDownList>
        关键词 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="1" Text="日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        日结 <asp:DropDownList ID="ddlDayAccountFlag" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="1" Text="未日结" /><asp:ListItem Value="2" Text="已日结" /></asp:DropDownList>
        <prn:TextBox ID="txtDayAccountID" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>收银单号</th><th>收银日期</th><th>会员卡号</th><th>会员姓名</th><th>消耗积分</th><th>原价</th><th>实收</th><th>付款方式</th><th>备注</th><th>操作员</th><th>门店</th><th>单据状态</th><th>单据类型</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# HttpUtility.HtmlEncode(Eval("BizNo")) %></td><td><%# Eval("Operate_Date") %></td><td><%# HttpUtility.HtmlEncode(Eval("CardNo")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Name")) %></td><td><%# Eval("Cost_Points") %></td><td><%# Eval("Costs") %></td><td><%# Eval("Charges") %></td><td><%# HttpUtility.HtmlEncode(Eval("PayType_Desc")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Remark")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Operator_Name")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Shop_Name")) %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.ConsumeChargeConverter.BillStatusConverter.Convert_Value_ToText(Eval("Bill_Status").ToString()) %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.BillTypeConverter.Convert_Value_ToText(Eval("Bill_Type").ToString()) %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %><%= ShowNoRecordInfo() %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
    </form>
</body>
</html>
