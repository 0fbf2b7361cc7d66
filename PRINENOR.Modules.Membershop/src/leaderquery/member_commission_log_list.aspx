<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.leaderquery.member_commission_log_list"
    CodeBehind="member_commission_log_list.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员推荐提成</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th>消费人ID</th><th>推荐级别</th><th>交易类型</th><th>交易金额</th><th>交易时间</th><th>提成金额</th><th>提成给（会员ID）</th><th>交易凭证</th><th>交易门店</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("ConsumerID") %></td><td><%# Eval("Consumer_Life_Level") %></td><td><%# FormatTransactionType(Eval("Transaction_Type").ToString()) %></td><td><%# Eval("Transaction_Amount") %></td><td><%# Eval("Transaction_Date") %></td><td><%# Eval("Commissions") %></td><td><%# Eval("MemberID") %></td><td><%# Eval("Transaction_ReceiptNo") %></td><td><%# Eval("Transaction_Shop_Name") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>
