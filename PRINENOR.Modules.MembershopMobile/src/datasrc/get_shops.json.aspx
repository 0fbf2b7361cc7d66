<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.datasrc.get_shops_json"
    CodeBehind="get_shops.json.aspx.cs" %>{"total":<%= totalCount %>,"rows":[<asp:Repeater ID="rpMain" runat="server"><ItemTemplate>{"code":"<%# Eval("Shop_Code") %>","name":"<%# Eval("Shop_Name") %>"}</ItemTemplate><SeparatorTemplate>,</SeparatorTemplate></asp:Repeater>]}
