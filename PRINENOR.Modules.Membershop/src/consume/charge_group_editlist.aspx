<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume.charge_group_editlist"
    CodeBehind="charge_group_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>charge_group_editlist</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        关键字 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>组合名称</th><th>助记码</th><th>金额</th><th>备注</th><th>创建日期</th><th>操作员</th><th>状态</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Group_Name") %></td><td><%# Eval("Input_Code") %></td><td><%# Eval("Costs") %></td><td><%# Eval("Remark") %></td><td><%# Eval("Create_Date") %></td><td><%# Eval("Operator_Name") %></td><td><%# Eval("Status") %></td><td><a href="charge_group_edit.aspx?rid=<%# Eval("RID") %>">修改</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <input type="button" value="删除" onclick="return listAct('Del')" />
        <input type="button" value="启用" onclick="return listAct('Enable')" />
        <input type="button" value="停用" onclick="return listAct('Disable')" />
        <a href="charge_group_edit.aspx">添加组套</a> <a href="charge_group_sort.aspx">排序</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
