<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.gift.uc_gift_book" CodeBehind="uc_gift_book.ascx.cs" %>

<asp:Repeater ID="rpGiftCategory" runat="server" OnItemDataBound="rpGiftCategory_ItemDataBound"><HeaderTemplate><table></HeaderTemplate><ItemTemplate><tr><td><%# string.Join("</td><td>", System.Array.ConvertAll(((System.Data.DataRowView)Container.DataItem).Row.ItemArray, v => HttpUtility.HtmlEncode(System.Convert.ToString(v)))) %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
