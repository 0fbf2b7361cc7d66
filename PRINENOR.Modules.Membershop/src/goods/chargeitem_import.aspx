<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.goods.chargeitem_import"
    CodeBehind="chargeitem_import.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>导入</title>
</head>
<body>
    <form id="Form1" runat="server" enctype="multipart/form-data">
        <div>从Excel导入项目（第一行为列名：项目类型、所属分类、项目编码、项目名称、项目单位、项目单价、提成类型、提成系数、会员折扣、项目内涵、自动库存管理、库存低位警戒线、是否启用设备ID、是否支持预约；项目类型、所属分类、项目编码（手工编码时）、项目名称、项目单位、项目单价不能为空）</div>
        Excel文件 <asp:FileUpload ID="fuFile" runat="server" />
        导入到 <asp:DropDownList ID="ddlImportOption" runat="server"><asp:ListItem Value="1" Text="全局字典" /><asp:ListItem Value="2" Text="本店" /></asp:DropDownList>
        <table><tr id="tr_note" runat="server"><td></td></tr></table>
        <asp:Label ID="lblNote" runat="server" /> <a href="chargeitem_importerrors.aspx">导入失败的记录</a>
        <asp:Button ID="btnCheckData" runat="server" OnClick="btnCheckData_Click" Text="检查数据" />
        <asp:Button ID="btnSubmit" runat="server" OnClick="btnSubmit_Click" Text="导入" />
    </form>
</body>
</html>
