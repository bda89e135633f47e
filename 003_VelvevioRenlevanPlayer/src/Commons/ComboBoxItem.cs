/*
 * Combo box item holding an int value, its enum member name and a display string. A factory builds
 * one item per enum member, and the display text comes from the resources under the key
 * "TypeName_MemberName".
 */
using System;
using System.Collections.ObjectModel;
using Velvevio.Renlevan.Player.Properties;

namespace Velvevio.Renlevan.Player.Commons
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
        /// Enumからコンボボックスで使用する要素クラスのコレクションを生成する
        /// </summary>
        /// <param name="typeEnum">Enumの型</param>
        /// <param name="isEmptyOn">空（値0）を選択可能とするかどうか</param>
        /// <returns>要素クラスのコレクション</returns>
        public static ObservableCollection<ComboBoxItem> CreateItemCollectionByEnum(Type typeEnum, bool isEmptyOn)
        {
            var itemCollection = new ObservableCollection<ComboBoxItem>();
            var list = Enum.GetValues(typeEnum);
            var nameList = Enum.GetNames(typeEnum);

            // Enum.GetValues and Enum.GetNames both return members sorted by value, so the same
            // index gives the same member in each array.
            for (int index = 0; index < list.Length; index++)
            {
                // Unboxing to int requires the enum's underlying type to be int; an enum based on
                // byte or long throws InvalidCastException here.
                var val = (int)list.GetValue(index);
                var name = (String)nameList.GetValue(index);
                // For an enum with None=0, A=1 and B=2 and isEmptyOn false, only A and B are
                // added, because the member with value 0 is skipped.
                if (isEmptyOn || val != 0)
                {
                    // 表示文字はリソース「型名_メンバー名」（例 VoiceTypeEnum_Voice1）
                    itemCollection.Add(new ComboBoxItem(val, name, Resources.ResourceManager.GetString(typeEnum.Name + "_" + name)));
                }
            }

            return itemCollection;
        }
    }
}
