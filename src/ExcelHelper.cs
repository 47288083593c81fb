/*
 * Reads the first sheet of a spreadsheet file with NPOI into an existing DataTable whose columns
 * serve as the schema. The header row is matched against column captions to build a map from
 * column name to cell index. Each non-null data row then becomes a new DataRow, with each mapped
 * cell's text converted to the column's DataType by ConvertObjectByType through ConvertService.
 * Rows are appended, so rows already in the table stay.
 */
using System;
using System.Collections.Generic;

using NPOI.SS.UserModel;

using System.Data;
using System.IO;

using Torvoza.Core;

namespace Torvoza.ExcelComm {
    public class ExcelHelper {
        /// <summary>
        /// EXCEL轉換數據
        /// </summary>
        /// <param name="fileName">文件名稱</param>
        /// <param name="dt">數據集</param>
        public static void ExcelToDataTable(string fileName, DataTable dt) {
            //驗證
            if (dt == null || dt.Columns.Count == 0) {
                // With no columns there is nothing to match, so the file is not even opened.
                return;
            }

            //建立欄位屬性索引
            Dictionary<string, int> dicCol = new Dictionary<string, int>();

            //打开文件
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read)) {
                //工作薄對象
                IWorkbook workbook = WorkbookFactory.Create(fs);
                //工作薄
                ISheet sheet = workbook.GetSheetAt(0);

                if (sheet != null) {
                    IRow headerRow = sheet.GetRow(0);
                    if (headerRow == null) {
                        // Without a header row no mapping can be built, so data rows below it are
                        // not read either.
                        return;
                    }
                    // NPOI's LastCellNum is one past the last cell index, which is why the loop
                    // below uses < rather than <=.
                    int cellCount = headerRow.LastCellNum;

                    for (int j = headerRow.FirstCellNum; j < cellCount; j++) {
                        ICell cell = headerRow.GetCell(j);
                        if (cell != null) {
                            foreach (DataColumn dc in dt.Columns) {
                                // Matching is by caption, not ColumnName. If the same caption
                                // appears in two header cells, the first one is kept.
                                if (dc.Caption == (cell.CellType == CellType.Numeric ? cell.ToString() : cell.StringCellValue)) {
                                    dicCol.TryAdd(dc.ColumnName, j);
                                    break;
                                }
                            }
                        }
                    }//column

                    //尋訪資料行
                    for (int i = 1; i <= sheet.LastRowNum; i++) {
                        // Row 0 is the header, so data starts at 1; LastRowNum is the last index
                        // itself, hence <=, and rows never created come back null and are skipped.
                        IRow row = sheet.GetRow(i);

                        if (row != null) {
                            DataRow dr = dt.NewRow();

                            foreach (DataColumn dc in dt.Columns) {
                                // Columns with no matching header are not in the map and stay
                                // unassigned in the new row.
                                int columnIndex = 0;
                                if (dicCol.TryGetValue(dc.ColumnName, out columnIndex)) {
                                    if (row.GetCell(columnIndex) != null) {
                                        // Only the cell's text is passed on, so the cell's own
                                        // type in the sheet is dropped and the text is re-read
                                        // according to the column's type.
                                        dr[dc.ColumnName] = ConvertObjectByType(row.GetCell(columnIndex).ToString(), dc.DataType);
                                    }
                                }
                            }

                            // A row is added even when none of its cells matched or all were
                            // empty.
                            dt.Rows.Add(dr);
                        }
                    }
                }
            }
        }

        private static object ConvertObjectByType(object value, Type type) {
            // Matching is on the short type name. Int64, Double and other types fall to the
            // default case and get the text; blank text leaves a value-type column DBNull.
            String typeString = type.Name;

            // For example, an Int16 or Int32 column sends the text "12" to ConvertToInt, while an
            // Int64 column gets DBNull for "" and the text itself for anything else.
            switch (typeString) {
                case "Boolean":
                    return ConvertService.ConvertToBool(value);
                case "String":
                    return ConvertService.ConvertToString(value);
                case "DateTime":
                    return ConvertService.ConvertToDateTime(value);
                case "Decimal":
                    return ConvertService.ConvertToDecimal(value);
                case "Int16":
                case "Int32":
                    return ConvertService.ConvertToInt(value);
                default:
                    return type.IsValueType && ConvertService.ConvertToString(value) == "" ? DBNull.Value : ConvertService.ConvertToString(value);
            }
        }
    }
}
