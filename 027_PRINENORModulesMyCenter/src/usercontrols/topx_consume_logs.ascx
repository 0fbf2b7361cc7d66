<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.usercontrols.topx_consume_logs" CodeBehind="topx_consume_logs.ascx.cs" %>

<asp:Repeater ID="rpMain" runat="server" OnItemDataBound="rpMain_ItemDataBound"><ItemTemplate></ItemTemplate></asp:Repeater>
<asp:Label ID="lblHidden" runat="server" />
