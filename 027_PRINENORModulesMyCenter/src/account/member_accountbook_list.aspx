<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.account.member_accountbook_list"
    CodeBehind="member_accountbook_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlDateRule" runat="server" />
        <prn:TextBox ID="txtBeginDate" runat="server" />
        <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" />
        <asp:Repeater ID="rpMain" runat="server"><ItemTemplate><div class="row"><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) : Container.DataItem.ToString() %></div></ItemTemplate></asp:Repeater>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="list"></div>
        <script type="text/javascript">
            function receiveServerResult(r) { if (r.indexOf('1|') == 0 || r.indexOf('0|') == 0) { alert(r.substring(2)); doCallBack('PageTo|$|1'); } else document.getElementById('list').innerHTML = r; }
            function act(name, id) { doCallBack(name + '|' + id + '$|1'); }
            window.onload = function () { doCallBack('PageTo|$|1'); };
        </script>
    </form>
</body>
</html>
