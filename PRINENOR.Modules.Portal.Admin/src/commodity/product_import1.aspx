<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Portal.Admin.commodity.product_import1"
    CodeBehind="product_import1.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlItemType" runat="server" OnSelectedIndexChanged="ddlItemType_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlCategory" runat="server" OnSelectedIndexChanged="ddlCategory_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="项目名称" /><asp:ListItem Value="2" Text="项目代码" /></asp:DropDownList>
        关键字：<asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server">
            <HeaderTemplate><table class="listTable"><tr><th></th><th>项目代码</th><th>项目名称</th><th>单价</th></tr></HeaderTemplate>
            <ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Item_Code") %>" /></td><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Price") %></td></tr></ItemTemplate>
            <FooterTemplate></table><%= pageInfo %></FooterTemplate>
        </asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfSQLCondition" runat="server" />
        <input type="hidden" id="keyString" name="keyString" />
        <label><input type="radio" name="takeOption" value="1" checked="checked" />导入选中的项目</label>
        <label><input type="radio" name="takeOption" value="2" />导入选中的项目到分类</label>
        目标分类：<asp:DropDownList ID="ddlPortalProductCategories" runat="server" />
        <input type="hidden" id="targetCategoryID" name="targetCategoryID" />
        <input type="button" value="导入" onclick="return importItems()" /> <a href="product_importlog1.aspx">导入记录</a>
        <div id="divResult"></div>
        <h4>门户商品</h4>
        <table class="listTable"><% foreach (System.Data.DataRow r in new PRINENOR.Modules.Portal.Core.Business.Commodity.Product().GetDataList("1>0", "Product_ID DESC").Rows) { %>
            <tr><td><%= r["Product_Code"] %></td><td><%= r["Product_Name"] %></td><td><a href="product_image_editlist.aspx?productID=<%= r["Product_ID"] %>">图片</a></td></tr>
        <% } %></table>
        <script type="text/javascript">
            // the checked items' codes go as keyString, the chosen category as targetCategoryID
            function importItems() {
                document.getElementById('keyString').value = checkedIds();
                document.getElementById('targetCategoryID').value = document.getElementById('ddlPortalProductCategories').value;
                return postAct('add');
            }
        </script>
    </form>
</body>
</html>
