<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.leaderquery.chargeitem_stockinsufficient_list"
    CodeBehind="chargeitem_stockinsufficient_list.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>库存不足</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        分类 <asp:DropDownList ID="ddlCategory" runat="server" OnSelectedIndexChanged="ddlCategory_SelectedIndexChanged" AutoPostBack="true" />
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>所属分类</th><th>项目代码</th><th>项目名称</th><th>当前库存</th><th>低位警戒线</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# HttpUtility.HtmlEncode(Eval("Category_Name")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Item_Code")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Item_Name")) %></td><td><%# Eval("Stock_Count") %></td><td><%# Eval("Min_Level_Number") %></td></tr></ItemTemplate><FooterTemplate></table><%= ShowNoRecordInfo() %></FooterTemplate></asp:Repeater></div>
    </form>
</body>
</html>
