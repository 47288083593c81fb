/*
 * Tests ExcelHelper.ExcelToDataTable on .xlsx and .xls workbooks that Save writes to temporary
 * files. Each test fills a typed DataTable and checks its rows: header cells matched to column
 * captions, cells converted to each column's type, and no rows without columns or a header row.
 */
using System;
using System.Data;
using System.IO;

using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

using Xunit;

namespace Torvoza.ExcelComm.Tests {
    public class ExcelHelperTests {
        /// <summary>
        /// Writes each inner array as one row of a new sheet, leaving null entries blank, saves the
        /// workbook under a unique temp-folder name and returns the path.
        /// </summary>
        private static string Save(IWorkbook workbook, string extension, params object[][] rows) {
            ISheet sheet = workbook.CreateSheet();
            ICellStyle dateStyle = workbook.CreateCellStyle();
            dateStyle.DataFormat = 14;
            for (int i = 0; i < rows.Length; i++) {
                IRow row = sheet.CreateRow(i);
                for (int j = 0; j < rows[i].Length; j++) {
                    ICell cell = row.CreateCell(j);
                    object value = rows[i][j];
                    if (value != null) {
                        // The dynamic cast makes the call pick the SetCellValue overload for the
                        // value's runtime type, such as bool, double, string or DateTime.
                        cell.SetCellValue((dynamic)value);
                    }
                    if (value is DateTime) {
                        cell.CellStyle = dateStyle;
                    }
                }
            }
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);
            using (FileStream fs = File.Create(path)) {
                workbook.Write(fs);
            }
            return path;
        }

        private static DataTable NewTable() {
            DataTable dt = new DataTable();
            dt.Columns.Add("Active", typeof(bool));
            dt.Columns.Add("BirthDate", typeof(DateTime)).Caption = "Born";
            dt.Columns.Add("Salary", typeof(decimal));
            dt.Columns.Add("Age", typeof(int));
            return dt;
        }

        [Fact]
        public void ReadsFirstSheetIntoColumnsByCaption() {
            string path = Save(new XSSFWorkbook(), ".xlsx",
                new object[] { "Name", "Active", "Born", "Salary", "Age", "Kids", 2026.0 },
                new object[] { "Ann", true, new DateTime(1990, 5, 17), 1234.5, 42.0, 2.0, 1.5 },
                new object[] { "Bob", false, new DateTime(2001, 1, 2), 10.0, 7.0, 0.0, null });
            DataTable dt = NewTable();
            dt.Columns.Add("Name");
            dt.Columns.Add("Kids", typeof(short));
            dt.Columns.Add("Note");
            // The header cell 2026.0 is numeric; captioning Score "2026" checks that numeric
            // headers match by their text, and Bob's null cell leaves DBNull.
            dt.Columns.Add("Score", typeof(double)).Caption = "2026";

            ExcelHelper.ExcelToDataTable(path, dt);

            Assert.Equal(2, dt.Rows.Count);
            // Values follow the table's column order, not the sheet's; Note has no header in the
            // sheet and stays DBNull.
            Assert.Equal(new object[] { true, new DateTime(1990, 5, 17), 1234.5m, 42, "Ann", (short)2, DBNull.Value, 1.5 }, dt.Rows[0].ItemArray);
            Assert.Equal(new object[] { false, new DateTime(2001, 1, 2), 10m, 7, "Bob", (short)0, DBNull.Value, DBNull.Value }, dt.Rows[1].ItemArray);
        }

        [Fact]
        public void LeavesTableEmptyWithoutColumnsOrHeaderRow() {
            DataTable noColumns = new DataTable();
            ExcelHelper.ExcelToDataTable("no-such-file.xlsx", noColumns);
            Assert.Empty(noColumns.Rows);

            DataTable dt = NewTable();
            ExcelHelper.ExcelToDataTable(Save(new XSSFWorkbook(), ".xlsx"), dt);
            Assert.Empty(dt.Rows);
        }

        [Fact]
        public void GivesTypeDefaultForTextOfAnotherType() {
            DataTable dt = NewTable();
            ExcelHelper.ExcelToDataTable(Save(new HSSFWorkbook(), ".xls",
                new object[] { "Active", "Born", "Salary", "Age" },
                new object[] { "yes", null, "abc", "1.5" }), dt);

            // "yes" is not a bool, the blank Born cell gives DateTime.MinValue, "abc" gives 0 for
            // Salary and "1.5" gives 0 for the int Age.
            Assert.Equal(new object[] { false, DateTime.MinValue, 0m, 0 }, dt.Rows[0].ItemArray);
        }
    }
}
