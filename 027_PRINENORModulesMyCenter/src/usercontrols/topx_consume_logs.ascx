<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.usercontrols.topx_consume_logs" CodeBehind="topx_consume_logs.ascx.cs" %>

<asp:Repeater ID="rpMain" runat="server" OnItemDataBound="rpMain_ItemDataBound"><ItemTemplate><div class="row"><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) : Container.DataItem.ToString() %></div><asp:Repeater ID="rpItems" runat="server"><ItemTemplate><div class="row"><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) : Container.DataItem.ToString() %></div></ItemTemplate></asp:Repeater></ItemTemplate></asp:Repeater>
<asp:Label ID="lblHidden" runat="server" />
