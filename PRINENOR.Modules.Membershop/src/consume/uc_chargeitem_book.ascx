<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume.uc_chargeitem_book" CodeBehind="uc_chargeitem_book.ascx.cs" %>

<asp:Repeater ID="rpChargeItemCategory" runat="server" OnItemDataBound="rpChargeItemCategory_ItemDataBound"><ItemTemplate></ItemTemplate></asp:Repeater>
