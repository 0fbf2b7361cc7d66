<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume.favitem_editlist"
    CodeBehind="favitem_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>favitem_editlist</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        关键字 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>编码</th><th>名称</th><th>单位</th><th>单价</th><th>会员折扣</th><th>排序</th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price") %></td><td><%# Eval("Member_Discount") %></td><td><%# Eval("Sort_Index") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        </div>
        <input type="button" value="删除" onclick="return listAct('Del')" />
        <a href="favitem_takeitems.aspx">选取常用项目</a> <a href="favitem_sort.aspx">排序</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
