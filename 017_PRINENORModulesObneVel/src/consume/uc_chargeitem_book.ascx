<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.consume.uc_chargeitem_book" CodeBehind="uc_chargeitem_book.ascx.cs" %>

