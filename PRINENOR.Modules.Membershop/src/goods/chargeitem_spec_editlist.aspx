<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.goods.chargeitem_spec_editlist"
    CodeBehind="chargeitem_spec_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>项目规格</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>规格编号</th><th>规格项</th><th>规格价格</th><th>排序</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Spec_Code") %></td><td><%# Eval("Spec_Value") %></td><td><%# Eval("Spec_Price") %></td><td><%# Eval("Order_Index") %></td><td><a href="../basic/chargeitem_spec_edit.aspx?itemID=<%# Eval("ItemID") %>&amp;RID=<%# Eval("RID") %>">编辑</a></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfItemID" runat="server" />
        <input type="button" value="删除选中规格" onclick="return listAct('Del')" /> <a href="../basic/chargeitem_spec_edit.aspx?itemID=<%= hfItemID.Value %>">新增规格</a> <a href="chargeitem_edit.aspx?RID=<%= hfItemID.Value %>">返回项目</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
