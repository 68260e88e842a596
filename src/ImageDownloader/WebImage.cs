/*
 * Fetches textures by URL through three layers: an in-memory dictionary for the current session,
 * an optional PNG file cache under the temporary cache path, and a queue of network downloads.
 * DownloadTexture checks memory first, then disk when the caller asks for caching, and otherwise
 * queues an ImageDownloadRequest. CheckAndStartDownloadProcess starts a DownloadImage coroutine
 * while fewer than three are running, and each finished coroutine calls it again to pull the next
 * request. Successful downloads go into memory and, for cached requests, onto disk under a name
 * made from the URL's hash code. On Start, a PlayerPrefs timestamp decides whether the whole disk
 * cache is deleted once seven days have passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;

namespace ImageDownloader
{
    /// <summary>
    /// Only the first instance to run Awake becomes Instance; any later one destroys its own
    /// GameObject.
    /// </summary>
    public class WebImage : MonoBehaviour
    {
        /// <summary>
        /// Assigned to UnityWebRequest.timeout, which is in seconds; a request that runs past it
        /// ends with an error, and its callback receives null.
        /// </summary>
        private const int IMAGE_DOWNLOAD_TIMEOUT = 15;
        /// <summary>
        /// Cap on DownloadImage coroutines running at once; extra requests wait in the queue until
        /// a running one finishes.
        /// </summary>
        private const int MAX_IMAGE_DOWNLOADING_PROCESS_ALLOWED = 3;

        /// <summary>
        /// Keep track of time elapsed after clearing images. After certain time interval it will clear image
        /// </summary>
        private const string LAST_VALIDATED_CACHED_PREF_KEY = "LastCachedWebImages";
        /// <summary>
        /// Age of the stored timestamp at which CheckAndValidateCachedData deletes the disk cache
        /// folder.
        /// </summary>
        private readonly TimeSpan CLEAR_CACHE_SPAN_TIME = new TimeSpan(days: 7, hours: 0, minutes: 0, seconds: 0);

        /// <summary>
        /// Set by the first Awake; duplicates leave it unchanged.
        /// </summary>
        public static WebImage Instance;
        /// <summary>
        /// Incremented when a DownloadImage coroutine starts and decremented after its response is
        /// handled; compared against the cap before dequeuing.
        /// </summary>
        private int _ConcurrentProcessCount;
        // Made with the field, so requests queued before Start are kept.
        private Queue<ImageDownloadRequest> _ImageDownloadQueue = new Queue<ImageDownloadRequest>();
        /// <summary>
        /// Session cache keyed by the exact URL string; nothing in this class removes entries, so
        /// textures stay referenced for the component's lifetime.
        /// </summary>
        private Dictionary<string, Texture2D> _DownloadedTextures = new Dictionary<string, Texture2D>();

        /// <summary>
        /// Set in Awake; GenerateUrlPath, SaveToDataPath and ClearAllCachedData all work under this
        /// folder.
        /// </summary>
        private string dataPath;

        private void Awake() {
            // The + operator already builds the full path, and string.Concat with that single
            // string returns it unchanged.
            dataPath = string.Concat(Application.temporaryCachePath + "/WebImages");

            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }else
            {
                Instance = this;
            }
        }

        void Start()
        {
            _ConcurrentProcessCount = 0;

            // Runs the seven-day expiry check once each time the component starts.
            CheckAndValidateCachedData();
        }

        /// <summary>
        /// A memory hit calls back at once; with mCached, a readable file is loaded and put into
        /// memory; otherwise the request is queued and the callback later gets the texture or null.
        /// A null callback is allowed.
        /// </summary>
        public void DownloadTexture(string mUrl, Action<Texture2D> mCallBack, bool mCached = false)
        {
            //Check cached texture in current session
            if (_DownloadedTextures.ContainsKey(mUrl))
            {
                mCallBack?.Invoke(_DownloadedTextures[mUrl]);
                return;
            }

            if (mCached)
            {
                // Disk is consulted only when mCached is true, so uncached callers ignore files
                // written earlier for the same URL.
                Texture2D _cachedTexture = GetTextureFromDataPath(mUrl);
                if (_cachedTexture != null)
                {
                    // Passing false keeps a texture that was just read from disk from being
                    // encoded and written again.
                    SaveDownloadedTexture(mUrl, _cachedTexture, false);
                    mCallBack?.Invoke(_cachedTexture);
                    Debug.Log("Catching Data....");
                    return;
                }
            }

            // UnityWebRequestTexture attaches a DownloadHandlerTexture, which DownloadImage later
            // casts to read the texture.
            UnityWebRequest _WebRequest = UnityWebRequestTexture.GetTexture(mUrl);
            _WebRequest.timeout = IMAGE_DOWNLOAD_TIMEOUT;

            ImageDownloadRequest _DownloadRequest = new ImageDownloadRequest() { url = mUrl, webRequest = _WebRequest, cached = mCached };
            _DownloadRequest.SetCallback(mCallBack);

            // The request is queued before the start check, so if three downloads are already
            // running it waits until one completes.
            _ImageDownloadQueue.Enqueue(_DownloadRequest);
            CheckAndStartDownloadProcess();
        }

        private IEnumerator DownloadImage(ImageDownloadRequest request)
        {
            // Counted before the yield, so CheckAndStartDownloadProcess calls made during the wait
            // see this slot as taken.
            _ConcurrentProcessCount++;

            yield return request.webRequest.SendWebRequest();
            if (!request.webRequest.isNetworkError && !request.webRequest.isHttpError)
            {
                Texture2D _DownloadedTex = ((DownloadHandlerTexture)request.webRequest.downloadHandler).texture;
                // The callback fires before SaveDownloadedTexture, so the caller has the texture
                // before any PNG encoding or disk write.
                request.TriggerCallback(_DownloadedTex);
                SaveDownloadedTexture(request.url, _DownloadedTex, request.cached);
            }
            else
            {              
                request.TriggerCallback(null);
            }

            // The slot is freed before CheckAndStartDownloadProcess runs, so the next queued
            // request can start; each finished download starts at most one more.
            _ConcurrentProcessCount--;
            request.webRequest.Dispose();
            CheckAndStartDownloadProcess();
        }

        void CheckAndStartDownloadProcess()
        {
            // At the cap the method only logs the queue length; the request stays queued for a
            // later call.
            if (_ConcurrentProcessCount >= MAX_IMAGE_DOWNLOADING_PROCESS_ALLOWED)
            {
                Debug.LogError("Image downloading in queue = " + _ImageDownloadQueue.Count);
                return;
            }

            if (_ImageDownloadQueue.Count > 0)
            {
                // Each call dequeues at most one request; calls come from DownloadTexture and from
                // every finished download.
                StartCoroutine(DownloadImage(_ImageDownloadQueue.Dequeue()));
            }
        }

        void SaveDownloadedTexture(string url, Texture2D tex, bool cached = false)
        {
            // Overwrites an existing entry, so when two queued downloads of the same URL both
            // finish, the later texture wins.
            if (_DownloadedTextures.ContainsKey(url))
            {
                _DownloadedTextures[url] = tex;
            }
            else
            {
                _DownloadedTextures.Add(url, tex);
            }

            ///Save downloaded Textures
            if(cached)
                SaveToDataPath(dataPath, url.GetHashCode().ToString(), tex.EncodeToPNG());
        }
            
        Texture2D GetTextureFromDataPath(string url)
        {
            string _Path = GenerateUrlPath(url);
            byte[] _Bytes = null;
            // A missing file or a failed read leaves _Bytes null, so the method returns null and
            // DownloadTexture falls back to a download.
            if (IsPresentDataPath(_Path))
            {
                try
                {
                    _Bytes = System.IO.File.ReadAllBytes(_Path);
                }
                catch (System.Exception ex)
                {
                    Debug.LogWarning("Failed To Load Data from: " + _Path.Replace("/", "\\"));
                    Debug.LogWarning("Error: " + ex.Message);
                }
            }

            if (_Bytes != null) {
                return ConvertToTexture2D(_Bytes);
            }
            return null;
        }
        
        void SaveToDataPath(string mDataPath, string fileName, byte[] mBytesData)
        {
            if (mBytesData == null || string.IsNullOrEmpty(mDataPath) || string.IsNullOrEmpty(fileName))
                return;

            if (!Directory.Exists(mDataPath))
            {
                Directory.CreateDirectory(mDataPath);
            }

            string _StrPath = string.Format("{0}/{1}", mDataPath, fileName);
            // An existing file is kept, so a URL whose image changes still reads the first saved
            // copy until the folder is cleared.
            if (!File.Exists(_StrPath))
            {
                try
                {
                    File.WriteAllBytes(_StrPath, mBytesData);
                }
                catch (System.Exception ex)
                {
                    Debug.LogWarning("Failed To Save Data to: " + _StrPath.Replace("/", "\\"));
                    Debug.LogWarning("Error: " + ex.Message);
                }
            }
        }

        void ClearAllCachedData()
        {
            //Clear Images
            if (Directory.Exists(dataPath))
            {
                // Removes the folder and every cached file; textures already in the memory
                // dictionary are untouched.
                Directory.Delete(dataPath, recursive: true);
            }
        }

        /// <summary>
        /// It will check if last time we cleared cached data or not. If not then make last clear to current DateTime.Now, If it's more than
        /// temp cached capacity (we setup to 7 days) then cleared all cached and textures.
        /// It will help to limit cached images so that mobile device can saved.
        /// </summary>
        void CheckAndValidateCachedData()
        {
            string _LastCleared = PlayerPrefs.GetString(LAST_VALIDATED_CACHED_PREF_KEY, "");
            // An empty value means no timestamp has been stored yet, so the time is recorded and
            // nothing is cleared.
            if (string.IsNullOrEmpty(_LastCleared))
            {
                SetLastValidateCachedTime(DateTime.Now);
                return;
            }

            // Both sides use the current culture's DateTime text format; for example, a stored
            // time seven days and one hour ago gives a span of at least seven days, so the folder
            // is deleted and the clock restarts.
            if ((DateTime.Now - DateTime.Parse(_LastCleared)) >= CLEAR_CACHE_SPAN_TIME)
            {
                Debug.Log("Clearing Cached Images");
                ClearAllCachedData();
                SetLastValidateCachedTime(DateTime.Now);
            }
        }

        void SetLastValidateCachedTime(DateTime dateTime)
        {
            // Stored as text via ToString and read back by DateTime.Parse in
            // CheckAndValidateCachedData.
            PlayerPrefs.SetString(LAST_VALIDATED_CACHED_PREF_KEY, dateTime.ToString());
        }
        
        /// <summary>
        /// To check whether image file saved in data path
        /// </summary>
        /// <returns></returns>
        bool IsPresentDataPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;

            return File.Exists(path);
        }

        /// <summary>
        /// Convert tags in url to local data path
        /// So that if same url is pass again then it will fetch from temp path
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        string GenerateUrlPath(string url)
        {
            // Uses the same name scheme as SaveDownloadedTexture, so reads find the files it
            // wrote.
            return dataPath + "/" + url.GetHashCode();
        }

        public static Texture2D ConvertToTexture2D(byte[] mBytes)
        {
            if (mBytes == null)
                return null;

            // LoadImage replaces the initial 128x128 size with the decoded image's size; bytes it
            // cannot decode make the method return null.
            Texture2D _NewTex = new Texture2D(128, 128);
            if (_NewTex.LoadImage(mBytes))
            {
                return _NewTex;
            }

            return null;
        }
    }

    /// <summary>
    /// One queued download: the URL, the prepared web request, whether to write the result to disk,
    /// and the caller's callback.
    /// </summary>
    public class ImageDownloadRequest
    {
        public string url;
        public UnityWebRequest webRequest;
        private System.Action<Texture2D> OnImageDownloaded;
        public bool cached;

        public void SetCallback(System.Action<Texture2D> callBack)
        {
            this.OnImageDownloaded = callBack;
        }

        public void TriggerCallback(Texture2D tex)
        {
            // A request made with a null callback completes without notifying anyone.
            OnImageDownloaded?.Invoke(tex);
        }
    }
}
