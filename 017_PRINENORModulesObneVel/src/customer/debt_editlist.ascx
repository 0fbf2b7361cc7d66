<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.customer.debt_editlist" CodeBehind="debt_editlist.ascx.cs" %>

