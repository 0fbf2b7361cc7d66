<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.usercontrols.topx_appointment_logs" CodeBehind="topx_appointment_logs.ascx.cs" %>

<asp:Repeater ID="rpMain" runat="server"><ItemTemplate><div class="row"><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) : Container.DataItem.ToString() %></div></ItemTemplate></asp:Repeater>
<asp:Label ID="lblHidden" runat="server" />
