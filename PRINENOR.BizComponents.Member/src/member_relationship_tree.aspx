<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.BizComponents.Member.member_relationship_tree"
    CodeBehind="member_relationship_tree.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员关系树</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Literal ID="ltTree" runat="server" />
        <script type="text/javascript">
            function viewMemberDetail(memberID, memberName) { location.href = 'detail.aspx?memberid=' + encodeURIComponent(memberID); }
        </script>
    </form>
</body>
</html>
