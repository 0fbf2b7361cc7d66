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
        <div>从Excel导入会员（第一行为列名：办理类型、会员姓名、性别、出生日期、身份证号、联系地址-省、联系地址-市、联系地址-区/县、联系地址-街道/乡镇村门牌号、会员卡号、手机号、会员密码、微信、Email、账户余额、会员级别、账户积分、办卡日期、推荐人卡号、客户经理、会员状态、备注）</div>
        <div>办理类型：1 店内办理、2 网站注册、3 自助办理；性别：男或女；会员状态：正常或挂失（留空为正常）</div>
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
