<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.commodity.producttag_takeproducts"
    CodeBehind="producttag_takeproducts.aspx.cs" %>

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
        <div>标签：<%= tagInfo.Tag_Name %></div>
        <asp:DropDownList ID="ddlCategories" runat="server" OnSelectedIndexChanged="ddlCategories_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlStatus" runat="server" OnSelectedIndexChanged="ddlStatus_SelectedIndexChanged" AutoPostBack="true" />
        <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="listTable"><tr><th></th><th>商品名称</th><th>商品状态</th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="ckb_dataItem" value="<%# Eval("Product_ID") %>" /></td><td><%# Eval("Product_Name") %></td><td><%# PRINENOR.Modules.Shop.Core.Enums.Product.Converter.StatusConverter.Convert_Value_ToText(Eval("Status").ToString(), true) %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater></div>
        <input type="button" value="加入标签" onclick="addProducts(checkedIDs())" />
        <input type="button" value="全部加入标签" onclick="addAll()" />
        <input type="button" value="移出标签" onclick="doCallBack('Remove|' + checkedIDs() + '$|1')" />
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfTagID" runat="server" />
        <script type="text/javascript">
            function receiveServerResult(result) {
                if (result.indexOf('<table') >= 0) { document.getElementById('divMainData').innerHTML = result; }
                else { alert(result); setTimeout(function () { doCallBack('CompletePageTo||1'); }, 0); }
            }
            function checkedIDs() {
                var c = document.getElementsByName('ckb_dataItem'), v = [];
                for (var i = 0; i < c.length; i++) if (c[i].checked) v.push(c[i].value);
                return v.join(',');
            }
            function post(act, data) {
                var xhr = new XMLHttpRequest();
                xhr.open('POST', location.pathname + location.search + (location.search ? '&' : '?') + 'act=' + act, false);
                xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
                xhr.send(data);
                return xhr.responseText;
            }
            function addProducts(ids) {
                var result = post('add', 'tagID=' + document.getElementById('hfTagID').value + '&keyString=' + encodeURIComponent(ids));
                alert(result == 'ok' ? '已加入标签' : result);
            }
            function addAll() {
                var f = document.forms[0], parts = [];
                for (var i = 0; i < f.elements.length; i++) {
                    var e = f.elements[i];
                    if (e.name && e.type != 'checkbox' && e.type != 'button' && e.type != 'submit') parts.push(encodeURIComponent(e.name) + '=' + encodeURIComponent(e.value));
                }
                var ids = post('get', parts.join('&'));
                if (ids.indexOf('01|') == 0) { alert(ids); return; }
                addProducts(ids);
            }
        </script>
    </form>
</body>
</html>
