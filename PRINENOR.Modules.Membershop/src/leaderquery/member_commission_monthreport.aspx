<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.leaderquery.member_commission_monthreport"
    CodeBehind="member_commission_monthreport.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员推荐提成月报</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        月份 <asp:DropDownList ID="ddlMonthStr" runat="server" OnSelectedIndexChanged="ddlMonthStr_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th>会员ID</th><th>会员姓名</th><th>手机号</th><th>身份证号</th><th>提成金额</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("MemberID") %></td><td><%# Eval("Member_Name") %></td><td><%# Eval("MobileNo") %></td><td><%# Eval("IDCardNo") %></td><td><%# Eval("Commissions") %></td><td><a href="member_commission_log_list_trans.aspx?memberid=<%# Eval("MemberID") %>&membername=<%# Server.UrlEncode(Convert.ToString(Eval("Member_Name"))) %>&monthstr=<%# MonthStr %>">明细</a></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        </div>
        <div id="divResult"></div>
    </form>
</body>
</html>
