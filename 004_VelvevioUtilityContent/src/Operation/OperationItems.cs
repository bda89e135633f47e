/*
 * Groups the operation records of one step with the selection state around it: section, phrase and
 * skippable IDs, each before and after. The list is created on first read. Each After setter turns
 * null into an empty string, and while the matching Before value is still null or empty it copies
 * the new value there too. The first non-empty selection therefore becomes the before value, and
 * later ones change only the after value.
 */
using System;
using System.Collections.Generic;

namespace Velvevio.Utility.Content.Operation
{
    /// <summary>
    /// オペレーション情報
    /// </summary>
    public class OperationItems
    {
        #region メンバ変数

        /// <summary>
        /// オペレーション情報のリスト
        /// </summary>
        List<OperationItem> operationItemList;

        /// <summary>
        /// 選択セクションIDの現在値
        /// </summary>
        string afterSelectedSectionID;

        /// <summary>
        /// 選択発声IDの現在値
        /// </summary>
        string afterSelectedPhraseID;

        /// <summary>
        /// 選択スキップブロックIDの現在値
        /// </summary>
        string afterSelectedSkippableID;

        #endregion // メンバ変数

        #region コンストラクタ

        /// <summary>
        /// オペレーション情報を初期化する
        /// </summary>
        public OperationItems()
        {
            // Going through the setters seeds each Before value with an empty string, which still
            // counts as unset, so the first real selection afterward is copied into Before as
            // well.
            AfterSelectedSectionID = String.Empty;
            AfterSelectedPhraseID = String.Empty;
            AfterSelectedSkippableID = String.Empty;
        }

        #endregion // コンストラクタ

        #region プロパティ

        /// <summary>
        /// オペレーション情報のリストへのアクセサ
        /// </summary>
        public List<OperationItem> OperationItemList
        {
            // Creates the list on the first read and keeps it, so every read returns the same
            // non-null list; there is no setter to replace it.
            get { return operationItemList = (operationItemList != null) ? operationItemList : new List<OperationItem>(); }
        }

        /// <summary>
        /// 選択セクションIDの変更前値
        /// </summary>
        public string BeforeSelectedSectionID { get; set; }

        /// <summary>
        /// 選択発声IDの変更前値
        /// </summary>
        public string BeforeSelectedPhraseID { get; set; }

        /// <summary>
        /// 選択スキップブロックIDの変更前値
        /// </summary>
        public string BeforeSelectedSkippableID { get; set; }

        /// <summary>
        /// 選択セクションIDの変更後値
        /// </summary>
        public string AfterSelectedSectionID
        {
            get
            {
                return afterSelectedSectionID;
            }
            set
            {
                // 結果がnullの場合は、空にしておく
                if (value == null)
                {
                    value = String.Empty;
                }

                // 現在値を退避
                afterSelectedSectionID = value;

                // 先頭オペレーション時は、BeforeSelectedIDも同一値にしておく
                if (String.IsNullOrEmpty(this.BeforeSelectedSectionID))
                {
                    // Example: after construction, setting "s1" makes both Before and After "s1";
                    // setting "s2" next leaves Before at "s1" and After at "s2"; giving Before an
                    // empty value directly makes the next After value copy over again.
                    this.BeforeSelectedSectionID = value;
                }
            }
        }

        /// <summary>
        /// 選択発声IDの変更後値
        /// </summary>
        public string AfterSelectedPhraseID
        {
            get
            {
                return afterSelectedPhraseID;
            }
            set
            {
                // 結果がnullの場合は、空にしておく
                if (value == null)
                {
                    value = String.Empty;
                }

                // 現在値を退避
                afterSelectedPhraseID = value;

                // 先頭オペレーション時は、BeforeSelectedIDも同一値にしておく
                if (String.IsNullOrEmpty(this.BeforeSelectedPhraseID))
                {
                    // Same seeding rule as for sections, applied to the phrase ID.
                    this.BeforeSelectedPhraseID = value;
                }
            }
        }

        /// <summary>
        /// 選択スキップブロックIDの変更後値
        /// </summary>
        public string AfterSelectedSkippableID
        {
            get
            {
                return afterSelectedSkippableID;
            }
            set
            {
                // 結果がnullの場合は、空にしておく
                if (value == null)
                {
                    value = String.Empty;
                }

                // 現在値を退避
                afterSelectedSkippableID = value;

                // 先頭オペレーション時は、BeforeSelectedIDも同一値にしておく
                if (String.IsNullOrEmpty(this.BeforeSelectedSkippableID))
                {
                    // Same seeding rule for the skippable block ID; the three IDs are tracked
                    // independently.
                    this.BeforeSelectedSkippableID = value;
                }
            }
        }

        #endregion // プロパティ
    }
}
