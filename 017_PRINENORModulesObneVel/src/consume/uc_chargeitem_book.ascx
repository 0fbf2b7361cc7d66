<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.consume.uc_chargeitem_book" CodeBehind="uc_chargeitem_book.ascx.cs" %>

<asp:Repeater ID="rpChargeItemCategory" runat="server" OnItemDataBound="rpChargeItemCategory_ItemDataBound"><HeaderTemplate><table></HeaderTemplate><ItemTemplate><tr><td><%# string.Join("</td><td>", System.Array.ConvertAll(((System.Data.DataRowView)Container.DataItem).Row.ItemArray, v => HttpUtility.HtmlEncode(System.Convert.ToString(v)))) %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
