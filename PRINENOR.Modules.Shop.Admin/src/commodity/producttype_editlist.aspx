<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.commodity.producttype_editlist"
    CodeBehind="producttype_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        关键字：<asp:TextBox ID="txtKeyWords" runat="server" /> <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="listTable"><tr><th></th><th>类型名称</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Type_ID") %>" /></td><td><a href="producttype_edit.aspx?typeID=<%# Eval("Type_ID") %>"><%# Eval("Type_Name") %></a></td><td><a href="producttype_attribute_manage.aspx?typeID=<%# Eval("Type_ID") %>">属性与规格</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater></div>
        <input type="button" value="删除" onclick="return listAct('Del')" /> <a href="producttype_edit.aspx">添加商品类型</a>
        <div id="divResult"></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <script type="text/javascript">
            // Act answers its actions in plain words (删除成功！...): shown, then the rows reloaded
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
