<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.basic.shop_editlist"
    CodeBehind="shop_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>门店</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <a href="shop_edit.aspx">新增门店</a>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlShopStatus" runat="server" OnSelectedIndexChanged="ddlShopStatus_SelectedIndexChanged" AutoPostBack="true" />
        关键字 关键字 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>门店代码</th><th>门店名称</th><th>电话</th><th>地址</th><th>状态</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><%# HttpUtility.HtmlEncode(Eval("Shop_Code")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Shop_Name")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Shop_Phone")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Shop_Address")) %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.ShopStatusConverter.Convert_Value_ToText(Eval("Status").ToString()) %></td><td><input type="checkbox" name="chkItem" value="<%# Eval("Shop_Code") %>" /> <a href="shop_edit.aspx?shopcode=<%# Eval("Shop_Code") %>">修改</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <input type="button" value="启用" onclick="return listAct('Enable')" />
        <input type="button" value="停用" onclick="return listAct('Disable')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
