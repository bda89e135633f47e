using System;

namespace Velvevio.Controls {
    /// <summary>
    /// タグドキュメント型のフラグが不正であることを表す例外。
    /// </summary>
    public class TagFlagSettingException : Exception {
        /// <summary>例外作成。</summary>
        /// <param name="mes">エラーメッセージ。</param>
        public TagFlagSettingException(string mes) : base(mes) {
        }
    }
}
