/*
 * Converts any value to a bool, DateTime, decimal or int by formatting it as text with
 * Convert.ToString and parsing that text with the target type's TryParse.
 */
using System;

namespace Torvoza.Core {
    public class ConvertService {
        public static bool ConvertToBool(object value) {
            bool result;
            // The TryParse result is ignored, so unparsable text such as "yes" yields false.
            bool.TryParse(ConvertToString(value), out result);
            return result;
        }

        public static string ConvertToString(object value) {
            return Convert.ToString(value);
        }

        public static DateTime ConvertToDateTime(object value) {
            DateTime result;
            DateTime.TryParse(ConvertToString(value), out result);
            return result;
        }

        public static decimal ConvertToDecimal(object value) {
            decimal result;
            decimal.TryParse(ConvertToString(value), out result);
            return result;
        }

        public static int ConvertToInt(object value) {
            int result;
            // Text with a fraction, such as "1.5", fails here and gives 0.
            int.TryParse(ConvertToString(value), out result);
            return result;
        }
    }
}
