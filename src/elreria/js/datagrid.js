/*
 * datagrid.js: elreria 表格控件的前台脚本(嵌入资源 elreria.js.datagrid.js)。
 * $.fn.flexigrid(options) 由 DataGridView.CreateDataJs 生成的脚本调用,作用在隐藏的 <table id='zldd...'> 上;
 * 数据经 zlddDoNet.ashx 调用 elreria.IGetData.flexigridlist(GridParam, object, object, object) 取得。
 */
(function ($) {
    $.fn.flexigrid = function (options) {
        return this.each(function () {
            var p = $.extend({ page: 1, total: 0, query: '', qtype: '' }, options);
            var cols = p.colModel || [], op = p.operation, pages = 1;
            var t = $(this), g = $('<div class="zlddGrid"></div>').css('width', p.width).insertBefore(t);
            var main = $('<div class="zlddMain"></div>');

            //标题栏及收起/展开按钮
            if (p.title) {
                var title = $('<div class="zlddTitle" id="zlddFtitle"></div>').text(p.title).appendTo(g);
                if (p.showTableToggleBtn) {
                    $('<span class="zlddToggle">收起</span>').appendTo(title).click(function () {
                        main.toggle();
                        $(this).text(main.is(':visible') ? '收起' : '展开');
                    });
                }
            }
            main.appendTo(g);

            //工具栏
            if (p.buttons) {
                var tbar = $('<div class="zlddTbar"></div>').appendTo(main);
                $.each(p.buttons, function (i, b) {
                    if (b.separator) { tbar.append('<span class="zlddSep"></span>'); return; }
                    $('<span class="zlddBtn"></span>').addClass(b.bclass).text(b.name).appendTo(tbar).click(function () {
                        if (b.onpress) b.onpress(b.name, g[0]);
                    });
                });
            }

            //查询栏:qtype 为查询字段,query 为关键词
            if (p.searchitems) {
                var sbar = $('<div class="zlddSearch">查询 </div>').appendTo(main);
                var qtype = $('<select></select>').appendTo(sbar);
                $.each(p.searchitems, function (i, s) {
                    $('<option></option>').val(s.name).text(s.display).appendTo(qtype);
                });
                var search = function () {
                    p.qtype = qtype.val();
                    p.query = $.trim(query.val());
                    p.page = 1;
                    populate();
                    return false;
                };
                var query = $('<input type="text" />').appendTo(sbar).keydown(function (e) {
                    if (e.keyCode == 13) return search();
                });
                $('<input type="button" value="查询" />').appendTo(sbar).click(search);
            }

            //表头:可排序的列点击排序,当前排序列再点击则反向
            var ths = [], htr = $('<tr></tr>');
            $.each(cols, function (i, c) {
                var th = $('<th></th>').text(c.display).css({ width: c.width, textAlign: c.align }).appendTo(htr);
                if (c.hide) th.hide();
                if (c.sortable) {
                    th.addClass('zlddSortable').click(function () {
                        p.sortorder = (p.sortname == c.name && p.sortorder == 'asc') ? 'desc' : 'asc';
                        p.sortname = c.name;
                        populate();
                    });
                }
                ths.push(th);
            });
            if (op) $('<th></th>').text(op[4]).css('width', op[5]).appendTo(htr);

            var scroll = $('<div class="zlddScroll"></div>').css('height', p.height).appendTo(main);
            var tbody = $('<tbody></tbody>');
            t.addClass('zlddTable').append($('<thead></thead>').append(htr)).append(tbody).appendTo(scroll).show();

            //分页栏
            var pager = $('<div class="zlddPager"></div>');
            var status = $('<span class="zlddStatus"></span>').appendTo(pager);
            if (p.useRp) {
                var sizes = [10, 15, 20, 30, 50];
                if ($.inArray(p.rp, sizes) < 0) sizes.push(p.rp);
                sizes.sort(function (a, b) { return a - b; });
                var rpSel = $('<select></select>').appendTo(pager).change(function () {
                    p.rp = parseInt(this.value, 10);
                    p.page = 1;
                    populate();
                });
                $.each(sizes, function (i, n) { $('<option></option>').val(n).text(n + ' 条/页').appendTo(rpSel); });
                rpSel.val(p.rp);
            }
            var go = function (n) {
                n = Math.max(1, Math.min(pages, n || 1));
                if (n != p.page) { p.page = n; populate(); }
            };
            var button = function (text, onclick) {
                $('<input type="button" />').val(text).appendTo(pager).click(onclick);
            };
            button('首页', function () { go(1); });
            button('上一页', function () { go(p.page - 1); });
            pager.append(' 第');
            var pageBox = $('<input type="text" size="3" />').appendTo(pager).keydown(function (e) {
                if (e.keyCode != 13) return;
                go(parseInt(this.value, 10));
                return false;
            });
            pager.append('页,共');
            var pageCount = $('<span></span>').appendTo(pager);
            pager.append('页 ');
            button('下一页', function () { go(p.page + 1); });
            button('末页', function () { go(pages); });
            button('刷新', function () { populate(); });
            if (p.usepager) pager.appendTo(main);

            //操作列:每段文字一个链接,参数取自第 argsFieldIndex 列
            var opCell = function (row) {
                var texts = op[0].split(','), urls = op[1].split(','), names = op[2].split(','), idx = op[3].split(',');
                var td = $('<td></td>');
                $.each(texts, function (k, text) {
                    var value = row.cell[idx.length > 1 ? idx[k] : idx[0]];
                    $('<a></a>').attr('href', urls[k] + '?' + names[k] + '=' + encodeURIComponent(value)).text(text).appendTo(td);
                    td.append(' ');
                });
                return td;
            };

            var fail = function (xhr) {
                tbody.empty();
                status.text(xhr.responseText);
            };

            //填充数据:第 i 个 cell 放在第 i 列下
            var addData = function (data, s, xhr) {
                if (!data || !data.rows) return fail(xhr);
                p.page = data.page;
                p.total = data.total;
                tbody.empty();
                $.each(data.rows, function (i, row) {
                    var tr = $('<tr></tr>').attr('id', 'row' + row.id).appendTo(tbody);
                    $.each(cols, function (j, c) {
                        var td = $('<td></td>').text(row.cell[j]).css('text-align', c.align).appendTo(tr);
                        if (c.hide) td.hide();
                    });
                    if (op) tr.append(opCell(row));
                });
                pages = Math.max(1, Math.ceil(p.total / p.rp));
                pageBox.val(p.page);
                pageCount.text(pages);
                var from = (p.page - 1) * p.rp;
                status.text(p.total ? '显示 ' + (from + 1) + ' 到 ' + (from + data.rows.length) + ' 条,共 ' + p.total + ' 条' : '没有数据');
                $.each(cols, function (i, c) {
                    ths[i].removeClass('zlddAsc zlddDesc');
                    if (c.name == p.sortname) ths[i].addClass(p.sortorder == 'desc' ? 'zlddDesc' : 'zlddAsc');
                });
            };

            //表单字段按顺序即 flexigridlist 的参数类型与值
            var populate = function () {
                status.text('正在加载数据...');
                var gp = { page: p.page, rp: p.rp, sortname: p.sortname, sortorder: p.sortorder, query: p.query, qtype: p.qtype };
                $.ajax({
                    type: 'POST',
                    url: p.url,
                    dataType: p.dataType,
                    data: $.param([
                        { name: 'elreria.GridParam, elreria', value: JSON.stringify(gp) },
                        { name: 'System.Object[0]', value: JSON.stringify(p.nameSpaceClass) },
                        { name: 'System.Object[1]', value: JSON.stringify(p.methodName) },
                        { name: 'System.Object[2]', value: JSON.stringify(p.dllName) }
                    ]),
                    success: addData,
                    error: fail
                });
            };
            populate();
        });
    };
})(jQuery);
