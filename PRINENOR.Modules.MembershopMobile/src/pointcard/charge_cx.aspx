<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.pointcard.charge_cx"
    CodeBehind="charge_cx.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>计次卡/期限卡撤销</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        撤销办理单 <%= HttpUtility.HtmlEncode(Request.QueryString["bizNo"]) %><br />
        撤销原因 <asp:DropDownList ID="ddlCXReason" runat="server"><asp:ListItem Value="">请选择</asp:ListItem><asp:ListItem>操作错误</asp:ListItem><asp:ListItem>会员要求撤销</asp:ListItem><asp:ListItem>其它</asp:ListItem></asp:DropDownList><br />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfMemberID" runat="server" />
        <asp:HiddenField ID="hfPayTypeCode" runat="server" />
        <asp:HiddenField ID="hfPayTypeName" runat="server" />
        <asp:HiddenField ID="hfVerifyPassword" runat="server" />
        <asp:HiddenField ID="hfOperatorCode" runat="server" />
        <asp:HiddenField ID="hfOperatorName" runat="server" />
        <asp:HiddenField ID="hfActType" runat="server" />
        <input type="hidden" name="transID" value="<%= hfKey.Value %>" />
        <input type="hidden" name="operatorCode" value="<%= HttpUtility.HtmlAttributeEncode(hfOperatorCode.Value) %>" />
        <input type="hidden" name="operatorName" value="<%= HttpUtility.HtmlAttributeEncode(hfOperatorName.Value) %>" />
        <input type="hidden" name="actType" value="<%= hfActType.Value %>" />
        <input type="hidden" name="cxReason" id="cxReason" />
        <input type="button" value="撤销" onclick="document.getElementById('cxReason').value = document.getElementById('ddlCXReason').value; return postAct('transCX')" />
        <a href="charge_by_free_editlist.aspx">计次卡办理记录</a> <a href="charge_by_month_editlist.aspx">期限卡办理记录</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
