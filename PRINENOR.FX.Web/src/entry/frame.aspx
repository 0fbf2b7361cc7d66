<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.FX.Web.entry.frame"
    CodeBehind="frame.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <a href="Logout.aspx">退出</a>
        <asp:Repeater ID="rpModules" runat="server">
            <ItemTemplate><span class="topestMenuContent<%# SetModuleClass(Container.ItemIndex) %>"><%# Eval("ModuleName") %></span></ItemTemplate>
        </asp:Repeater>
        <asp:Repeater ID="rpModules2" runat="server" OnItemDataBound="rpModules2_ItemDataBound">
            <ItemTemplate>
                <asp:Repeater ID="rpPrivsLevel0" runat="server">
                    <ItemTemplate>
                        <h3 class="<%# SetPriv0Class(Container.ItemIndex) %>"><%# Eval("PrivilegeName") %></h3>
                        <asp:Repeater ID="rpPrivsLevel1" runat="server">
                            <ItemTemplate><a href="<%# Eval("DefaultPageURL") %>" title="<%# Eval("PrivilegeDesc") %>" target="_blank"><%# Eval("PrivilegeName") %></a></ItemTemplate>
                        </asp:Repeater>
                    </ItemTemplate>
                </asp:Repeater>
            </ItemTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
