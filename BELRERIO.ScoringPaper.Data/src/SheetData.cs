/*
 * One sheet of a paper, with title, description, page number, column count, sheet type and shapes.
 * It inherits a fresh Guid Id from BaseEntity.
 */
using BELRERIO.ScoringPaper.Enums;
using System.Collections.Generic;

namespace BELRERIO.ScoringPaper.Data
{
    public class SheetData : BaseEntity
    {
        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// 说明
        /// </summary>
        public string Description
        {
            get;
            set;
        }

        public int PageNo
        {
            get;
            set;
        }

        public int PageColumn
        {
            get;
            set;
        }

        public SheetType SheetType
        {
            get;
            set;
        }

        /// <summary>
        /// Starts as an empty list so Shapes.Add works on a new sheet; the setter can still replace
        /// it with null.
        /// </summary>
        private List<ShapeData> _shapes = new List<ShapeData>();

        public List<ShapeData> Shapes {
            get { return this._shapes; }
            set { this._shapes = value; }
        }
    }
}
