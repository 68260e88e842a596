/*
 * Downloads the game-scenes asset bundle at startup and shows its progress on a fill bar and a
 * percent label. It then loads one prefab per game scene and hands the list to both
 * AssetBundleDataHolder and GameManager.instance. The Start coroutine derives a cache version from
 * the app version, waits for the cache system, polls the download every 0.05 seconds, and reveals
 * the progress UI only after two seconds. On an error it logs and stops, leaving this object in
 * place; on success it unloads the bundle while keeping the loaded assets, then destroys itself.
 */
using CasinoGames;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BundleWebLoader : MonoBehaviour
{
    [SerializeField] Image barImage;
    [SerializeField] Text percentText;

    [SerializeField] Canvas _canvas;
    [SerializeField] GameObject _rootObject;
    [SerializeField] GameObject uiParent;

    IEnumerator Start()
    {
        // The progress UI starts hidden and appears only if the download turns out to be slow.
        uiParent.SetActive(false);
        AdjustCanvas();
        barImage.fillAmount = 0.0f;
        percentText.text = "";
        // The cache version encodes the app version in base 11: each digit keeps its value and
        // every other character counts as 10, so different versions get different cache versions.
        int bundleVersion = 1;
        string version = Application.version;
        // Worked example for version "1.2": start at 1, '1' gives 1*11+1=12, '.' gives
        // 12*11+10=142, '2' gives 142*11+2=1564.
        for (int i = 0; i < version.Length; i++)
        {
            bool result = char.IsDigit(version[i]);
            if (result)
            {
                bundleVersion = bundleVersion * 11 + int.Parse(version[i].ToString());
            }
            else
            {
                bundleVersion = bundleVersion * 11 + 10;
            }
        }

        // LoadFromCacheOrDownload needs the cache system ready, so the coroutine yields one frame
        // at a time until it is.
        while (!Caching.ready)
        {
            yield return null;
        }
        WWW www = WWW.LoadFromCacheOrDownload("https://www.gamehost.example/roulette/gamescenes", bundleVersion);
        float downloadingStartTime = Time.realtimeSinceStartup;
        while (!www.isDone)
        {
            percentText.text = ((int)(www.progress * 100)).ToString() + "%";
            barImage.fillAmount = www.progress;

            yield return new WaitForSeconds(0.05f);
            // The UI is shown only while the download is still running two seconds after it began,
            // so fast loads finish without showing it.
            if (!www.isDone && (Time.realtimeSinceStartup - downloadingStartTime) >= 2.0f)
            {
                uiParent.SetActive(true);
            }
        }

        yield return new WaitForSeconds(0.05f);

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
            yield break;
        }
        else
        {
            // Each asset name is paired with its Scenes value; a name not in the bundle makes
            // LoadAsset return null, and that null is stored in the list.
            var scenesListAssetBundles = www.assetBundle;
            List<GameManager.SceneData> result = new List<GameManager.SceneData>();

            result.Add(new(scenesListAssetBundles.LoadAsset<GameObject>("AmericanRoulette"), Scenes.AmericanRoulette));
            result.Add(new(scenesListAssetBundles.LoadAsset<GameObject>("AndarBahar"), Scenes.AndarBahar));
            result.Add(new(scenesListAssetBundles.LoadAsset<GameObject>("BullRace"), Scenes.BullRace));
            result.Add(new(scenesListAssetBundles.LoadAsset<GameObject>("CarRace"), Scenes.CarRaceGame));
            result.Add(new(scenesListAssetBundles.LoadAsset<GameObject>("DragonVsTiger"), Scenes.DragonVsTiger));
            result.Add(new(scenesListAssetBundles.LoadAsset<GameObject>("FunTarget"), Scenes.FunTarget));
            result.Add(new(scenesListAssetBundles.LoadAsset<GameObject>("FunTargetTimer"), Scenes.FunTargetTimer));
            result.Add(new(scenesListAssetBundles.LoadAsset<GameObject>("HorseGame"), Scenes.HorseGame));
            result.Add(new(scenesListAssetBundles.LoadAsset<GameObject>("PingPong"), Scenes.PingPong));
            result.Add(new(scenesListAssetBundles.LoadAsset<GameObject>("Spin2WinProTimer"), Scenes.Spin2WinProTimer));
            result.Add(new(scenesListAssetBundles.LoadAsset<GameObject>("SuperOver"), Scenes.SuperOver));
            result.Add(new(scenesListAssetBundles.LoadAsset<GameObject>("Win100"), Scenes.Win100));

            // Both receivers get the same list object; the static holder keeps its own copy of it.
            AssetBundleDataHolder.SetDownloadedAssetBundleData(result);
            GameManager.instance.SetDownloadedAssetBundleData(result);

            // Unload(false) frees the bundle but keeps the prefabs just loaded, which the list
            // still references.
            scenesListAssetBundles.Unload(false);
            www.Dispose();

            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Copies the canvas scale to the root and stretches only x by the actual aspect over 1366:768;
    /// for example, canvas x 1 on a 2340x1080 screen gives 1/1.7786*2.1667 ≈ 1.218, while y and z
    /// keep the canvas values.
    /// </summary>
    private void AdjustCanvas()
    {
        _canvas.worldCamera = Camera.main;

        // maintain the size of the canvas root object for landscape mode, as for each opposite, scaling will take care
        Vector3 scale = _canvas.transform.localScale;
        float deviceAspectRatio = 1366f / 768f; //landscape mode aspect ratio
        float actualAspectRatio = (float)Screen.width / (float)Screen.height; // landscape mode expect big width and less height (Calculating ratio)
        float tempScale = scale.x / deviceAspectRatio;    //calculate the original device scale x
        scale.x = tempScale * actualAspectRatio;    // calculate new scale x for small screens
        _rootObject.transform.localScale = scale;   // set the root object scale as desired scale
    }
}
