<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.basic.articleimage_config"
    CodeBehind="articleimage_config.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <table>
            <tr><td>小图尺寸：</td><td><prn:TextBox ID="txtArticleImageSSize" runat="server" /></td></tr>
            <tr><td>中图尺寸：</td><td><prn:TextBox ID="txtArticleImageMSize" runat="server" /></td></tr>
            <tr><td>大图尺寸：</td><td><prn:TextBox ID="txtArticleImageLSize" runat="server" /></td></tr>
            <tr><td>图片水印：</td><td><asp:DropDownList ID="ddlArticleImageWatermarkEnabled" runat="server"><asp:ListItem Value="1" Text="启用" /><asp:ListItem Value="0" Text="不启用" /></asp:DropDownList></td></tr>
            <tr><td>水印类型：</td><td><asp:DropDownList ID="ddlArticleImageWatermarkType" runat="server"><asp:ListItem Value="1" Text="文字" /><asp:ListItem Value="2" Text="图片" /></asp:DropDownList></td></tr>
            <tr><td>水印文字：</td><td><prn:TextBox ID="txtArticleImageWatermarkText" runat="server" /></td></tr>
            <tr><td>水印图片：</td><td><prn:TextBox ID="txtArticleImageWatermarkSrcImage" runat="server" /> <a href="articleimage_config_uploadwatermarkimage.aspx" target="_blank" rel="opener">上传</a></td></tr>
            <tr><td>文字大小：</td><td><asp:DropDownList ID="ddlArticleImageWatermarkTextSize" runat="server"><asp:ListItem Value="12" Text="12" /><asp:ListItem Value="14" Text="14" /><asp:ListItem Value="16" Text="16" /><asp:ListItem Value="18" Text="18" /><asp:ListItem Value="20" Text="20" /><asp:ListItem Value="24" Text="24" /><asp:ListItem Value="28" Text="28" /><asp:ListItem Value="32" Text="32" /></asp:DropDownList></td></tr>
            <tr><td>文字颜色：</td><td><prn:TextBox ID="txtArticleImageWatermarkTextColor" runat="server" /></td></tr>
            <tr><td>文字字体：</td><td><asp:DropDownList ID="ddlArticleImageWatermarkFontFamily" runat="server"><asp:ListItem Value="Arial" Text="Arial" /><asp:ListItem Value="宋体" Text="宋体" /><asp:ListItem Value="黑体" Text="黑体" /><asp:ListItem Value="微软雅黑" Text="微软雅黑" /></asp:DropDownList></td></tr>
            <tr><td>水印位置：</td><td><asp:DropDownList ID="ddlArticleImageWatermarkPosition" runat="server"><asp:ListItem Value="1" Text="左上" /><asp:ListItem Value="2" Text="中上" /><asp:ListItem Value="3" Text="右上" /><asp:ListItem Value="4" Text="左中" /><asp:ListItem Value="5" Text="正中" /><asp:ListItem Value="6" Text="右中" /><asp:ListItem Value="7" Text="左下" /><asp:ListItem Value="8" Text="中下" /><asp:ListItem Value="9" Text="右下" /></asp:DropDownList></td></tr>
            <tr><td>水印透明度：</td><td><asp:DropDownList ID="ddlArticleImageWatermarkOpacity" runat="server"><asp:ListItem Value="10" Text="10%" /><asp:ListItem Value="20" Text="20%" /><asp:ListItem Value="30" Text="30%" /><asp:ListItem Value="40" Text="40%" /><asp:ListItem Value="50" Text="50%" /><asp:ListItem Value="60" Text="60%" /><asp:ListItem Value="70" Text="70%" /><asp:ListItem Value="80" Text="80%" /><asp:ListItem Value="90" Text="90%" /><asp:ListItem Value="100" Text="100%" /></asp:DropDownList></td></tr>
        </table>
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="保存" onclick="savePage('save')" />
        <script type="text/javascript">
            // add or update by whether the page holds a key (hfKey)
            function savePage(act) { var key = document.getElementById('hfKey'); return postAct(act || (key && key.value ? 'update' : 'add')); }
        </script>
    </form>
</body>
</html>
