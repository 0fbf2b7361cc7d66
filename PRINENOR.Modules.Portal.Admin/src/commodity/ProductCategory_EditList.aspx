<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Portal.Admin.commodity.productcategory_editlist"
    CodeBehind="ProductCategory_EditList.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server">
            <HeaderTemplate><table class="listTable"><tr><th></th><th>ID</th><th>名称</th><th>排序</th></tr></HeaderTemplate>
            <ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Category_ID") %>" /></td><td><%# Eval("Category_ID") %></td><td><a href="ProductCategory_Edit.aspx?categoryID=<%# Eval("Category_ID") %>"><%# Eval("Category_Name") %></a></td><td><input type="hidden" name="txtCategoryID" value="<%# Eval("Category_ID") %>" /><input type="text" name="txtOrderIndex" size="3" value="<%# Eval("Order_Index") %>" /></td></tr></ItemTemplate>
            <FooterTemplate></table></FooterTemplate>
        </asp:Repeater></div>
        <input type="button" value="启用" onclick="return listAct('Enable')" /> <input type="button" value="停用" onclick="return listAct('Disable')" /> <input type="button" value="删除" onclick="return listAct('Del')" /> <input type="button" value="保存排序" onclick="return postAct('updateorderindex')" /> <a href="ProductCategory_Edit.aspx">添加</a>
        <div id="divResult"></div>
        <script type="text/javascript">
            // Act answers its actions in plain words (删除成功！, 操作完毕！...): shown, then the rows reloaded
            var listReloading = false;
            function receiveServerResult(r) {
                if (r.indexOf('ERROR|') == 0) { showResult(r.substring(6)); return; }
                var rows = r == '' || r.indexOf('<') >= 0;
                if (rows) document.getElementById('divMainData').innerHTML = r; else showResult(r);
                if (!rows && !listReloading) { listReloading = true; setTimeout(function () { ObvaLinPager_pageTo(listPage); }, 0); } else listReloading = false;
            }
        </script>
    </form>
</body>
</html>
