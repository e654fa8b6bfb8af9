<%@ Page Language="C#" AutoEventWireup="true" Inherits="jqgrid._Default" %>
<%@ Register Assembly="elreria" Namespace="elreria" TagPrefix="zldd" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>flexGrid 示例</title>
    <script type="text/javascript">
        // 工具栏"添加"按钮:打开添加页(与表格"添加"链接同一地址)
        function AddBtn(com, grid) {
            window.open('http://www.baidu.com/s');
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <zldd:DataGridView ID="DataGridView1" runat="server" />
        <asp:Button ID="Button1" runat="server" Text="提交" />
    </form>
</body>
</html>
