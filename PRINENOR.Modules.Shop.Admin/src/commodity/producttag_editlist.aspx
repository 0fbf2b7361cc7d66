<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.commodity.producttag_editlist"
    CodeBehind="producttag_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <a href="producttag_edit.aspx">添加标签</a>
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="listTable"><tr><th>标签名称</th><th></th><th></th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><a href="producttag_edit.aspx?tagID=<%# Eval("Tag_ID") %>"><%# Eval("Tag_Name") %></a></td><td><a href="producttag_takeproducts.aspx?tagID=<%# Eval("Tag_ID") %>">商品</a></td><td><a href="producttag_takeproducts.aspx?tagID=<%# Eval("Tag_ID") %>">商品</a></td><td><a href="javascript:doCallBack('Del|<%# Eval("Tag_ID") %>$|1')">删除</a></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater></div>
        <script type="text/javascript">
            function receiveServerResult(result) {
                if (result.indexOf('<table') >= 0) { document.getElementById('divMainData').innerHTML = result; }
                else { alert(result); setTimeout(function () { doCallBack('CompletePageTo||1'); }, 0); }
            }
        </script>
    </form>
</body>
</html>
