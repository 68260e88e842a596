// Stand-in for Unity's UnityEngine.WWW and WWWForm: WWW runs on a UnityWebRequest (real HTTP); its assetBundle
// serves the assets the host registered with EngineHost.RegisterBundleAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// Unlike Unity's WWW, which keeps its result after Dispose, this stub disposes the
        /// UnityWebRequest, so reading text or error after Dispose goes to a disposed request.
        /// </summary>
        readonly UnityWebRequest request;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        /// <summary>
        /// The version is ignored and nothing is cached. Unity's LoadFromCacheOrDownload keeps
        /// downloaded bundles in its cache by version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

        public override bool keepWaiting => !isDone;
        public bool isDone => request.isDone;
        public float progress => request.downloadProgress;
        public string error => request.error;
        public string text => request.downloadHandler.text;
        /// <summary>
        /// Each read makes a new AssetBundle, whatever bytes arrived. In Unity the bundle is loaded
        /// from the downloaded data.
        /// </summary>
        public AssetBundle assetBundle => isDone && error == null ? new AssetBundle() : null;

        public void Dispose() => request.Dispose();
    }

    public class WWWForm
    {
        readonly List<(string name, byte[] value, bool file)> fields = new List<(string, byte[], bool)>();
        readonly string boundary = "----form" + Guid.NewGuid().ToString("N");

        public void AddField(string fieldName, string value) => fields.Add((fieldName, Encoding.UTF8.GetBytes(value), false));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public void AddBinaryData(string fieldName, byte[] contents) => fields.Add((fieldName, contents, true));

        bool multipart => fields.Exists(f => f.file);

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            ["Content-Type"] = multipart ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded"
        };

        public byte[] data
        {
            get
            {
                if (!multipart)
                    return Encoding.UTF8.GetBytes(string.Join("&", fields.ConvertAll(f =>
                        Uri.EscapeDataString(f.name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(f.value)))));
                var body = new MemoryStream();
                void Write(string s) { var b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); }
                foreach (var f in fields)
                {
                    Write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"");
                    Write(f.file ? "; filename=\"file.dat\"\r\nContent-Type: application/octet-stream\r\n\r\n" : "\r\n\r\n");
                    body.Write(f.value, 0, f.value.Length);
                    Write("\r\n");
                }
                Write("--" + boundary + "--\r\n");
                return body.ToArray();
            }
        }
    }
}
