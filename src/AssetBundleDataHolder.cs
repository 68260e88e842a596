/*
 * Keeps the downloaded scene list in a static field: the setter stores a copy of the given list,
 * and the getter creates an empty list if none was set yet.
 */
using CasinoGames;
using System.Collections.Generic;
using UnityEngine;

public static class AssetBundleDataHolder
{
    private static List<GameManager.SceneData> scenesPrefabList;

    public static void SetDownloadedAssetBundleData(List<GameManager.SceneData> m_SceneData)
    {
        scenesPrefabList = new List<GameManager.SceneData>(m_SceneData);
    }

    public static List<GameManager.SceneData> GetDownloadedAssetBundleData()
    {
        if (scenesPrefabList == null)
        {
            scenesPrefabList = new List<GameManager.SceneData>();
        }
        return scenesPrefabList;
    }
}
