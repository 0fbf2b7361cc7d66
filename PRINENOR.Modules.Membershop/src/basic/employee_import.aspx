<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.employee_import"
    CodeBehind="employee_import.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>员工导入</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <div>从Excel导入员工（第一行为列名：姓名、手机号、员工类型、职务、备注；姓名、员工类型、职务不能为空）</div>
        文件 <asp:FileUpload ID="fuFile" runat="server" />
        <table><tr id="tr_note" runat="server"><td></td></tr></table>
        <asp:Label ID="lblNote" runat="server" />
        <asp:Button ID="btnCheckData" runat="server" OnClick="btnCheckData_Click" Text="检查数据" />
        <asp:Button ID="btnSubmit" runat="server" OnClick="btnSubmit_Click" Text="提交" />
        <a href="employee_importlog.aspx">导入记录</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
