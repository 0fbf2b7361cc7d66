<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.commodity.producttype_attributevalue_editlist"
    CodeBehind="producttype_attributevalue_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="listTable"><tr><th></th><th>属性值</th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Value_ID") %>" /></td><td><%# Eval("Value_Text") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater></div>
        <input type="button" value="删除" onclick="return listAct('Del')" /> <a href="producttype_attributevalue_add.aspx?attributeID=<%= Request.QueryString["attributeID"] %>">添加属性值</a>
        <div id="divResult"></div>
        <asp:HiddenField ID="hfAttributeID" runat="server" />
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
