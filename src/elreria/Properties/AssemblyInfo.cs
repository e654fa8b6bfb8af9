using System.Web.UI;

// DataGridView 注册的嵌入资源,经 WebResource.axd 提供
[assembly: WebResource("elreria.js.jquery.js", "text/javascript")]
[assembly: WebResource("elreria.js.datagrid.js", "text/javascript")]
[assembly: WebResource("elreria.grid.css", "text/css")]
[assembly: WebResource("elreria.images.next.gif", "image/gif")]
