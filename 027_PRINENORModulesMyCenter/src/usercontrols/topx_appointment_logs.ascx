<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.usercontrols.topx_appointment_logs" CodeBehind="topx_appointment_logs.ascx.cs" %>

<asp:Repeater ID="rpMain" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
<asp:Label ID="lblHidden" runat="server" />
