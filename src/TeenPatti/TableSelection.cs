/*
 * Builds one button for each table sprite in GlobalGameManager and restores the saved choice on
 * Start. On selection it saves the index and shows that sprite as the current table.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TeenPatti
{
    public class TableSelection : MonoBehaviour
    {
        public GameObject tableObj;
        public Transform container;
        public Image currentTableSprite;

        private List<Transform> optionTables;

        private void Start()
        {
            optionTables = new List<Transform>();
            var tableSprites = GlobalGameManager.instance.tableSprites;
            for (int i = 0; i < tableSprites.Length; i++)
            {
                var instance = Instantiate(tableObj, container);
                instance.GetComponent<Image>().sprite = tableSprites[i];
                // The index is stored as the object name; SelectTableOption matches options by
                // this string and parses it back to an index.
                instance.name = i.ToString();
                optionTables.Add(instance.transform);
                // Copied into a local so each listener captures its own name.
                var nameLocal = instance.name;
                instance.GetComponent<Button>().onClick.AddListener(() => SelectTableOption(nameLocal));
            }

            SelectTableOption(PlayerPrefsData.GetInt(PrefsKey.TableSpriteIndex).ToString());
        }

        /// <summary>
        /// Marks the chosen option with its Select child and disables its button so it can't be
        /// picked again; a name that matches no option saves nothing.
        /// </summary>
        private void SelectTableOption(string name)
        {
            for (int i = 0; i < optionTables.Count; i++)
            {
                optionTables[i].Find("Select").gameObject.SetActive(optionTables[i].name == name);
                optionTables[i].GetComponent<Button>().enabled = (optionTables[i].name != name);

                if (optionTables[i].name == name)
                {
                    PlayerPrefsData.SaveData(PrefsKey.TableSpriteIndex, int.Parse(name));
                    currentTableSprite.sprite = GlobalGameManager.instance.tableSprites[int.Parse(name)];
                }
            }
        }
    }
}
