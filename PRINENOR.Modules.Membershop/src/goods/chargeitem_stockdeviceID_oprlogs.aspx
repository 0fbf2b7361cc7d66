<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.goods.chargeitem_stockdeviceID_oprlogs"
    CodeBehind="chargeitem_stockdeviceID_oprlogs.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>设备ID操作日志</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        查询项 <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="设备ID" /><asp:ListItem Value="2" Text="操作员编码" /><asp:ListItem Value="3" Text="操作员姓名" /><asp:ListItem Value="4" Text="操作描述" /></asp:DropDownList>
        关键词 <asp:TextBox ID="txtKeyWords" runat="server" />
        日期 <asp:DropDownList ID="ddlDateRule" runat="server" />
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th>操作时间</th><th>设备ID</th><th>操作员编码</th><th>操作员姓名</th><th>操作描述</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Opr_Date") %></td><td><%# Eval("DeviceID") %></td><td><%# Eval("Operator_Code") %></td><td><%# Eval("Operator_Name") %></td><td><%# Eval("Opr_Desc") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>
