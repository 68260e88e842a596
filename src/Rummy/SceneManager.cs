/*
 * Spawns screens as prefab instances rather than loading Unity scenes: each Scenes value maps to a
 * prefab in gameScenes. LoadScene instantiates that prefab and hands it the given parameters
 * through its ScreenParameterHolder. StartNewGame hides the open tables and then spawns an in-game
 * screen with a fresh GameData, using a private room code as the socket table id when one is
 * given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Rummy {
    public class SceneManager : MonoBehaviour {
        public static SceneManager instance;

        [SerializeField]
        private List<GameScenes> gameScenes;

        [SerializeField]
        private GameObject loaderCanvas;

        private int spawnCount = 0;

        private void Awake()
        {
            instance = this;   
        }

        public void StartNewGame(RoomData roomData, string privateTableRoomCode = "", bool isAvoidMovingOnTop = false)
        {            
            GameManager.instance.HideAllGames();            
            GameData data = new GameData(roomData);
            data.IsAvoidMovingOnTop = isAvoidMovingOnTop;

            if (!string.IsNullOrEmpty(privateTableRoomCode))
            {
                data.SetSocketTableId(privateTableRoomCode);
            }
            LoadScene(Scenes.InGame, data);
        }

        public void LoadScene(Scenes sceneName, params System.Object[] parameters)
        {
            StartCoroutine(WaitAndLoadScene(sceneName, parameters));
        }

        private IEnumerator WaitAndLoadScene(Scenes sceneName, System.Object[] parameters)
        {            
            // StartCoroutine runs the coroutine up to its first yield at once, so the screen is
            // spawned during the LoadScene call itself.
            SpawnScreen(sceneName, new ScreenParameters(parameters));

            yield return new WaitForEndOfFrame();
        }

        private void SpawnScreen(Scenes sceneName, ScreenParameters parameters)
        {
            // A scene name that is not listed spawns nothing. Each spawn appends a running counter
            // to the instance name, so a second spawn is named name_2 and copies stay
            // distinguishable.
            GameScenes item = gameScenes.Find(o => o.sceneName == sceneName);

            if (item != null)
            {
                var tmp = Instantiate(item.scene, Vector3.zero, Quaternion.identity);
                spawnCount++;
                tmp.name += "_" + spawnCount;
                tmp.GetComponent<ScreenParameterHolder>().SetParameters(parameters);
            }
        }
    }    

    [Serializable]
    public class GameScenes
    {
        public string gameId;
        public Scenes sceneName;
        public GameObject scene;

        public GameScenes()
        {

        }

        public GameScenes(Scenes m_sceneName, GameObject scene)
        {
            sceneName = m_sceneName;
            this.scene = scene;
        }

        public GameScenes Clone()
        {
            return new GameScenes { gameId = gameId, sceneName = sceneName, scene = scene };
        }

    }
}
