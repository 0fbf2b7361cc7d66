<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.basic.sitetemplate_import"
    CodeBehind="sitetemplate_import.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <div>可导入的模板（/shop/temptemplates 下的目录）：</div>
        <asp:Repeater ID="rpMain" runat="server">
            <HeaderTemplate><table class="listTable"><tr><th></th><th>模板</th></tr></HeaderTemplate>
            <ItemTemplate><tr><td><input type="checkbox" name="ckb_dataItem" value="<%# Eval("Template_Code") %>" /></td><td><%# Eval("Template_Code") %></td></tr></ItemTemplate>
            <FooterTemplate></table></FooterTemplate>
        </asp:Repeater>
        <asp:Label ID="lblHidden" runat="server" />
        <input type="button" value="导入" onclick="importTemplates()" />
        <script type="text/javascript">
            function post(act, data) {
                var xhr = new XMLHttpRequest();
                xhr.open("POST", location.pathname + "?act=" + act, false);
                xhr.setRequestHeader("Content-Type", "application/x-www-form-urlencoded");
                xhr.send(data);
                return xhr.responseText;
            }
            function importTemplates() {
                var c = document.getElementsByName("ckb_dataItem"), v = [];
                for (var i = 0; i < c.length; i++) if (c[i].checked) v.push(c[i].value);
                var data = "ckb_dataItem=" + encodeURIComponent(v.join(","));
                var result = post("check", data);
                if (result != "ok") { alert(result); return; }
                result = post("import", data);
                if (result.indexOf("ok|") == 0) alert("成功导入 " + result.substring(3) + " 个模板");
                else alert(result);
                location.href = "sitetemplate_importlog.aspx";
            }
        </script>
    </form>
</body>
</html>
