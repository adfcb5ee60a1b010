/*
 * Plain data holders for a grid: a table of rows with column widths, rows of cells with a height,
 * and cells with text and row and column spans.
 */
using System.Collections.Generic;

namespace SelviRa.DDSComponents.ViewModels
{
    public class Table
    {
        public List<Row> MultiRow { get; set; } = new List<Row>();
        public List<double> ColWidths { get; set; } = new List<double>();
    }
    public class Row
    {
        public double Height { get; set; }

        public List<Cell> Cells { get; set; } = new List<Cell>();
    }
    public class Cell
    {
        public string Content { get; set; }
        public int RowSpan { get; set; }
        public int ColSpan { get; set; }
    }
}
