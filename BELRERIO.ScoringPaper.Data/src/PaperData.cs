/*
 * Describes a whole answer-sheet paper at design time: its sheets, layout counts and many on/off
 * switches for printing, barcode, QR code and font. It inherits a fresh Guid Id from BaseEntity,
 * and each SheetData inside carries its own Id as well. Only the Sheets list is created up front.
 * Every other member starts at its default: null, false, zero or an enum's zero value.
 */
using BELRERIO.ScoringPaper.Enums;
using System.Collections.Generic;

namespace BELRERIO.ScoringPaper.Data
{
    public class PaperData : BaseEntity
    {
        /// <summary>
        /// The backing list starts empty, so a new paper can take sheets without a null check.
        /// </summary>
        private List<SheetData> _sheets = new List<SheetData>();

        /// <summary>
        /// The setter stores whatever it is given, so assigning null here makes later Sheets.Add
        /// calls throw.
        /// </summary>
        public List<SheetData> Sheets {
            get { return this._sheets; }
            set { this._sheets = value; }
        }

        public string Name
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

        public bool HasInstruction
        {
            get;
            set;
        }

        public string Instruction
        {
            get;
            set;
        }

        public bool PottedLine
        {
            get;
            set;
        }

        /// <summary>
        /// 是否双面打印
        /// </summary>
        public bool IsDoublePrint
        {
            get;
            set;
        }

        /// <summary>
        /// 是否显示大题标题
        /// </summary>
        public bool DisplayTitle
        {
            get;
            set;
        }

        /// <summary>
        /// 是否启用条码
        /// </summary>
        public bool EnableTestCode
        {
            get;
            set;
        }

        /// <summary>
        /// 是否启用二维码
        /// </summary>
        public bool EnableQRCode
        {
            get;
            set;
        }

        /// <summary>
        /// 卷编号
        /// </summary>
        public string TestCode
        {
            get;
            set;
        }

        /// <summary>
        /// 是否开启大字模式
        /// </summary>
        public bool BigFont
        {
            get;
            set;
        }

        public bool IsPrimaryMode
        {
            get;
            set;
        }

        public FontType FontType
        {
            get;
            set;
        }

        /// <summary>
        /// TK科目类型 true：理化生  false：文史地
        /// </summary>
        public bool IsNet
        {
            get;
            set;
        }
    }
}
