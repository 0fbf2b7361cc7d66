<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.BizComponents.Member.member_change_introducer"
    CodeBehind="member_change_introducer.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>更换推荐人</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        原推荐人 <asp:Label ID="lblOldIntroducerName" runat="server" />
        原推荐人ID <asp:Label ID="lblOldIntroducerID" runat="server" />
        <asp:HiddenField ID="hfOldIntroducerID" runat="server" />
        新推荐人姓名 <asp:TextBox ID="txtIntroducerName" runat="server" />
        新推荐人ID <asp:TextBox ID="txtIntroducerID" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <input type="button" value="保存" onclick="return postAct('update')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
