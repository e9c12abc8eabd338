/*
 * Holds the settings for one title as a plain data object: its text, a type index, a font size, a
 * font style string, an alignment code and a starting count. Each public property reads and writes
 * only its own private field, so the properties may be set in any order. Nothing is checked or
 * converted here; callers decide what the numbers mean.
 */
using System;

namespace BelleRia.Tools
{
    /// <summary>
    /// 标题内容
    /// </summary>
    public class TitleContent
    {
        /// <summary>
        /// 首标题类型索引
        /// </summary>
        private int index;
        /// <summary>
        /// 标题内容
        /// </summary>
        private string content;
        /// <summary>
        /// 字体大小 sz
        /// </summary>
        private int fontSize;
        /// <summary>
        /// 字体样式  WordDecoration
        /// </summary>
        private string fontType;
        /// <summary>
        /// 标题位置
        /// </summary>
        private int alignment;
        /// <summary>
        /// 首标下标
        /// </summary>
        private int startCount;

        /// <summary>
        /// 首标题类型索引
        /// </summary>
        public int Index
        {
            get
            {
                // Returns 0 until set, as with every int field here.
                return index;
            }
            set
            {
                index = value;
            }
        }
        /// <summary>
        /// 标题内容
        /// </summary>
        public string Content
        {
            get
            {
                return content;
            }
            set
            {
                // Stored as given; null and empty text are both accepted, and Content stays null
                // until first set.
                content = value;
            }
        }
        /// <summary>
        /// 字体大小
        /// </summary>
        public int FontSize
        {
            get
            {
                return fontSize;
            }
            set
            {
                // No range check, so zero or negative sizes are kept as they are.
                fontSize = value;
            }
        }
        /// <summary>
        /// 字体样式
        /// </summary>
        public string FontType
        {
            get
            {
                return fontType;
            }
            set
            {
                // Stays null until set; any string is kept unchanged.
                fontType = value;
            }
        }
        /// <summary>
        /// 标题位置
        /// </summary>
        public int Alignment
        {
            get
            {
                return alignment;
            }
            set
            {
                // Any int is accepted; this class enforces no set of alignment values.
                alignment = value;
            }
        }
        /// <summary>
        /// 首标下标
        /// </summary>
        public int StartCount
        {
            get
            {
                return startCount;
            }
            set
            {
                // Negative values are stored unchanged.
                startCount = value;
            }
        }
    }
}
