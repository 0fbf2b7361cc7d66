<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.producttype_spec_manage"
    CodeBehind="producttype_spec_manage.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>商品类型规格</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <div id="divSpecs">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>规格名称</th><th>可选值</th><th>排序</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Spec_ID") %>" /></td><td><%# Eval("Spec_Name") %></td><td><%# Eval("Spec_Values") %></td><td><%# Eval("Order_Index") %></td><td><a href="producttype_spec_edit.aspx?typeID=<%# Request.QueryString["typeID"] %>&amp;specID=<%# Eval("Spec_ID") %>">修改</a></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfProductTypeID" runat="server" />
        <input type="hidden" id="specID" name="specID" />
        <input type="button" value="删除" onclick="document.getElementById('specID').value = checkedIds(); postAct('del'); setTimeout(loadSpecs, 500); return false;" />
        <a href="producttype_spec_edit.aspx?typeID=<%= HttpUtility.UrlEncode(Request.QueryString["typeID"]) %>">添加规格</a>
        <script type="text/javascript">
            // the type's specs (act loadData, the rows of rpMain)
            function loadSpecs() {
                var xhr = new XMLHttpRequest();
                xhr.open('POST', location.pathname + location.search.replace(/&?act=[^&]*/, '') + (location.search ? '&' : '?') + 'act=loadData', true);
                xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
                xhr.onload = function () { document.getElementById('divSpecs').innerHTML = xhr.responseText; };
                xhr.send('hfProductTypeID=' + encodeURIComponent(document.getElementById('hfProductTypeID').value));
            }
            window.addEventListener('load', loadSpecs);
        </script>
        <div id="divResult"></div>
    </form>
</body>
</html>
