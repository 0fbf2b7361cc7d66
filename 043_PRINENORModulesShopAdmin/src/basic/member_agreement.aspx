<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.basic.member_agreement"
    CodeBehind="member_agreement.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <div>会员注册协议：</div>
        <textarea id="txtContent" name="txtContent" rows="20" cols="100"><%= Server.HtmlEncode(content) %></textarea>
        <input type="button" value="保存" onclick="savePage('save')" />
        <script type="text/javascript">
            function savePage(act) {
                var f = document.forms[0], parts = [];
                for (var i = 0; i < f.elements.length; i++) {
                    var e = f.elements[i];
                    if (!e.name || e.name.indexOf("__") == 0 || ((e.type == "radio" || e.type == "checkbox") && !e.checked)) continue;
                    parts.push(encodeURIComponent(e.name) + "=" + encodeURIComponent(e.value));
                }
                var key = document.getElementById("hfKey");
                if (!act) act = key && key.value ? "update" : "add";
                var xhr = new XMLHttpRequest();
                xhr.open("POST", location.pathname + "?act=" + act, false);
                xhr.setRequestHeader("Content-Type", "application/x-www-form-urlencoded");
                xhr.send(parts.join("&"));
                alert(xhr.responseText == "ok" || xhr.responseText.indexOf("ok|") == 0 ? "保存成功" : xhr.responseText);
            }
        </script>
    </form>
</body>
</html>
