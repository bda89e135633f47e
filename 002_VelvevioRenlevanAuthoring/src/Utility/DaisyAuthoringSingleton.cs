using System.IO;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Utility.Content;
using Velvevio.Utility.Content.DB.SqlServer.Express;

namespace Velvevio.Renlevan.Authoring.Utility
{
    /// <summary>
    /// 編集中のプロジェクトデータベースを操作するDaisyAuthoringUndoRedo・Singletonクラス
    /// </summary>
    public sealed class DaisyAuthoringSingleton : DaisyAuthoringUndoRedo
    {
        /// <summary>自クラスのインスタンス</summary>
        private static volatile DaisyAuthoringSingleton instance;

        /// <summary>インスタンス生成時のロック</summary>
        private static readonly object syncRoot = new object();

        /// <summary>初期化</summary>
        /// <param name="path">プロジェクトデータベースのパス</param>
        private DaisyAuthoringSingleton(string path) : base(path)
        {
        }

        /// <summary>
        /// The one authoring object of the application. The first read opens the project database
        /// of the workspace; where the workspace has none yet, it is created there from the
        /// ProjectDataContext mapping.
        /// </summary>
        public static DaisyAuthoringSingleton Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            string path = System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.Combine(Settings.Default.AppDataPath, Resources.ApplicationDataWorkspaceFolderName), DaisyAuthoring.DatabaseName));
                            if (!File.Exists(path))
                            {
                                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
                                using (ProjectDataContext database = new ProjectDataContext(path))
                                {
                                    database.CreateDatabase();
                                }
                            }
                            instance = new DaisyAuthoringSingleton(path);
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// プロジェクトデータベースのパスを取得する
        /// </summary>
        /// <returns>データベースファイルのフルパス</returns>
        public string GetDataBasePath()
        {
            return this.Path;
        }
    }
}
