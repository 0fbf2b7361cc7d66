<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.gift.gift_stocktaking_step1"
    CodeBehind="gift_stocktaking_step1.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>发起盘点</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <p>发起一张新的盘点单，然后选择要盘点的项目。</p>
        <input type="button" value="发起盘点" onclick="return begin()" /> <a href="gift_stocktakingbill_editlist.aspx">盘点单列表</a>
        <div id="divResult"></div>
        <script type="text/javascript">
            // add answers ok|new bill's id: the bill's items are chosen next (step 2)
            function begin() {
                var xhr = new XMLHttpRequest();
                xhr.open('POST', location.pathname + '?act=add', true);
                xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
                xhr.onload = function () { var r = xhr.responseText; if (r.indexOf('ok|') == 0) location.href = 'gift_stocktaking_step2.aspx?rid=' + r.substring(3); else showResult(r); };
                xhr.send('');
                return false;
            }
        </script>
    </form>
</body>
</html>
