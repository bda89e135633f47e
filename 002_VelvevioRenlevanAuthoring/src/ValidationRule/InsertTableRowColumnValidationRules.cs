/*
 * Accepts a row or column count for inserting into a table: the text must parse as an integer from
 * 1 to 50.
 */
using System.Windows.Controls;
using System.Globalization;

namespace Velvevio.Renlevan.Authoring.ValidationRule
{
    public class InsertTableRowColumnValidationRules: System.Windows.Controls.ValidationRule
    {
        public override ValidationResult
            Validate(object value, CultureInfo cultureInfo)
        {
            string input = (value as string);

            if (string.IsNullOrWhiteSpace(input))
                return new ValidationResult(false, "無効な入力値です");

            int ret = 0;

            if (!int.TryParse(input, out ret))
                return new ValidationResult(false, "数値以外が入力されています");

            // Values like "0" or "51" parse successfully but are rejected here with the
            // out-of-range message.
            if (ret < 1 || ret > 50)
                return new ValidationResult(false, "範囲外の数値です");

            return ValidationResult.ValidResult;
        }
    }
}
