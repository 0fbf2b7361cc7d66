<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.help"
    CodeBehind="help.aspx.cs" %>
<%@ Register Src="usercontrols/biz/shop_help.ascx" TagName="shop_help" TagPrefix="uc" %>
<%@ Register Src="usercontrols/library/ControlBase/Article_Info.ascx" TagName="Article_Info" TagPrefix="uc" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title>帮助中心</title>
</head>
<body>
    <form id="form1" runat="server">
        <div class="helpMenu"><uc:shop_help ID="shop_help1" runat="server" /></div>
        <div class="helpContent"><uc:Article_Info ID="article_info1" runat="server" UpdateHits="true" /></div>
    </form>
</body>
</html>
