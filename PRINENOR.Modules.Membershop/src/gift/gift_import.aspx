<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.gift.gift_import"
    CodeBehind="gift_import.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>导入</title>
</head>
<body>
    <form id="Form1" runat="server" enctype="multipart/form-data">
        <div>从Excel导入礼品（第一行为列名：所属分类、礼品编码、礼品名称、单位、兑换分值、自动库存管理；所属分类、礼品编码（手工编码时）、礼品名称、单位不能为空，兑换分值为整数）</div>
        Excel文件 <asp:FileUpload ID="fuFile" runat="server" />
        导入到 <asp:DropDownList ID="ddlImportOption" runat="server"><asp:ListItem Value="1" Text="全局字典" /><asp:ListItem Value="2" Text="本店" /></asp:DropDownList>
        <table><tr id="tr_note" runat="server"><td></td></tr></table>
        <asp:Label ID="lblNote" runat="server" /> <a href="gift_importerrors.aspx">导入失败的记录</a>
        <asp:Button ID="btnCheckData" runat="server" OnClick="btnCheckData_Click" Text="检查数据" />
        <asp:Button ID="btnSubmit" runat="server" OnClick="btnSubmit_Click" Text="导入" />
    </form>
</body>
</html>
