<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.commodity.product_review_editlist"
    CodeBehind="product_review_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <h3><%= productInfo.Product_Name %> 的评论</h3>
        <asp:DropDownList ID="ddlSearchField" runat="server">
            <asp:ListItem Value="1" Text="会员编号" />
            <asp:ListItem Value="2" Text="会员名称" />
            <asp:ListItem Value="3" Text="评论内容" />
        </asp:DropDownList>
        <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="listTable"><tr><th></th><th>会员</th><th>评分</th><th>评论内容</th><th>评论时间</th><th>状态</th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="ckbItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Member_Name") %></td><td><%# Eval("Product_Stars") %></td><td><%# Eval("Reviewed_Content") %></td><td><%# Eval("Reviewed_Date") %></td><td><%# Eval("Status") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
    </form>
</body>
</html>
