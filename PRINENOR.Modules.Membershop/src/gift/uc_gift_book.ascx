<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.gift.uc_gift_book" CodeBehind="uc_gift_book.ascx.cs" %>

<asp:Repeater ID="rpGiftCategory" runat="server" OnItemDataBound="rpGiftCategory_ItemDataBound"><ItemTemplate></ItemTemplate></asp:Repeater>
