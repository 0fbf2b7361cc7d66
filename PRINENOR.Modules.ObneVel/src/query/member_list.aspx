<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.query.member_list"
    CodeBehind="member_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>会员</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        门店 <prn:TextBox ID="txtShop" runat="server" />
        <asp:HiddenField ID="txtShop_hiddenValue" runat="server" /> <select onchange="pickInto(this, 'txtShop')"><option value="">门店</option><% foreach (System.Data.DataRow r in new PRINENOR.Modules.ObneVel.Core.Business.Basic.ShopDict().GetDataList("", "Shop_Code ASC").Rows) { %><option value="<%= r["Shop_Code"] %>"><%= r["Shop_Name"] %></option><% } %></select>
        <asp:Button ID="btnViewAllShop" runat="server" Text="全部门店" OnClientClick="document.getElementById('txtShop').value = ''; document.getElementById('txtShop_hiddenValue').value = ''; return false;" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlMemberStatus" runat="server" OnSelectedIndexChanged="ddlMemberStatus_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlMemberLevel" runat="server" OnSelectedIndexChanged="ddlMemberLevel_SelectedIndexChanged" AutoPostBack="true" />
        查询项 <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="卡号" /><asp:ListItem Value="2" Text="手机号" /><asp:ListItem Value="3" Text="会员姓名" /><asp:ListItem Value="4" Text="会员ID" /><asp:ListItem Value="5" Text="出生日期" /><asp:ListItem Value="6" Text="操作员" /><asp:ListItem Value="7" Text="推荐人卡号" /><asp:ListItem Value="8" Text="客户经理" /></asp:DropDownList>
        关键词 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="1" Text="日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        账户余额 <asp:DropDownList ID="ddlAccountBalanceOperator" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="=" Text="=" /><asp:ListItem Value="&gt;" Text="&gt;" /><asp:ListItem Value="&lt;" Text="&lt;" /><asp:ListItem Value="&gt;=" Text="&gt;=" /><asp:ListItem Value="&lt;=" Text="&lt;=" /></asp:DropDownList>
        <prn:TextBox ID="txtAccountBalance" runat="server" />
        积分 <asp:DropDownList ID="ddlPointOperator" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="=" Text="=" /><asp:ListItem Value="&gt;" Text="&gt;" /><asp:ListItem Value="&lt;" Text="&lt;" /><asp:ListItem Value="&gt;=" Text="&gt;=" /><asp:ListItem Value="&lt;=" Text="&lt;=" /></asp:DropDownList>
        <prn:TextBox ID="txtPoints" runat="server" />
        排序 <asp:DropDownList ID="ddlOrderBy" runat="server" OnSelectedIndexChanged="ddlOrderBy_SelectedIndexChanged" AutoPostBack="true" ><asp:ListItem Value="MemberID|DESC" Text="办卡（新→旧）" /><asp:ListItem Value="MemberID|ASC" Text="办卡（旧→新）" /><asp:ListItem Value="Account_Balance|DESC" Text="账户余额" /><asp:ListItem Value="Account_Points|DESC" Text="积分" /></asp:DropDownList>
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>会员ID</th><th>会员卡号</th><th>会员姓名</th><th>手机号</th><th>会员级别</th><th>账户余额</th><th>账户积分</th><th>累计充值</th><th>累计消费</th><th>办卡日期</th><th>客户经理</th><th>推荐人</th><th>会员状态</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# HttpUtility.HtmlEncode(Eval("MemberID")) %></td><td><%# HttpUtility.HtmlEncode(Eval("CardNo")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Member_Name")) %></td><td><%# HttpUtility.HtmlEncode(Eval("MobileNo")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Level_Name")) %></td><td><%# Eval("Account_Balance") %></td><td><%# Eval("Account_Points") %></td><td><%# Eval("Total_Charge_Amount") %></td><td><%# Eval("Total_Consume_Amount") %></td><td><%# Eval("Create_Date") %></td><td><%# HttpUtility.HtmlEncode(Eval("Salesman_Name")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Introducer_Name")) %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.MemberStatusConverter.Convert_Value_ToText(Eval("Status").ToString()) %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %><%= ShowNoRecordInfo() %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
    </form>
</body>
</html>
