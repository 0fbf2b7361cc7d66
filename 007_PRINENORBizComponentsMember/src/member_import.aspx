<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.BizComponents.Member.member_import"
    CodeBehind="member_import.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员资料导入</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <table>
            <tr><td>Excel数据文件（.xls / .xlsx）：<asp:FileUpload ID="fuFile" runat="server" /></td></tr>
            <tr id="tr_note" runat="server" visible="false"><td><asp:Label ID="lblNote" runat="server" /></td></tr>
            <tr><td><asp:Button ID="btnCheckData" runat="server" OnClick="btnCheckData_Click" Text="校验数据" />
                <asp:Button ID="btnSubmit" runat="server" OnClick="btnSubmit_Click" Text="导入" />
                <a href="member_importerrors.aspx">导入失败的记录</a></td></tr>
        </table>
    </form>
</body>
</html>
