<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.sms_interface_config"
    CodeBehind="sms_interface_config.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>短信接口</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        接口 <asp:DropDownList ID="ddlInterfaces" runat="server" onchange="document.getElementById('hfInterfaceID').value = this.value" />
        <input type="hidden" id="hfInterfaceID" name="hfInterfaceID" value="<%= HttpUtility.HtmlAttributeEncode(SMSInterfaceInfo.Interface_ID) %>" />
        <input type="button" value="保存" onclick="return postAct('save', location.href)" />
        <div>在用接口：<%= SMSInterfaceInfo.Interface_Name %></div>
        <% System.Data.DataTable interfaces = ddlInterfaces.DataSource as System.Data.DataTable; if (interfaces != null) foreach (System.Data.DataRow r in interfaces.Rows) if (r["Interface_ConfigPage_URL"].ToString() != "") { %>
        <div><a href="<%= r["Interface_ConfigPage_URL"] %>"><%= r["Interface_Name"] %> 设置</a></div>
        <% } %>
        <script type="text/javascript">
            // the plugin in use shown as chosen
            window.addEventListener('load', function () { var v = document.getElementById('hfInterfaceID').value; if (v) document.getElementById('ddlInterfaces').value = v; });
        </script>
        <div id="divResult"></div>
    </form>
</body>
</html>
