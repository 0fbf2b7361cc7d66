<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.FX.Web.entry.frame_s"
    CodeBehind="frame_s.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <a href="Logout.aspx">退出</a>
        <asp:Repeater ID="rpPrivsLevel0" runat="server">
            <ItemTemplate>
                <div class="menu<%# SetPriv0Class(Container.ItemIndex) %>">
                    <h3 class="<%# SetPrivIcon(Eval("Icon").ToString()) %>"><%# Eval("PrivilegeName") %></h3>
                    <asp:Literal ID="literalSubPrivs" runat="server" />
                </div>
            </ItemTemplate>
        </asp:Repeater>
        <script type="text/javascript">function openWindow(title, url) { window.open(url, '_blank'); }</script>
    </form>
</body>
</html>
