<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.FX.Web.userpreferences.topestmenu_takemenuitems"
    CodeBehind="topestmenu_takemenuitems.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlCategory" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCategory_SelectedIndexChanged" />
        <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" />
        <asp:Repeater ID="myRepeater" runat="server">
            <HeaderTemplate><table class="listTable"></HeaderTemplate>
            <ItemTemplate><tr><td><%# Eval("PrivilegeID") %></td><td><%# Eval("PrivilegeName") %></td><td><%# Eval("PrivilegeDesc") %></td><td><%# Eval("DefaultPageURL") %></td></tr></ItemTemplate>
            <FooterTemplate></table></FooterTemplate>
        </asp:Repeater>
        <div id="divMainData"></div>
        <script type="text/javascript">
            function receiveServerResult(result) { document.getElementById('divMainData').innerHTML = result; }
            window.onload = function () { doCallBack('PageTo||1'); };
        </script>
    </form>
</body>
</html>
