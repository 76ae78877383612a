<%@ Page Language="C#" AutoEventWireup="true" CodeFile="BatchInduction.aspx.cs" Inherits="VipUser_BatchInduction" %>
<%@ Register Src="top_vip.ascx" TagName="top_vip" TagPrefix="uc1" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>批量导入商品</title>
</head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <uc1:top_vip ID="Top" runat="server" />
        <h3>批量导入商品</h3>
        Excel文件(工作表YX_Product)：<input type="file" id="File1" runat="server" />
        <asp:Button ID="Button1" runat="server" Text="导入" OnClick="Button1_Click" />
    </form>
</body>
</html>
