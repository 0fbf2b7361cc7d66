<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.goods.chargeitem_stocktaking_takeitem"
    CodeBehind="chargeitem_stocktaking_takeitem.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>添加盘点项目</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        类型 <asp:DropDownList ID="ddlItemType" runat="server" OnSelectedIndexChanged="ddlItemType_SelectedIndexChanged" AutoPostBack="true" />
        分类 <asp:DropDownList ID="ddlCategory" runat="server" OnSelectedIndexChanged="ddlCategory_SelectedIndexChanged" AutoPostBack="true" />
        查询项 <asp:DropDownList ID="ddlSearchField" runat="server" ><asp:ListItem Value="1" Text="项目名称" /><asp:ListItem Value="2" Text="项目编码" /></asp:DropDownList>
        关键词 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>编码</th><th>名称</th><th>规格</th><th>单位</th><th>库存数量</th><th>库存状态</th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Item_Code") %>" /></td><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Item_Spec") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Stock_Count") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.StockManage.StockStatusConverter.Convert_Value_ToText(Eval("Stock_Status").ToString(), true) %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        添加方式 <asp:RadioButtonList ID="rbnTakeOption" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="选中的项目" Selected="True" /><asp:ListItem Value="2" Text="查询到的全部项目" /></asp:RadioButtonList>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfShopCode" runat="server" />
        <asp:HiddenField ID="hfStockBillID" runat="server" />
        <asp:HiddenField ID="hfSQLCondition" runat="server" />
        <asp:HiddenField ID="hfKeyIDStorage" runat="server" />
        <input type="button" value="添加到盘点单" onclick="return addTaken()" /> <a href="chargeitem_stocktaking_step2.aspx?rid=<%= hfStockBillID.Value %>">返回</a>
        <div id="divResult"></div>
        <script type="text/javascript">
            // add reads the list's condition from the page's view state, so this post carries the page's state too (postActState)
            function addTaken() {
                document.getElementById('hfKeyIDStorage').value = checkedIds();
                return postActState('add');
            }
        </script>
    </form>
</body>
</html>
