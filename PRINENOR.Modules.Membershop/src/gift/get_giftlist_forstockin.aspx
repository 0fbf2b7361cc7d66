<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.gift.get_giftlist_forstockin"
    CodeBehind="get_giftlist_forstockin.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlCategory" runat="server" OnSelectedIndexChanged="ddlCategory_SelectedIndexChanged" AutoPostBack="true" />
        <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" />
        <asp:Button ID="btnClear" runat="server" OnClick="btnClear_Click" />
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>所属分类</th><th>礼品编码</th><th>礼品名称</th><th>单位</th><th>进价</th><th>兑换分值</th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Item_Code") %>" /></td><td><%# Eval("Category_Name") %></td><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Purchase_Price") %></td><td><%# Eval("Cost_Points") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
    </form>
</body>
</html>
