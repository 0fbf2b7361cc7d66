<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.FX.Web.admin.tools.database_backup_editlist"
    CodeBehind="database_backup_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="Operator_Code" /><asp:ListItem Value="2" Text="Operator_Name" /></asp:DropDownList>
        <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:DropDownList ID="ddlDateRule" runat="server" />
        <prn:TextBox ID="txtBeginDate" runat="server" />
        <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" />
        <asp:Repeater ID="myRepeater" runat="server">
            <HeaderTemplate><table class="listTable"></HeaderTemplate>
            <ItemTemplate><tr><td><%# Eval("RID") %></td><td><%# Eval("Backup_Name") %></td><td><%# Eval("Backup_Length") %></td><td><%# Eval("Backup_Date") %></td><td><%# Eval("Operator_Name") %></td></tr></ItemTemplate>
            <FooterTemplate></table></FooterTemplate>
        </asp:Repeater>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divMainData"></div>
        <script type="text/javascript">
            function receiveServerResult(result) { document.getElementById('divMainData').innerHTML = result; }
            window.onload = function () { doCallBack('PageTo||1'); };
        </script>
    </form>
</body>
</html>
