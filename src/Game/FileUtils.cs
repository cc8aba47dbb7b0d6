using System.IO;
using UnityEngine;

namespace Game
{
    public class FileUtils
    {
        private static FileUtils instance;

        public static FileUtils getInstance()
        {
            if (instance == null)
            {
                instance = new FileUtils();
            }
            return instance;
        }

        /// <summary>
        /// The hot-fix copy under persistentDataPath when there is one, else the StreamingAssets copy.
        /// </summary>
        public string getTextFile(string path)
        {
            string hotFix = Path.Combine(Application.persistentDataPath, path);
            return File.Exists(hotFix) ? File.ReadAllText(hotFix) : getTextFileFromStreamAssets(path);
        }

        /// <summary>
        /// "" when the file is missing.
        /// </summary>
        public string getTextFileFromStreamAssets(string path)
        {
            string file = Path.Combine(Application.streamingAssetsPath, path);
            return File.Exists(file) ? File.ReadAllText(file) : "";
        }
    }
}
