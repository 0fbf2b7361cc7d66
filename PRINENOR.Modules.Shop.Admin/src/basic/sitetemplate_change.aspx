<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.basic.sitetemplate_change"
    CodeBehind="sitetemplate_change.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <div>当前模板：<%= ShopConfig.BizConfigInfo.Current_Template %></div>
        <asp:Repeater ID="rpMain" runat="server">
            <HeaderTemplate><table class="listTable"><tr><th></th><th>模板代码</th><th>模板名称</th></tr></HeaderTemplate>
            <ItemTemplate><tr><td><input type="radio" name="template" value="<%# Eval("Template_Code") %>" /></td><td><%# Eval("Template_Code") %></td><td><%# Eval("Template_Name") %></td></tr></ItemTemplate>
            <FooterTemplate></table></FooterTemplate>
        </asp:Repeater>
        <input type="button" value="应用模板" onclick="applyTemplate()" />
        <script type="text/javascript">
            function post(act, data) {
                var xhr = new XMLHttpRequest();
                xhr.open("POST", location.pathname + "?act=" + act, false);
                xhr.setRequestHeader("Content-Type", "application/x-www-form-urlencoded");
                xhr.send(data);
                return xhr.responseText;
            }
            function applyTemplate() {
                var r = document.getElementsByName("template"), t = "";
                for (var i = 0; i < r.length; i++) if (r[i].checked) t = r[i].value;
                var result = post("apply", "template=" + encodeURIComponent(t));
                alert(result == "ok" ? "模板已应用" : result);
                if (result == "ok") location.reload();
            }
        </script>
    </form>
</body>
</html>
