<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.leaderquery.shops_saleanalysis_compare_list"
    CodeBehind="shops_saleanalysis_compare_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>门店对比</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="1" Text="日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        排序 <asp:DropDownList ID="ddlOrderBy" runat="server" OnSelectedIndexChanged="ddlOrderBy_SelectedIndexChanged" AutoPostBack="true" ><asp:ListItem Value="Shop_Code|ASC" Text="门店（升序）" /><asp:ListItem Value="Shop_Code|DESC" Text="门店（降序）" /></asp:DropDownList>
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>门店代码</th><th>门店名称</th><th>顾客消费总额</th><th>消费优惠金额</th><th>消费实收金额</th><th>会员充值金额</th><th>充值赠送总额</th><th>会员提现金额</th><th>计次卡销售金额</th><th>计次卡余次金额</th><th>办理会员数量</th><th>会员账户余额</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# HttpUtility.HtmlEncode(Eval("Shop_Code")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Shop_Name")) %></td><td><%# Eval("Consume_Costs", "{0:F2}") %></td><td><%# Eval("Consume_Discounts", "{0:F2}") %></td><td><%# Eval("Consume_Charges", "{0:F2}") %></td><td><%# Eval("Wallet_Charges", "{0:F2}") %></td><td><%# Eval("Wallet_Donate", "{0:F2}") %></td><td><%# Eval("Withdraw_Amount", "{0:F2}") %></td><td><%# Eval("PointCard_Charges", "{0:F2}") %></td><td><%# Eval("PointCard_Balance", "{0:F2}") %></td><td><%# Eval("Member_Count") %></td><td><%# Eval("Member_Account_Balance", "{0:F2}") %></td></tr></ItemTemplate><FooterTemplate></table><%= ShowNoRecordInfo() %></FooterTemplate></asp:Repeater></div>
    </form>
</body>
</html>
