<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.commodity.product_import2"
    CodeBehind="product_import2.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <div>从Excel导入商品（列：所属分类、商品品牌、商品名称、售价、重量、库存数量、起售数量）</div>
        <asp:FileUpload ID="fuFile" runat="server" />
        <asp:Button ID="btnCheckData" runat="server" Text="校验数据" OnClick="btnCheckData_Click" />
        <asp:Button ID="btnSubmit" runat="server" Text="导入" OnClick="btnSubmit_Click" />
        <table><tr id="tr_note" runat="server" visible="false"><td><asp:Label ID="lblNote" runat="server" /></td></tr></table>
        <script type="text/javascript">
            function viewImportLog() { window.open('product_importlog2.aspx'); }
        </script>
    </form>
</body>
</html>
