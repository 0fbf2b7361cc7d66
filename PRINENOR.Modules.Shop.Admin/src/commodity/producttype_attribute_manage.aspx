<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.commodity.producttype_attribute_manage"
    CodeBehind="producttype_attribute_manage.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <h4>商品类型“<%= productTypeInfo.Type_Name %>”的属性</h4>
        <div id="divAttributes"><asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="listTable"><tr><th>属性名称</th><th>属性值</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Attribute_Name") %></td><td><%# GetValueString(Convert.ToInt32(Eval("Attribute_ID"))) %></td><td><a href="producttype_attribute_edit.aspx?attributeID=<%# Eval("Attribute_ID") %>">修改</a> <a href="producttype_attributevalue_editlist.aspx?attributeID=<%# Eval("Attribute_ID") %>">属性值</a> <a href="#" onclick="return delAttribute(<%# Eval("Attribute_ID") %>)">删除</a></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater></div>
        <a href="producttype_attribute_add.aspx?productTypeID=<%= typeID %>">添加属性</a>
        <h4>规格</h4>
        <table class="listTable"><% foreach (System.Data.DataRow r in new PRINENOR.Modules.Shop.Core.Business.Commodity.ProductType().GetAttributeList(typeID, "UsageMode='2'", "Attribute_ID ASC").Rows) { %>
            <tr><td><%= r["Attribute_Name"] %></td><td><a href="producttype_spec_edit.aspx?attributeID=<%= r["Attribute_ID"] %>">修改</a> <a href="producttype_specvalue_editlist.aspx?attributeID=<%= r["Attribute_ID"] %>">规格值</a> <a href="#" onclick="return delAttribute(<%= r["Attribute_ID"] %>)">删除</a></td></tr>
        <% } %></table>
        <a href="producttype_spec_add.aspx?productTypeID=<%= typeID %>">添加规格</a> <a href="producttype_editlist.aspx">返回商品类型列表</a>
        <div id="divResult"></div>
        <asp:HiddenField ID="hfProductTypeID" runat="server" />
        <input type="hidden" id="attributeID" name="attributeID" />
        <script type="text/javascript">
            // ?act=loadData answers the type's attributes (the hidden hfProductTypeID posted)
            function loadAttributes() {
                var xhr = new XMLHttpRequest();
                xhr.open('POST', location.pathname + '?act=loadData', true);
                xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
                xhr.onload = function () { document.getElementById('divAttributes').innerHTML = xhr.responseText; };
                xhr.send('hfProductTypeID=' + encodeURIComponent(document.getElementById('hfProductTypeID').value));
            }
            window.addEventListener('load', loadAttributes);
            function delAttribute(id) {
                if (!confirm('删除？')) return false;
                document.getElementById('attributeID').value = id;
                return postAct('del', location.href);
            }
        </script>
    </form>
</body>
</html>
