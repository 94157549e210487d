namespace NightTools.AssetBundleManagement
{
    public class AssetBundleManifestSingleton
    {
        private static readonly AssetBundleManifestSingleton _instance = new AssetBundleManifestSingleton();

        public static AssetBundleManifestSingleton instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The bundle server's base URL, ending with '/'.
        /// </summary>
        public string OdrUrl { get; set; }
    }
}
