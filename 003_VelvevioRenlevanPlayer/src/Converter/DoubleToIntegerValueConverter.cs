using System;
using System.Globalization;
using System.Windows.Data;
using Velvevio.Renlevan.Player.Models;

namespace Velvevio.Renlevan.Player.Converter
{
    /// <summary>
    /// 倍速値相互変換
    /// </summary>
    public class DoubleToIntegerValueConverter : IValueConverter
    {
        /// <summary>
        /// 実際に使われる値変換
        /// </summary>
        /// <param name="value">値（BindingのSourceの値）</param>
        /// <param name="targetType">バインディングのプロパティの型</param>
        /// <param name="parameter">変換のコンバータのパラメーター（ConverterParameterの値）</param>
        /// <param name="culture">カルチャ情報（ConverterCultureの値）</param>
        /// <returns>変換された値</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding source integers become doubles for the control.
            return System.Convert.ToDouble(value);
        }

        /// <summary>
        /// 逆方向で使われる値変換
        /// </summary>
        /// <param name="value">値（BindingのTargetの値）</param>
        /// <param name="targetType">バインディング元のプロパティの型</param>
        /// <param name="parameter">変換のコンバータのパラメーター（ConverterParameterの値）</param>
        /// <param name="culture">カルチャ情報（ConverterCultureの値）</param>
        /// <returns>変換された値</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Convert.ToInt32 rounds to nearest, with halves going to the even number, so 2.5
            // becomes 2 and 3.5 becomes 4.
            return System.Convert.ToInt32(value);
        }
    }
}
