/*
 * Holds one recognized text item with its bounding box, size, character kind and ruby links.
 */
namespace Velvevio.Renlevan.Authoring.Utility {
    public class PdfTextInfo {
        public enum CharaKindCode {
            None = 0,
            Katakana,
            Hiragana,
            Kigou,
            Alphabet,
            Kanji,
            Space,
        }

        // 認識文字
        public string Text;
        public int Left;
        public int Right;
        public int Top;
        public int Bottom;
        public int Width;
        public int Height;
        public int ParentNo;  //ルビの場合、親文字の読み取り順番号。親が存在しない場合は -1 。
        public int RubyGroup; //ルビのグループ番号。
        public int ParentGroup; //親文字のグループ。ルビの場合、-1
        public int BaseLine;  //ルビ子文字の親のベースライン。
        public CharaKindCode CharaKind;

        //初期化
        public PdfTextInfo() {
            // Text starts empty rather than null. The link and baseline fields start at -1, the
            // value the field comments use for no parent or group.
            Text = string.Empty;
            Left = 0;
            Right = 0;
            Top = 0;
            Bottom = 0;
            Width = 0;
            Height = 0;
            ParentNo = -1;
            RubyGroup = -1;
            ParentGroup = -1;
            BaseLine = -1;
            CharaKind = CharaKindCode.None;
        }
    }
}
