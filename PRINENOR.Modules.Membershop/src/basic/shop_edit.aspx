<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.shop_edit"
    CodeBehind="shop_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>门店</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <table><tr id="trEditResult" runat="server"><td></td></tr></table>
        <asp:Literal ID="litEditResult" runat="server" />
        门店名称 <prn:TextBox ID="txtShopName" runat="server" />
        电话 <prn:TextBox ID="txtShopPhone" runat="server" />
        地址 <prn:TextBox ID="txtShopAddress" runat="server" />
        营业时间 <prn:TextBox ID="txtBusinessHours" runat="server" />
        门店图片 <prn:TextBox ID="txtShopPhoto" runat="server" /> <a href="#" onclick="window.open('shop_edit_uploadpic.aspx'); return false;">上传图片</a> <a href="shop_edit.aspx?act=deleteImage&amp;shopcode=<%= HttpUtility.UrlEncode(Request.QueryString["shopcode"]) %>">删除图片</a>
        地区 <select name="province1"><option value="">省份</option></select> <select name="city1"><option value="">城市</option></select> <select name="zone1"><option value="">区县</option></select>
        <script type="text/javascript" src="/scripts/utils/citys.js"></script><script type="text/javascript">areaLists('<%= HttpUtility.JavaScriptStringEncode(shopInfo.Province_Code + "|" + shopInfo.Province_Name) %>', '<%= HttpUtility.JavaScriptStringEncode(shopInfo.City_Code + "|" + shopInfo.City_Name) %>', '<%= HttpUtility.JavaScriptStringEncode(shopInfo.District_Code + "|" + shopInfo.District_Name) %>');</script>
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="保存" onclick="return postAct(document.getElementById('hfKey').value ? 'update' : 'add')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
