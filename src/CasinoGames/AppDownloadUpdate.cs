/*
 * Downloads a new app build and hands it to the platform installer. DownloadApp(object) receives
 * UpdateAppParameters, resets the heading, bar and percent text, then starts the download
 * coroutine. That coroutine starts a second one, which polls the same UnityWebRequest to drive the
 * progress bar. When the bytes arrive they are written to a fixed path, then opened as an APK
 * through an Android install intent or launched as an executable on other platforms. Download,
 * save and Android install errors show a one-button message whose callback quits the application.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;


namespace CasinoGames
{
    public class AppUpdateManager : MonoBehaviour
    {
        [SerializeField]
        private Text headingText;
        [SerializeField]
        private Text downloadingPercentText;
        [SerializeField]
        private Image downlodBar;
        private UpdateAppParameters updateAppParameters;
        /// <summary>
        /// A null argument closes the AppDownload screen instead of downloading. Any other argument
        /// is cast to UpdateAppParameters, so an object of a different type throws here.
        /// </summary>
        public void DownloadApp(object m_parameters)
        {
            if (m_parameters == null)
            {
                MainMenuController.instance.ToggleScreen(MainMenuScreens.AppDownload, false, false, null);
            }
            else
            {
                updateAppParameters = (UpdateAppParameters)m_parameters;
                headingText.text = "Downloading Updates Version " + updateAppParameters.appVersion;
                downlodBar.fillAmount = 0;
                downloadingPercentText.text = "";
                StartCoroutine(DownloadApp(updateAppParameters.appDownloadLink));
            }
        }

        public void CloseApplication()
        {
            GameManager.instance.CloseApplication();
        }
        private IEnumerator DownloadApp(string url)
        {
            // Android saves to persistentDataPath/data/build.apk, while every other platform
            // writes build.exe directly into Application.dataPath. A later download to the same
            // path overwrites the earlier file.
            string savePath = "";
            if (Application.platform == RuntimePlatform.Android)
            {
                savePath = Path.Combine(Application.persistentDataPath, "data");
                savePath = Path.Combine(savePath, "build.apk");
            }
            else
            {
                savePath = Application.dataPath + "/build.exe";
            }
            UnityWebRequest webRequest = UnityWebRequest.Get(url);
            // This is started before the request is sent so the bar updates from the first frame,
            // and both coroutines share the one request object.
            StartCoroutine(WaitAndShowDownloadBar(webRequest));
            yield return webRequest.SendWebRequest();
            // The progress coroutine polls every 0.04 s, so this pause gives it time to see isDone
            // and draw the final percentage before the install step.
            yield return new WaitForSeconds(0.1f);
            if (webRequest != null && !webRequest.isNetworkError && !webRequest.isHttpError)
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    // The data subfolder is created on first use, because File.WriteAllBytes does
                    // not create missing directories.
                    if (!Directory.Exists(Path.GetDirectoryName(savePath)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(savePath));
                    }
                }
                try
                {
                    // The download handler holds the whole response body in memory, and it is
                    // written out in a single call.
                    File.WriteAllBytes(savePath, webRequest.downloadHandler.data);
                }
                catch(Exception exc)
                {
                    MainMenuController.instance.ShowMessage("Saving file failed : " + exc.Message, () => 
                    {
                        Application.Quit();
                    }, "Ok");
                }
                if (Application.platform == RuntimePlatform.Android)
                {
                    InstallAppForAndroidPlatform(savePath);
                }
                else
                {
                    InstallEXE(savePath);
                }
            }
            else
            {
                MainMenuController.instance.ShowMessage("App Downloading Failed : " + webRequest.error, () =>
                {
                    Application.Quit();
                }, "Ok");
            }
        }

        /// <summary>
        /// Starts the downloaded executable as a separate process, and the running app carries on
        /// until something else closes it.
        /// </summary>
        private void InstallEXE(string filePath)
        {
            System.Diagnostics.Process.Start(filePath);
        }

        /// <summary>
        /// Loops while the request is unfinished, refreshing every 0.04 s; a downloadProgress of
        /// 0.5, for example, shows "50% Completed" and fills half the bar. After the loop, one last
        /// update shows the final value.
        /// </summary>
        private IEnumerator WaitAndShowDownloadBar(UnityWebRequest web)
        {
            while (web!=null && !web.isDone)
            {
                downloadingPercentText.text = (web.downloadProgress * 100).ToString() + "% Completed";
                downlodBar.fillAmount = web.downloadProgress;
                yield return new WaitForSeconds(0.04f);
            }
            if (web != null)
            {
                downloadingPercentText.text = (web.downloadProgress * 100).ToString() + "% Completed";
                downlodBar.fillAmount = web.downloadProgress;
            }
            yield return new WaitForSeconds(0.1f);
        }

        /// <summary>
        /// Builds an ACTION_VIEW intent for the saved APK through Unity's Java bridge. The file is
        /// exposed as a content URI from the androidx FileProvider, whose authority is the package
        /// name plus a fixed suffix and must match a provider declared in the app manifest. Any
        /// Java exception along the way ends in the quit message.
        /// </summary>
        private void InstallAppForAndroidPlatform(string apkPath)
        {
            try
            {
                var unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                var activity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
                var context = activity.Call<AndroidJavaObject>("getApplicationContext");
                var packageName = context.Call<string>("getPackageName");
                var providerAuthority = packageName + ".essentialkit.fileprovider";

                var intentClass = new AndroidJavaClass("android.content.Intent");
                var ACTION_VIEW = intentClass.GetStatic<string>("ACTION_VIEW");

                var intent = new AndroidJavaObject("android.content.Intent", ACTION_VIEW);
                var FLAG_ACTIVITY_NEW_TASK = intentClass.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK");
                var FLAG_GRANT_READ_URI_PERMISSION = intentClass.GetStatic<int>("FLAG_GRANT_READ_URI_PERMISSION");
                var FLAG_ACTIVITY_CLEAR_TOP = intentClass.GetStatic<int>("FLAG_ACTIVITY_CLEAR_TOP");

                var fileObject = new AndroidJavaObject("java.io.File", apkPath);
                var fileProviderClass = new AndroidJavaClass("androidx.core.content.FileProvider");
                var apkURI = fileProviderClass.CallStatic<AndroidJavaObject>("getUriForFile", context, providerAuthority, fileObject);

                // The APK MIME type routes the intent to the package installer, and the
                // read-permission flag lets the installer open the content URI. NEW_TASK and
                // CLEAR_TOP control where the installer activity sits in the task stack.
                intent.Call<AndroidJavaObject>("setDataAndType", apkURI, "application/vnd.android.package-archive");
                intent.Call<AndroidJavaObject>("addFlags", FLAG_ACTIVITY_NEW_TASK);
                intent.Call<AndroidJavaObject>("addFlags", FLAG_GRANT_READ_URI_PERMISSION);
                intent.Call<AndroidJavaObject>("addFlags", FLAG_ACTIVITY_CLEAR_TOP);

                // pass new intent with apk path
                activity.Call("startActivity", intent);
            }
            catch(Exception ex)
            {
                MainMenuController.instance.ShowMessage("Error while installing update " + ex.Message, () => { Application.Quit(); }, "Ok");
            }
        }
    }

    /// <summary>
    /// Carries the version shown in the download heading and the URL the build is fetched from. The
    /// empty constructor lets an instance be created without arguments and filled in afterwards.
    /// </summary>
    [Serializable]
    public class UpdateAppParameters
    {
        public string appVersion;
        public string appDownloadLink;
        public UpdateAppParameters(string m_version, string m_DownloadLink)
        {
            appVersion = m_version;
            appDownloadLink = m_DownloadLink;
        }

        public UpdateAppParameters()
        {
        }
    }
}
