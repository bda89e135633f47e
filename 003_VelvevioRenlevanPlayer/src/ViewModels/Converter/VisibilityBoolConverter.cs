/*
 * Converts between bool and Visibility in both directions for WPF bindings. Convert picks the
 * direction from the requested target type. A Visibility target goes through ConvertToVisibility,
 * and any other target goes through ConvertToBool. ConvertBack just calls Convert, which works
 * because the target type alone chooses the branch. An optional bool parameter says which bool
 * value counts as visible, so a false parameter makes the converter invert.
 */
namespace Velvevio.Renlevan.Player.ViewModels.Converter {
    using System;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// VisibilityBoolConverter
    /// </summary>
    public class VisibilityBoolConverter : IValueConverter {

        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">parameter</param>
        /// <param name="culture">culture</param>
        /// <returns>connect value</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // Only a boxed bool parameter changes this; null or a parameter of any other type
            // keeps true as the value that means visible.
            bool visibleValue = true;
            if (parameter != null && parameter is bool) {
                visibleValue = (bool)parameter;
            }

            if (targetType.Equals(typeof(Visibility))) {
                return this.ConvertToVisibility(value, visibleValue);
            } else {
                return this.ConvertToBool(value, visibleValue);
            }
        }

        /// <summary>
        /// ConvertBack
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">parameter</param>
        /// <param name="culture">culture</param>
        /// <returns>connect value</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return this.Convert(value, targetType, parameter, culture);
        }

        /// <summary>
        /// ConvertBool
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="visibleValue">visibleValue</param>
        /// <returns>connect value</returns>
        protected virtual object ConvertToBool(object value, bool visibleValue) {
            // A value that is not a Visibility yields the opposite of visibleValue, which is false
            // with the default parameter.
            if (!value.GetType().Equals(typeof(Visibility))) {
                return !visibleValue;
            }

            // Example: Visible with visibleValue true gives true, and Collapsed or Hidden with
            // visibleValue false also gives true.
            return (((Visibility)value) == Visibility.Visible) == visibleValue;
        }

        /// <summary>
        /// ConvertToVisibility
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="visibleValue">visibleValue</param>
        /// <returns>connect value</returns>
        protected virtual object ConvertToVisibility(object value, bool visibleValue) {
            //値がbool以外だった場合、非表示
            if (value == null || !value.GetType().Equals(typeof(bool))) {
                return Visibility.Collapsed;
            }

            // With parameter false, a false value gives Visible and a true value gives Collapsed.
            if ((bool)value == visibleValue) {
                return Visibility.Visible;
            } else {
                return Visibility.Collapsed;
            }
        }
    }

}
