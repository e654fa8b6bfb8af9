/*
 * Carries the paging, search and sort values of one grid data request as plain strings: current
 * page, rows per page, search column and keyword, and sort column and order.
 * IGetData.flexigridlist reads them, and Page and Rp must parse as integers there.
 */
namespace elreria
{
    /// <summary>
    /// Grid参数
    /// </summary>
    public class GridParam
    {
        private string page;            //当前显示页
        private string rp;              //每页显示

        private string qtype;           //查询类型
        private string query;           //查询关键词

        /// <summary>
        /// Used only when it is non-empty and not "undefined", and when Sortorder is exactly asc or
        /// desc.
        /// </summary>
        private string sortname;
        private string sortorder;

        public string Page
        {
            get { return page; }
            set { page = value; }
        }
        
        public string Rp
        {
            get { return rp; }
            set { rp = value; }
        }

        public string Qtype
        {
            get { return qtype; }
            set { qtype = value; }
        }

        public string Query
        {
            get { return query; }
            set { query = value; }
        }

        public string Sortname
        {
            get { return sortname; }
            set { sortname = value; }
        }
        
        public string Sortorder
        {
            get { return sortorder; }
            set { sortorder = value; }
        }
    }
}
