/*
 * Holds, as a ScriptableObject asset, the main-menu and in-game screen prefabs plus two single
 * prefabs. The Prefabs property loads the asset from Resources on first read and caches it. Each
 * of the two nested groups keeps entries that pair a prefab with a screen enum and a layer.
 * RemoveEmptyEntries strips entries whose prefab is gone, and GetPrefabsAsScreen turns the list
 * into ScreenData records in the form ScreenLoader.Init takes. ScreenData's constructor calls
 * TryGetComponent on the prefab, so clean a list before converting it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ludo
{
    [CreateAssetMenu(fileName = "Screen Prefab Container", menuName = "Scriptables/Screen Prefab Container")]
    public class PrefabContainer : ScriptableObject
    {
		public MainMenu mainMenu;
		public InGame inGame;
		public GameObject calenderPrefab;
        public GameObject imagePicker;
        /// <summary>
        /// Cache filled by the Prefabs getter, so the Resources load runs again only while this
        /// reads as null.
        /// </summary>
        static PrefabContainer _prefabContainer;

        [System.Serializable]
        public class MainMenu
        {
			public List<ScreenPrefab> listOfScreenPrefabs;

            /// <summary>
            /// An entry counts as empty when it or its prefab is null, and a null or empty list is
            /// left alone. After each RemoveAt, i steps back so the element shifted into slot i is
            /// checked too. For example, with [A, null, null, B] the index returns to 1 twice and
            /// both nulls go.
            /// </summary>
            public void RemoveEmptyEntries()
			{
				if (listOfScreenPrefabs != null && listOfScreenPrefabs.Count > 0)
				{
					for (int i = 0; i < listOfScreenPrefabs.Count; i++)
					{
						if (listOfScreenPrefabs[i] == null || listOfScreenPrefabs[i].screenObject == null)
						{
							listOfScreenPrefabs.RemoveAt(i);
							i--;
						}
					}
				}
			}

            /// <summary>
            /// Copies the entries in list order, using the MainMenuScreens value cast to int as the
            /// ID. Unlike RemoveEmptyEntries, it reads Count directly, so a null list throws here.
            /// </summary>
            public List<ScreenData> GetPrefabsAsScreen()
			{
				List<ScreenData> list = new List<ScreenData>();

				for (int i = 0; i < listOfScreenPrefabs.Count; i++)
				{
					list.Add(new ScreenData((int)listOfScreenPrefabs[i].screenName, listOfScreenPrefabs[i].screenObject, listOfScreenPrefabs[i].layer));
				}

				return list;
			}

			[System.Serializable]
			public class ScreenPrefab
			{
				public GameObject screenObject;
				public MainMenuScreens screenName;
				public ScreenLayer layer;
			}
		}

        [System.Serializable]
        public class InGame
        {
			public List<ScreenPrefab> listOfScreenPrefabs;

			/// <summary>
			/// Same backward-stepping scan as the main-menu version, here over InGameScreens
			/// entries.
			/// </summary>
			public void RemoveEmptyEntries()
			{
				if (listOfScreenPrefabs != null && listOfScreenPrefabs.Count > 0)
				{
					for (int i = 0; i < listOfScreenPrefabs.Count; i++)
					{
						if (listOfScreenPrefabs[i] == null || listOfScreenPrefabs[i].screenObject == null)
						{
							listOfScreenPrefabs.RemoveAt(i);
							i--;
						}
					}
				}
			}

			/// <summary>
			/// IDs come from the InGameScreens value cast to int.
			/// </summary>
			public List<ScreenData> GetPrefabsAsScreen()
			{
				List<ScreenData> list = new List<ScreenData>();

				for (int i = 0; i < listOfScreenPrefabs.Count; i++)
				{
					list.Add(new ScreenData((int)listOfScreenPrefabs[i].screenName, listOfScreenPrefabs[i].screenObject, listOfScreenPrefabs[i].layer));
				}

				return list;
			}

			[System.Serializable]
			public class ScreenPrefab
			{
				public GameObject screenObject;
				public InGameScreens screenName;
				public ScreenLayer layer;
			}
		}

		/// <summary>
		/// Resources.Load returns null when no asset is at that path, so the property then returns
		/// null and tries again on the next read.
		/// </summary>
		public static PrefabContainer Prefabs
		{
			get
            {
                if (_prefabContainer == null)
                {
                    _prefabContainer = Resources.Load<PrefabContainer>("Scriptables/ScreenPrefabContainer");
                }
				return _prefabContainer;
			}
		}

		/// <summary>
		/// Cleans both groups, skipping any group that is null.
		/// </summary>
		public void RemoveEmptyEntries()
		{
			if (mainMenu != null)
			{
				mainMenu.RemoveEmptyEntries();
			}

			if (inGame != null)
			{
				inGame.RemoveEmptyEntries();
			}
		}
	}

}
