<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.member.member_import"
    CodeBehind="member_import.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员导入</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <div>从Excel导入会员（第一行为列名：会员姓名、性别、出生日期、身份证号、联系地址、会员卡号、手机号、Email、账户余额、会员级别、当前积分、办卡日期、推荐人卡号、客户经理、会员状态、备注；会员姓名、会员卡号不能为空）</div>
        Excel文件 <asp:FileUpload ID="fuFile" runat="server" />
        <table><tr id="tr_note" runat="server"><td></td></tr></table>
        <asp:Label ID="lblNote" runat="server" />
        <asp:Button ID="btnCheckData" runat="server" OnClick="btnCheckData_Click" Text="校验数据" />
        <asp:Button ID="btnSubmit" runat="server" OnClick="btnSubmit_Click" Text="导入" />
        <a href="member_importerrors.aspx">导入错误记录</a> <a href="member_editlist.aspx">会员列表</a>
    </form>
</body>
</html>
