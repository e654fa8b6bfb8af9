/*
 * Holds the settings of one custom operation column as plain serializable get/set properties with
 * no checks. Text, Url and ArgsName each carry a comma-separated list matched by position, so the
 * nth link text pairs with the nth URL and the nth argument name.
 */
using System;

namespace elreria
{
    /// <summary>
    /// 定制列(操作列):Text、Url、ArgsName 以逗号分隔,按位置一一对应
    /// </summary>
    [Serializable]
    public class CusCol
    {
        /// <summary>
        /// Comma-separated, e.g. "添加,修改" gives two links, and each item needs a matching entry at
        /// the same position in Url and ArgsName.
        /// </summary>
        private string _text;           //链接文字
        private string _url;            //链接地址
        private string _argsName;       //参数名
        private string _argsFieldIndex; //参数取值的列索引
        private string _headerText;     //列头
        private int _width;             //宽度

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        public string ArgsName
        {
            get { return _argsName; }
            set { _argsName = value; }
        }

        public string ArgsFieldIndex
        {
            get { return _argsFieldIndex; }
            set { _argsFieldIndex = value; }
        }

        public string HeaderText
        {
            get { return _headerText; }
            set { _headerText = value; }
        }

        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }
    }
}
