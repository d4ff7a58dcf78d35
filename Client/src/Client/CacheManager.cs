using System;
using System.IO;

namespace Client
{
    /// <summary>
    /// Disk cache of the server's replies to the commands marked to be cached, one folder per
    /// draw call. It holds the replies of one captured frame only.
    /// </summary>
    public class CacheManager
    {
        private static CacheManager instance;
        private string cacheDirectory = Path.GetTempPath() + "LANLETRAClientCache";

        public static CacheManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CacheManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Saves a command's reply, if the command is to be cached, under its draw call.
        /// </summary>
        public void Cache(ServerCommand cmd, int drawCall)
        {
            if (cmd.ToBeCached && cmd.Result)
            {
                cmd.Cache(GetDirectory(drawCall));
            }
        }

        /// <summary>
        /// Loads a command's reply from the cache.
        /// </summary>
        /// <returns>True if the command is to be cached and its reply was in the cache.</returns>
        public bool IsCached(ServerCommand cmd)
        {
            return cmd.IsCached(GetDirectory(cmd.CurrentDrawCall));
        }

        public void Clear()
        {
            try
            {
                if (Directory.Exists(cacheDirectory))
                {
                    Directory.Delete(cacheDirectory, true);
                }
            }
            catch (Exception e)
            {
                MainForm.Instance.StatusBarText = e.Message;
            }
        }

        private string GetDirectory(int drawCall)
        {
            return cacheDirectory + "\\" + drawCall.ToString();
        }
    }
}
