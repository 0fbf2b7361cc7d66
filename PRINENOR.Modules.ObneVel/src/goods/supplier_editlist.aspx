<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.goods.supplier_editlist"
    CodeBehind="supplier_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>供应商</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="名称" /><asp:ListItem Value="2" Text="代码" /></asp:DropDownList>
        <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><td></td><td>代码</td><td>名称</td><td>输入码</td><td>状态</td><td></td></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Supplier_Code") %>" /></td><td><%# Eval("Supplier_Code") %></td><td><%# Eval("Supplier_Name") %></td><td><%# Eval("Input_Code") %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.DictDataStatusConverter.Convert_Value_ToText(Eval("Status").ToString()) %></td><td><a href="supplier_edit.aspx?suppliercode=<%# Eval("Supplier_Code") %>">修改</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %><%= ShowNoRecordInfo() %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <input type="button" value="启用" onclick="return listAct('Enable')" /> <input type="button" value="停用" onclick="return listAct('Disable')" /> <input type="button" value="删除" onclick="return listAct('Del')" />
        <a href="supplier_edit.aspx">添加供应商</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
