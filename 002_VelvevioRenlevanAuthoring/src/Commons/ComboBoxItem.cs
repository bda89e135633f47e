/*
 * Holds the value, member name and display text for one combo box entry, and builds lists of such
 * entries from an enum type. The builder walks the enum's values and names side by side. For each
 * member it looks up the display text in the application resources under the key
 * "EnumName_MemberName". A member whose value is 0 counts as the empty entry and is left out
 * unless the caller asks for it. The result is an ObservableCollection so it can be bound
 * directly.
 */
using System;
using System.Collections.ObjectModel;
using Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.Commons
{
    /// <summary>
    /// コンボボックス要素クラス
    /// </summary>
    public class ComboBoxItem
    {
        /// <summary>
        /// コンボボックスに保持する値を指定して、要素クラスを作成
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="valueString">値文字</param>
        /// <param name="display">アイテムに表示させる文字</param>
        public ComboBoxItem(int value, string valueString, string display)
        {
            this.Value = value;
            this.DisplayString = display;
            this.ValueString = valueString;
            this.IsChecked = false;
        }

        /// <summary>
        /// アイテムに保持させる値
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// アイテムに保持させる値文字
        /// </summary>
        public string ValueString { get; set; }

        /// <summary>
        /// アイテムに表示させる文字
        /// </summary>
        public string DisplayString { get; set; }

        /// <summary>
        /// Nullable; the constructor starts every item at false.
        /// </summary>
        public bool? IsChecked { get; set; }

        /// <summary>
        /// Enumからコンボボックスで使用する要素クラスのコレクションを生成する（空は選択不可）
        /// </summary>
        /// <param name="typeEnum">Enumの型</param>
        /// <returns>要素クラスのコレクション</returns>
        public static ObservableCollection<ComboBoxItem> CreateItemCollectionByEnum(Type typeEnum)
        {
            return CreateItemCollectionByEnum(typeEnum, false);
        }

        /// <summary>
        /// Enumからコンボボックスで使用する要素クラスのコレクションを生成する
        /// </summary>
        /// <param name="typeEnum">Enumの型</param>
        /// <param name="isEmptyOn">空を選択可能とするかどうか</param>
        /// <returns>要素クラスのコレクション</returns>
        public static ObservableCollection<ComboBoxItem> CreateItemCollectionByEnum(Type typeEnum, bool isEmptyOn)
        {
            // 返却用のコレクション
            var itemCollection = new ObservableCollection<ComboBoxItem>();

            // Enum.GetValues and Enum.GetNames return members in the same order, so one index
            // pairs each value with its name.
            var list = Enum.GetValues(typeEnum);
            var nameList = Enum.GetNames(typeEnum);

            for (int index = 0; index < list.Length; index++)
            {
                // Unboxing to int only works for enums whose underlying type is int; any other
                // underlying type throws InvalidCastException here.
                var val = (int)list.GetValue(index);
                var name = (String)nameList.GetValue(index);

                // For enum { None = 0, A = 1, B = 2 }, the default call yields A and B, and
                // isEmptyOn = true yields None, A and B.
                if (isEmptyOn || val != 0)
                {
                    var comboBoxName = string.Empty;
                    // For a member A of an enum named Kind, the key is "Kind_A"; a missing key
                    // leaves the display text null.
                    comboBoxName = Resources.ResourceManager.GetString(typeEnum.Name + "_" + name);

                    itemCollection.Add(new ComboBoxItem(val, name, comboBoxName));
                }
            }

            return itemCollection;
        }
    }
}
