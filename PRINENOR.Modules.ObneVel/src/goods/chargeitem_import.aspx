<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.goods.chargeitem_import"
    CodeBehind="chargeitem_import.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>项目导入</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <div>从Excel导入项目（第一行为列名：类型、名称、单位、单价、提成类型、提成系数/金额、会员折扣；类型、名称、单位、单价不能为空）</div>
        Excel 文件 <asp:FileUpload ID="fuFile" runat="server" />
        导入到 <asp:DropDownList ID="ddlImportOption" runat="server"><asp:ListItem Value="1" Text="全局字典" /><asp:ListItem Value="2" Text="本店字典" /></asp:DropDownList>
        <table><tr id="tr_note" runat="server"><td></td></tr></table>
        <asp:Label ID="lblNote" runat="server" /> <a href="chargeitem_importerrors.aspx">导入失败的记录</a>
        <asp:Button ID="btnCheckData" runat="server" OnClick="btnCheckData_Click" Text="检查数据" />
        <asp:Button ID="btnSubmit" runat="server" OnClick="btnSubmit_Click" Text="导入" />
    </form>
</body>
</html>
