<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.MakeQRCode" CodeBehind="MakeQRCode.cs" %>
