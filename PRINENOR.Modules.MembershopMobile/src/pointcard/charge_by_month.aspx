<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.pointcard.charge_by_month"
    CodeBehind="charge_by_month.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>期限卡办理</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        期限卡 <asp:DropDownList ID="ddlPointCards" runat="server" /><br />
        价格 <asp:Label ID="lblPointCardPrice" runat="server" /> <asp:Label ID="lblPointCardType" runat="server" /> <asp:Label ID="lblPointCardEnableRule" runat="server" /><br />
        购买月份（年月如 <%= DateTime.Today.ToString("yyyyMM") %>，多个以逗号分隔） <input type="text" name="terms" id="terms" /><br />
        <input type="button" value="已购月份" onclick="return termsBought()" /><br />
        合计 <asp:Label ID="lblTotalAmount" runat="server" /><br />
        支付方式 <asp:DropDownList ID="ddlPayTypes" runat="server" /><br />
        备注 <prn:TextBox ID="txtRemark" runat="server" /><br />
        <asp:HiddenField ID="hfMemberID" runat="server" />
        <input type="button" value="办理" onclick="return postAct('add', 'charge_by_free_suc.aspx')" />
        <a href="pointcard_charge_step1.aspx">上一步</a> <a href="charge_by_month_editlist.aspx">期限卡办理记录</a>
        <div id="divResult"></div>
        <script type="text/javascript">
            // 该会员这张期限卡已购的月份（charge_by_month_getchargehistory.aspx）
            function termsBought() {
                var xhr = new XMLHttpRequest();
                xhr.open('GET', 'charge_by_month_getchargehistory.aspx?memberid=' + encodeURIComponent(document.getElementById('hfMemberID').value) + '&pointcardid=' + document.getElementById('ddlPointCards').value, true);
                xhr.onload = function () { showResult('已购月份：' + (xhr.responseText || '无')); };
                xhr.send();
                return false;
            }
        </script>
    </form>
</body>
</html>
