/*
 * Declares five typed columns, lets ExcelHelper fill them from the workbook whose path is the
 * first command-line argument, then prints every row's values joined by commas.
 */
using System;
using System.Data;

namespace Torvoza.ExcelComm.Example {
    public class Program {
        public static void Main(string[] args) {
            DataTable dt = new DataTable();
            dt.Columns.Add("Name", typeof(string));
            dt.Columns.Add("Active", typeof(bool));
            dt.Columns.Add("Born", typeof(DateTime));
            dt.Columns.Add("Salary", typeof(decimal));
            dt.Columns.Add("Age", typeof(int));

            ExcelHelper.ExcelToDataTable(args[0], dt);

            foreach (DataRow dr in dt.Rows) {
                Console.WriteLine(string.Join(", ", dr.ItemArray));
            }
        }
    }
}
