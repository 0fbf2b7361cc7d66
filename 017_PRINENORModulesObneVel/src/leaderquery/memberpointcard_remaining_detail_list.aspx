<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.leaderquery.memberpointcard_remaining_detail_list"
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
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><td><%# string.Join("</td><td>", System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.Data.DataColumn>(((((System.Web.UI.WebControls.Repeater)Container.Parent).DataSource as System.Data.DataTable) ?? ((System.Data.DataView)((System.Web.UI.WebControls.Repeater)Container.Parent).DataSource).Table).Columns), c => c.ColumnName))) %></td></tr></HeaderTemplate><ItemTemplate><tr><td><%# string.Join("</td><td>", System.Array.ConvertAll(((System.Data.DataRowView)Container.DataItem).Row.ItemArray, v => HttpUtility.HtmlEncode(System.Convert.ToString(v)))) %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %><%= ShowNoRecordInfo() %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
    </form>
</body>
</html>
