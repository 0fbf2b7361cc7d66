<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.gift.gift_stock_import"
    CodeBehind="gift_stock_import.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>礼品库存导入</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <div>从Excel导入礼品库存（第一行为列名：品名、库存数量；均不能为空）</div>
        Excel 文件 <asp:FileUpload ID="fuFile" runat="server" />
        <table><tr id="tr_note" runat="server"><td></td></tr></table>
        <asp:Label ID="lblNote" runat="server" /> <a href="gift_stock_importerrors.aspx">导入失败的记录</a>
        <asp:Button ID="btnCheckData" runat="server" OnClick="btnCheckData_Click" Text="检查数据" />
        <asp:Button ID="btnSubmit" runat="server" OnClick="btnSubmit_Click" Text="导入" />
    </form>
</body>
</html>
