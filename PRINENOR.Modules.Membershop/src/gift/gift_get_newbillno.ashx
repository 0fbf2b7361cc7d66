<%@ WebHandler Language="C#" Class="PRINENOR.Modules.Membershop.gift.gift_get_newbillno" CodeBehind="gift_get_newbillno.ashx.cs" %>
