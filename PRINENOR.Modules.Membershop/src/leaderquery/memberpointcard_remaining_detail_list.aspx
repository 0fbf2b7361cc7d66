<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.leaderquery.memberpointcard_remaining_detail_list"
    CodeBehind="memberpointcard_remaining_detail_list.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>计次卡余次明细</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th>会员ID</th><th>会员卡号</th><th>会员手机号</th><th>会员姓名</th><th>购卡日期</th><th>购卡金额</th><th>总次数</th><th>剩余次数</th><th>剩余金额</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("MemberID") %></td><td><%# Eval("CardNo") %></td><td><%# Eval("MobileNo") %></td><td><%# Eval("Member_Name") %></td><td><%# Eval("Got_Date") %></td><td><%# Eval("PointCard_Price") %></td><td><%# Eval("PointCard_SrvCount") %></td><td><%# Eval("PointCard_RemainingCount") %></td><td><%# Eval("PointCard_RemainingAmount") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>
