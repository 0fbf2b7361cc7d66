<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.leaderquery.memberpointcard_remaining_list"
    CodeBehind="memberpointcard_remaining_list.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>计次卡余次</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th>计次卡ID</th><th>计次卡类型</th><th>计次卡名称</th><th>剩余次数</th><th>合计金额</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("PointCard_ID") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.PointCard.PointCardTypeConverter.Convert_Value_ToText(Eval("PointCard_Type").ToString()) %></td><td><%# Eval("PointCard_Name") %></td><td><%# Eval("PointCard_RemainingCount") %></td><td><%# Eval("PointCard_RemainingAmount") %></td><td><a href="memberpointcard_remaining_detail_list.aspx?pointcardID=<%# Eval("PointCard_ID") %>">明细</a></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        </div>
        <div id="divResult"></div>
    </form>
</body>
</html>
