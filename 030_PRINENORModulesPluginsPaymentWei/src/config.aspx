<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Plugins.Payment.Weixin_.config"
    CodeBehind="config.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <prn:TextBox ID="txtAppID" runat="server" />
        <prn:TextBox ID="txtAppSecret" runat="server" />
        <prn:TextBox ID="txtMerchantID" runat="server" />
        <prn:TextBox ID="txtAPIKey" runat="server" />
        <prn:TextBox ID="txtSSLCertPath" runat="server" />
        <prn:TextBox ID="txtSSLCertPassword" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <input type="button" id="btnSave" value="保存" onclick="saveForm()" />
        <span id="saveResult"></span>
        <script type="text/javascript">
            // 表单以 ?act=save 提交，页面回答 ok（或 ok|单号）或错误信息
            function saveForm() {
                var form = document.getElementById("Form1"), data = [];
                for (var i = 0; i < form.elements.length; i++) {
                    var el = form.elements[i];
                    if (el.name && el.name.indexOf("__") != 0 && el.type != "button") data.push(encodeURIComponent(el.name) + "=" + encodeURIComponent(el.value));
                }
                var xhr = new XMLHttpRequest();
                xhr.open("POST", window.location.pathname + "?act=save" + (window.location.search ? "&" + window.location.search.substring(1) : ""), true);
                xhr.setRequestHeader("Content-Type", "application/x-www-form-urlencoded");
                xhr.onreadystatechange = function () {
                    if (xhr.readyState == 4) document.getElementById("saveResult").innerHTML = xhr.responseText.indexOf("ok") == 0 ? "保存成功" : xhr.responseText.replace(/^01\|/, "");
                };
                xhr.send(data.join("&"));
            }
        </script>
    </form>
</body>
</html>
