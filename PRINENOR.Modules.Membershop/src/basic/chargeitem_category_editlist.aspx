<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.chargeitem_category_editlist"
    CodeBehind="chargeitem_category_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>项目分类</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>分类代码</th><th>分类名称</th><th>排序</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Category_Code") %>" /></td><td><%# Eval("Category_Code") %></td><td><%# Eval("Category_Name") %></td><td><input type="hidden" name="hfCategoryCode" value="<%# Eval("Category_Code") %>" />排序 <input type="text" name="txtOrderIndex" size="4" value="<%# Eval("Order_Index") %>" /></td><td><a href="chargeitem_category_edit.aspx?categoryCode=<%# Eval("Category_Code") %>">修改</a> <a href="chargeitem_subcategory_edit.aspx?parentCode=<%# Eval("Category_Code") %>">添加子分类</a></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        </div>
        <input type="button" value="删除" onclick="return listAct('Del')" />
        <input type="button" value="启用" onclick="return listAct('Enable')" />
        <input type="button" value="停用" onclick="return listAct('Disable')" />
        <input type="button" value="保存排序" onclick="return postAct('updateorderindex')" /> <a href="chargeitem_category_edit.aspx">添加分类</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
