<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.shop.order_refund_repost"
    CodeBehind="order_refund_repost.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>修改退单申请</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <div>退单号：<%= orderRefundInfo == null ? "" : orderRefundInfo.Refund_No %></div>
        <asp:Repeater ID="rpOrderItems" runat="server"><ItemTemplate><div class="item"><%# Eval("Product_Name") %> <%# Eval("SKU_Content") %> ￥<%# Eval("Price", "{0:F2}") %> × <%# Eval("Quantity", "{0:0.##}") %></div></ItemTemplate></asp:Repeater>
        <div>退单类型：<asp:RadioButtonList ID="rblRefundType" runat="server" RepeatDirection="Horizontal">
            <asp:ListItem Value="1">仅退款</asp:ListItem><asp:ListItem Value="2">退货退款</asp:ListItem></asp:RadioButtonList></div>
        <div>退单原因：<prn:TextBox ID="txtRefundReason" runat="server" TextMode="MultiLine" /></div>
        <div>申退金额：<prn:TextBox ID="txtExpectRefundAmount" runat="server" /></div>
        <div>凭证图片：<input type="file" id="file" /> <input type="button" value="上传" onclick="uploadImage()" /> <span id="images"><% if (orderRefundInfo != null) foreach (var img in orderRefundInfo.Images) { %><span><img src="/shop/images/orderrefund/s/<%= img.Image_URL %>" /> <a href="javascript:delImage(<%= img.RID %>)">删除</a></span> <% } %></span>
            <input type="hidden" id="hfImage" name="hfImage" value="<%= orderRefundInfo == null ? "" : string.Join(",", orderRefundInfo.Images.ConvertAll(i => i.Image_URL).ToArray()) %>" />
            <input type="hidden" id="hfImageFlag" name="hfImageFlag" value="<%= orderRefundInfo == null ? "" : string.Join(",", orderRefundInfo.Images.ConvertAll(i => "1").ToArray()) %>" /></div>
        <asp:HiddenField ID="hfKey" runat="server" />
        <input type="button" value="重新提交" onclick="postAct('save')" />
        <script type="text/javascript">
            function post(url, data, done) { var x = new XMLHttpRequest(); x.open("POST", url); x.onload = function () { done(x.responseText); }; x.send(data); }
            function uploadImage() {
                var fd = new FormData(); fd.append("file", document.getElementById("file").files[0]);
                post("order_refund_imageupload.ashx", fd, function (r) {
                    var j = JSON.parse(r); if (j.result_code != "ok") { alert(j.result_msg); return; }
                    var hf = document.getElementById("hfImage"); hf.value += (hf.value ? "," : "") + j.file_name;
                    var f = document.getElementById("hfImageFlag"); if (f) f.value += (f.value ? "," : "") + "2";
                    document.getElementById("images").innerHTML += "<span>" + j.file_name + "</span> ";
                });
            }
        </script>
        <script type="text/javascript">
            function delImage(rid) { var fd = new FormData(); fd.append("RID", rid); fd.append("filename", rid); post(location.pathname + "?act=delImage", fd, function (r) { if (r == "ok") location.reload(); else showResult(r.replace(/^\d+\|/, "")); }); }
        </script>
    </form>
</body>
</html>
