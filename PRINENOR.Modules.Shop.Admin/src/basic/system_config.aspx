<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.basic.system_config"
    CodeBehind="system_config.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        商城名称：<prn:TextBox ID="txtShopName" runat="server" /><br />
        联系电话：<prn:TextBox ID="txtShopPhone" runat="server" /><br />
        SEO标题：<prn:TextBox ID="txtShopSEOTitle" runat="server" /><br />
        SEO关键字：<prn:TextBox ID="txtShopSEOKeywords" runat="server" /><br />
        SEO描述：<prn:TextBox ID="txtShopSEODescription" runat="server" /><br />
        ICP备案号：<prn:TextBox ID="txtShopICPNo" runat="server" /><br />
        版权信息：<prn:TextBox ID="txtShopCopyright" runat="server" /><br />
        统计代码：<prn:TextBox ID="txtShopStatScripts" runat="server" /><br />
        自定义信息：<prn:TextBox ID="txtShopCustomInfo" runat="server" /><br />
        系统授权码：<prn:TextBox ID="txtSystemAuthCode" runat="server" /><br />
        客服热线：<prn:TextBox ID="txtCustomerServiceHotline" runat="server" /><br />
        客服工作时间：<prn:TextBox ID="txtCustomerServiceWorkingHours" runat="server" /><br />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="保存" onclick="savePage('save')" />
        <div id="divResult"></div>
        <script type="text/javascript">
            // add or update by whether the page holds a key (hfKey)
            function savePage(act) { var key = document.getElementById('hfKey'); return postAct(act || (key && key.value ? 'update' : 'add')); }
        </script>
    </form>
</body>
</html>
