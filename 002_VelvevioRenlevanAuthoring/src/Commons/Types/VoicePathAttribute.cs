using System;

namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// 声種の音声データのパス（実行フォルダからの相対パス）。
    /// Only the built-in engine's voices carry one; the pauses, silence and SAPI have none.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class VoicePathAttribute : Attribute
    {
        public VoicePathAttribute(string path)
        {
            this.Path = path;
        }

        public string Path { get; private set; }

        /// <summary>
        /// 声種の音声データのパスを取得します。声種にパスがなければ空文字を返します。
        /// </summary>
        public static string GetVoicePath(VoiceTypes voice)
        {
            var field = typeof(VoiceTypes).GetField(voice.ToString());
            var attribute = field == null ? null : (VoicePathAttribute)GetCustomAttribute(field, typeof(VoicePathAttribute));
            return attribute == null ? string.Empty : attribute.Path;
        }
    }
}
