/*
 * Holds one cell of a matrix: its position as RowNum and ColumnNum, the cell value, and
 * identifying and descriptive strings. Equals and GetHashCode both use only the position. Two
 * cells at the same row and column therefore count as equal whatever their values, so list lookups
 * and hash-based collections find a cell by position.
 */
using System;

namespace BelleRia.Matrix
{
    public class MatrixFinalModule
    {
        /// <summary>
        /// 记录ID
        /// </summary>
        private string _did;

        /// <summary>
        /// 记录ID
        /// </summary>
        public string DID
        {
            set { _did = value; }
            get { return _did; }
        }

        /// <summary>
        /// 行数
        /// </summary>
        private int _rowNum;

        /// <summary>
        /// 行数
        /// </summary>
        public int RowNum
        {
            set { _rowNum = value; }
            get { return _rowNum; }
        }

        /// <summary>
        /// 列数
        /// </summary>
        private int _columnNum;

        /// <summary>
        /// 列数
        /// </summary>
        public int ColumnNum
        {
            set { _columnNum = value; }
            get { return _columnNum; }
        }

        /// <summary>
        /// 格子值
        /// </summary>
        private string _latticeValue;

        /// <summary>
        /// 格子值
        /// </summary>
        public string LatticeValue
        {
            set { _latticeValue = value; }
            get { return _latticeValue; }
        }

        /// <summary>
        /// KeyID
        /// </summary>
        private string _keyID;

        /// <summary>
        /// KeyID
        /// </summary>
        public string KeyID
        {
            set { _keyID = value; }
            get { return _keyID; }
        }

        /// <summary>
        /// 编码
        /// </summary>
        private string _code;

        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            set { _code = value; }
            get { return _code; }
        }

        /// <summary>
        /// 名称
        /// </summary>
        private string _name;

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            set { _name = value; }
            get { return _name; }
        }

        /// <summary>
        /// 重写 Equls
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // This is object reference equality, so the same instance counts as equal at once.
            bool result = base.Equals(obj);
            if (!base.Equals(obj))
            {
                if (null == obj)
                {
                    return false;
                }
                else if (!obj.GetType().Equals(this.GetType()))
                {
                    // Types must match exactly, so an instance of a subclass never equals a plain
                    // MatrixFinalModule.
                    return false;
                }
                MatrixFinalModule other = (MatrixFinalModule)obj;
                // DID, LatticeValue, KeyID, Code and Name play no part in the comparison.
                result = this.RowNum.Equals(other.RowNum)
                    && this.ColumnNum.Equals(other.ColumnNum);
            }
            return result;
        }

        /// <summary>
        /// 重写GetHashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Consistent with Equals because it reads the same two fields. Int hash codes are the
            // values themselves, so row 1 column 2 and row 2 column 1 share hash 3 while still
            // being unequal.
            return this.RowNum.GetHashCode() + this.ColumnNum.GetHashCode();
        }
    }
}
