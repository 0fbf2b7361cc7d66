<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.basic.productimage_config"
    CodeBehind="productimage_config.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <prn:TextBox ID="txtProductImageSSize" runat="server" />
        <prn:TextBox ID="txtProductImageMSize" runat="server" />
        <prn:TextBox ID="txtProductImageLSize" runat="server" />
        <asp:DropDownList ID="ddlProductImageWatermarkEnabled" runat="server" />
        <asp:DropDownList ID="ddlProductImageWatermarkType" runat="server" />
        <prn:TextBox ID="txtProductImageWatermarkText" runat="server" />
        <prn:TextBox ID="txtProductImageWatermarkSrcImage" runat="server" />
        <asp:DropDownList ID="ddlProductImageWatermarkTextSize" runat="server" />
        <prn:TextBox ID="txtProductImageWatermarkTextColor" runat="server" />
        <asp:DropDownList ID="ddlProductImageWatermarkFontFamily" runat="server" />
        <asp:DropDownList ID="ddlProductImageWatermarkPosition" runat="server" />
        <asp:DropDownList ID="ddlProductImageWatermarkOpacity" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
    </form>
</body>
</html>
