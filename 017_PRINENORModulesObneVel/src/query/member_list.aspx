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
        <asp:HiddenField ID="txtShop_hiddenValue" runat="server" /> <select onchange="document.getElementById('txtShop').value = this.value ? this.options[this.selectedIndex].text : ''; document.getElementById('txtShop_hiddenValue').value = this.value;"><option value="">门店</option><% foreach (System.Data.DataRow r in new PRINENOR.Modules.ObneVel.Core.Business.Basic.ShopDict().GetDataList("", "Shop_Code ASC").Rows) { %><option value="<%= r["Shop_Code"] %>"><%= r["Shop_Name"] %></option><% } %></select>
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
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><td><%# string.Join("</td><td>", System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.Data.DataColumn>(((((System.Web.UI.WebControls.Repeater)Container.Parent).DataSource as System.Data.DataTable) ?? ((System.Data.DataView)((System.Web.UI.WebControls.Repeater)Container.Parent).DataSource).Table).Columns), c => c.ColumnName))) %></td></tr></HeaderTemplate><ItemTemplate><tr><td><%# string.Join("</td><td>", System.Array.ConvertAll(((System.Data.DataRowView)Container.DataItem).Row.ItemArray, v => HttpUtility.HtmlEncode(System.Convert.ToString(v)))) %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %><%= ShowNoRecordInfo() %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
    </form>
</body>
</html>
