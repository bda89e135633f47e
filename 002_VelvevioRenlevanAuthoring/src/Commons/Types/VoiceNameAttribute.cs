using System;
using Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// 声種の表示名。The name of the resource that holds the text shown for the voice type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class VoiceNameAttribute : Attribute
    {
        public VoiceNameAttribute(string resourceName)
        {
            this.ResourceName = resourceName;
        }

        public string ResourceName { get; private set; }

        /// <summary>
        /// 声種の表示名を取得します。
        /// </summary>
        public static string GetVoiceName(VoiceTypes voice)
        {
            var field = typeof(VoiceTypes).GetField(voice.ToString());
            var attribute = field == null ? null : (VoiceNameAttribute)GetCustomAttribute(field, typeof(VoiceNameAttribute));
            return attribute == null ? string.Empty : Resources.ResourceManager.GetString(attribute.ResourceName);
        }
    }
}
