// Engine stand-in: WWW and asset bundles (plain re-implementation of the Unity 5 API the game calls).
// There is no network here: WWW reads file:// paths and fails on any other URL. An asset bundle is a folder of files;
// a bundle asset with no file of its own is a blank asset of the asked type (a .prefab file: a prefab placeholder, see Cloner).
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        readonly string path;

        public WWW(string url)
        {
            this.url = url;
            if (!url.StartsWith("file://"))
            {
                error = "Cannot connect to destination host (no network): " + url;
                return;
            }
            path = url.Substring("file://".Length);
            if (File.Exists(path)) bytes = File.ReadAllBytes(path);
            else if (!Directory.Exists(path)) error = "Couldn't open file " + path;
        }

        public string url { get; private set; }

        public string error { get; private set; }

        public bool isDone { get { return true; } }

        public float progress { get { return 1f; } }

        public byte[] bytes { get; private set; }

        public int size { get { return bytes == null ? 0 : bytes.Length; } }

        public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }

        public Texture2D texture { get { return error == null ? new Texture2D(1, 1) : null; } }

        public Texture2D textureNonReadable { get { return texture; } }

        public AssetBundle assetBundle
        {
            get { return error == null && Directory.Exists(path) ? new AssetBundle(path) : null; }
        }

        public void Dispose() { }
    }

    public sealed class AssetBundle : Object
    {
        readonly string folder;

        internal AssetBundle(string folder)
        {
            this.folder = folder;
            name = Path.GetFileName(folder);
        }

        // A bundle's file is a prefab (NAME.prefab), an image (blank) or a text asset; a name with no file, a blank asset.
        public Object LoadAsset(string name, Type type)
        {
            string file = Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileName(f) == name || Path.GetFileNameWithoutExtension(f) == name);
            Object asset = file != null ? Cloner.FromFile(file, type, name) : Cloner.Blank(type, name);
            asset.name = Path.GetFileNameWithoutExtension(name);
            return asset;
        }

        public AssetBundleRequest LoadAssetWithSubAssetsAsync<T>(string name) where T : Object
        {
            return new AssetBundleRequest(LoadAsset(name, typeof(T)));
        }

        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object asset) : base(false)
        {
            this.asset = asset;
            Finish();
        }

        public Object asset { get; private set; }
    }
}
