using System;
using System.Collections.Generic;
using System.Linq;
using Velvevio.Utility.Content.Access.Text;
using Velvevio.Utility.Content.Single.Authoring.Html;

namespace Velvevio.Renlevan.Authoring.Utility
{
    /// <summary>
    /// TEXT→HTML変換を行うユーティリティクラス
    /// </summary>
    public class ConvertText2Html
    {
        /// <summary>
        /// テキストデータアクセスオブジェクト
        /// </summary>
        protected TextAccess textAccess;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConvertText2Html()
        {
            // テキストデータアクセスのインスタンスを取得する
            this.textAccess = new TextAccess();
        }

        /// <summary>
        /// ルビ文字列タイプを設定します。
        /// </summary>
        public int RubyTextType
        {
            set
            {
                // 設定値が有効な場合
                if (Enum.IsDefined(typeof(RubyExtensions.ImportRubyTextTypeEnum), value) == true)
                {
                    RubyExtensions.RubyTextType = (RubyExtensions.ImportRubyTextTypeEnum)value;
                }
            }
        }

        /// <summary>
        /// モノルビ設定を設定します。
        /// </summary>
        public bool IsMonoRuby
        {
            set
            {
                RubyExtensions.IsMonoRuby = value;
            }
        }

        /// <summary>
        /// 原文字設定を設定します。
        /// </summary>
        public bool IsOriginalRuby
        {
            get { return RubyExtensions.IsOriginalRuby; }
            set { RubyExtensions.IsOriginalRuby = value; }
        }

        /// <summary>
        /// 文の区切文字指定を行います。
        /// </summary>
        /// <param name="sentenceSeparate">文の区切文字</param>
        public void SetSentenceSeparate(List<string> sentenceSeparate)
        {
            if (sentenceSeparate != null && 0 < sentenceSeparate.Count)
            {
                this.textAccess.ClearSentenceSeparate();

                foreach (string separate in sentenceSeparate)
                {
                    this.textAccess.AddSentenceSeparate(separate);
                }
            }
        }

  
    }
}
