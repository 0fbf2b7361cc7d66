<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.BizComponents.Member.member_change_level"
    CodeBehind="changeLevel.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员调级</title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:DropDownList ID="ddlMemberLevel" runat="server" />
        <asp:CheckBox ID="ckbNotify" runat="server" />
        <input type="hidden" id="hfLevelCode" name="hfLevelCode" value="<%= HttpUtility.HtmlAttributeEncode(Request.QueryString["levelcode"]) %>" />
        <input type="hidden" id="hfMemberID" name="hfMemberID" value="<%= HttpUtility.HtmlAttributeEncode(Request.QueryString["memberid"]) %>" />
        <input type="button" value="调级" onclick="return postAct('save')" />
        <div id="divResult"></div>
        <script type="text/javascript">
            function postAct(act) {
                var form = document.getElementById('Form1'), data = [];
                for (var i = 0; i < form.elements.length; i++) {
                    var el = form.elements[i];
                    if (!el.name || el.name.indexOf('__') == 0 || ((el.type == 'checkbox' || el.type == 'radio') && !el.checked)) continue;
                    data.push(encodeURIComponent(el.name) + '=' + encodeURIComponent(el.value));
                }
                var xhr = new XMLHttpRequest();
                xhr.open('POST', location.pathname + '?act=' + act, true);
                xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
                xhr.onload = function () { document.getElementById('divResult').innerHTML = xhr.responseText.indexOf('ok') == 0 ? '操作成功' : xhr.responseText; };
                xhr.send(data.join('&'));
                return false;
            }
        </script>
    </form>
</body>
</html>
