/*
 * Single shared DaisyPlayer, created through a private constructor on the first read of Instance.
 * The class is sealed, and only Instance can create one.
 */
using Velvevio.Utility.Content;

namespace Velvevio.Renlevan.Player.Models
{
    /// <summary>
    /// 再生エンジン（DaisyPlayer）のシングルトン
    /// </summary>
    public sealed class DaisyPlayerSingleton : DaisyPlayer
    {
        /// <summary>
        /// インスタンス
        /// </summary>
        private static volatile DaisyPlayerSingleton instance;

        /// <summary>
        /// プライベートコンストラクタ
        /// </summary>
        private DaisyPlayerSingleton()
        {
        }

        /// <summary>
        /// インスタンス取得
        /// </summary>
        public static DaisyPlayerSingleton Instance
        {
            get
            {
                // The first read creates the instance; every later read returns that same object.
                if (instance == null) instance = new DaisyPlayerSingleton();
                return instance;
            }
        }
    }
}
