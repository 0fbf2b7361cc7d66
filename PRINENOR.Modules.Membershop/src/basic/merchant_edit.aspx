<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.merchant_edit"
    CodeBehind="merchant_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>商户</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        商户编码 <prn:TextBox ID="txtMerchantCode" runat="server" /> <input type="button" value="生成编码" onclick="newCode()" />
        商户名称 <prn:TextBox ID="txtMerchantName" runat="server" />
        助记码 <prn:TextBox ID="txtInputCode" runat="server" />
        分类 <asp:DropDownList ID="ddlCategory" runat="server" />
        地址 <prn:TextBox ID="txtMerchantAddress" runat="server" />
        负责人 <prn:TextBox ID="txtMerchantManager" runat="server" />
        电话 <prn:TextBox ID="txtMerchantPhone" runat="server" />
        营业时间 <prn:TextBox ID="txtBusinessHours" runat="server" />
        商户图片 <prn:TextBox ID="txtShopPhoto" runat="server" /> <a href="#" onclick="window.open('merchant_edit_uploadpic.aspx'); return false;">上传图片</a> <a href="merchant_edit.aspx?act=deleteImage&amp;merchantCode=<%= HttpUtility.UrlEncode(Request.QueryString["merchantCode"]) %>">删除图片</a>
        API密钥 <prn:TextBox ID="txtAPIKey" runat="server" />
        可读 <asp:CheckBox ID="ckbPrivRead" runat="server" />
        可写 <asp:CheckBox ID="ckbPrivWrite" runat="server" />
        接口状态 <asp:RadioButtonList ID="rblAPIStatus" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="启用" /><asp:ListItem Value="2" Text="停用" /></asp:RadioButtonList>
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="保存" onclick="return postActState(document.getElementById('hfKey').value ? 'update' : 'add')" />
        <script type="text/javascript">
            function newCode() {
                var xhr = new XMLHttpRequest();
                xhr.open('POST', location.pathname + '?act=getNewCode', true);
                xhr.onload = function () { document.getElementById('txtMerchantCode').value = xhr.responseText; };
                xhr.send();
            }
        </script>
        <div id="divResult"></div>
    </form>
</body>
</html>
