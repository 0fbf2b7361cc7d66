<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Portal.Admin.basic.productimage_config"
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
        小图尺寸（宽×高）：<prn:TextBox ID="txtProductImageSSize" runat="server" /><br />
        中图尺寸：<prn:TextBox ID="txtProductImageMSize" runat="server" /><br />
        大图尺寸：<prn:TextBox ID="txtProductImageLSize" runat="server" /><br />
        图片水印：<asp:DropDownList ID="ddlProductImageWatermarkEnabled" runat="server"><asp:ListItem Value="0" Text="不加水印" /><asp:ListItem Value="1" Text="加水印" /></asp:DropDownList><br />
        水印类型：<asp:DropDownList ID="ddlProductImageWatermarkType" runat="server"><asp:ListItem Value="1" Text="文字水印" /><asp:ListItem Value="2" Text="图片水印" /></asp:DropDownList><br />
        水印文字：<prn:TextBox ID="txtProductImageWatermarkText" runat="server" /><br />
        水印图片：<prn:TextBox ID="txtProductImageWatermarkSrcImage" runat="server" /> <a href="productimage_config_uploadwatermarkimage.aspx" target="_blank" rel="opener">上传水印图片</a><br />
        文字大小：<asp:DropDownList ID="ddlProductImageWatermarkTextSize" runat="server"><asp:ListItem Value="12" Text="12" /><asp:ListItem Value="14" Text="14" /><asp:ListItem Value="16" Text="16" /><asp:ListItem Value="18" Text="18" /><asp:ListItem Value="20" Text="20" /><asp:ListItem Value="24" Text="24" /><asp:ListItem Value="28" Text="28" /><asp:ListItem Value="32" Text="32" /></asp:DropDownList><br />
        文字颜色：<prn:TextBox ID="txtProductImageWatermarkTextColor" runat="server" /><br />
        字体：<asp:DropDownList ID="ddlProductImageWatermarkFontFamily" runat="server"><asp:ListItem Value="sans-serif" Text="sans-serif" /><asp:ListItem Value="serif" Text="serif" /><asp:ListItem Value="monospace" Text="monospace" /></asp:DropDownList><br />
        水印位置：<asp:DropDownList ID="ddlProductImageWatermarkPosition" runat="server"><asp:ListItem Value="1" Text="上" /><asp:ListItem Value="2" Text="左" /><asp:ListItem Value="3" Text="右" /><asp:ListItem Value="4" Text="下" /><asp:ListItem Value="5" Text="中心" /></asp:DropDownList><br />
        透明度：<asp:DropDownList ID="ddlProductImageWatermarkOpacity" runat="server"><asp:ListItem Value="10" Text="10%" /><asp:ListItem Value="20" Text="20%" /><asp:ListItem Value="30" Text="30%" /><asp:ListItem Value="40" Text="40%" /><asp:ListItem Value="50" Text="50%" /><asp:ListItem Value="60" Text="60%" /><asp:ListItem Value="70" Text="70%" /><asp:ListItem Value="80" Text="80%" /><asp:ListItem Value="90" Text="90%" /><asp:ListItem Value="100" Text="100%" /></asp:DropDownList><br />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="保存" onclick="return postAct('<%= "save" %>')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
