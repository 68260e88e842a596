/*
 * Shows a team filter screen whose entries are built from teamsParent's children, indexed by child
 * order. A caller opens it through ToggleScreen with the selected indices and a callback, and each
 * entry's button toggles its own check icon. The "ok" event hides the screen and passes the
 * checked indices to the callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TeamSelectionUiManager : MonoBehaviour
{
    public static TeamSelectionUiManager instance;
    [SerializeField] Transform teamsParent;
    [SerializeField] GameObject screenObj;
    [SerializeField] GameObject selectAllActiveIcon;

    List<Team> teamsList = new List<Team>();

    /// <summary>
    /// Set by the last ToggleScreen call that showed the screen with a list; hiding the screen does
    /// not clear it.
    /// </summary>
    System.Action<List<int>> _callBackMethod;
    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        for (int i = 0; i < teamsParent.childCount; i++)
            teamsList.Add(new Team(teamsParent.GetChild(i)));
        ToggleScreen(false);
    }

    public void ToggleScreen(bool isShow, List<int> selectedTeams = null, System.Action<List<int>> callBack = null)
    {
        screenObj.SetActive(isShow);
        if (isShow && selectedTeams != null)
        {
            _callBackMethod = callBack;
            for (int i = 0; i < teamsList.Count; i++)
            {
                teamsList[i].ToggleActiveIcon(selectedTeams.Contains(i));
            }
            // The select-all icon is lit when the given list has at least as many entries as there
            // are teams.
            selectAllActiveIcon.SetActive(selectedTeams.Count >= teamsList.Count);
        }
    }

    public void HandleClick(string eventName)
    {
        switch (eventName)
        {
            case "back":
                ToggleScreen(false);
                break;

            case "ok":
                ToggleScreen(false);
                ApplyFilters();
                break;

            case "teamAll":
                // Turning select-all off clears every team and then rechecks team 0, so one team
                // always stays selected.
                selectAllActiveIcon.SetActive(!selectAllActiveIcon.activeInHierarchy);
                for (int i = 0; i < teamsList.Count; i++)
                    teamsList[i].ToggleActiveIcon(selectAllActiveIcon.activeInHierarchy);
                if (!selectAllActiveIcon.activeInHierarchy)
                    teamsList[0].ToggleActiveIcon(true);
                break;

            default:
                Debug.LogError("Unhandled event name found = " + eventName);
                break;
        }
    }

    void ApplyFilters()
    {
        List<int> selectedTeams = new List<int>();
        for (int i = 0; i < teamsList.Count; i++)
        {
            if(teamsList[i].IsIconActive())
                selectedTeams.Add(i);

        }
        // An empty selection falls back to team 0, so the callback never gets an empty list; if no
        // callback is stored, nothing is sent.
        if (selectedTeams.Count <= 0)
            selectedTeams.Add(0);
        _callBackMethod?.Invoke(selectedTeams);
    }

    [System.Serializable]
    public class Team
    {
        public GameObject activeIcon;

        public Team(Transform parentTransform)
        {
            CommonUtility.TryGetGameObjectInChild(parentTransform, "CheckMarkBg/Icon",out activeIcon);
            var btn = parentTransform.GetComponent<Button>();
            if (btn != null)
            {
                // Removing existing listeners first keeps a button from toggling twice if a Team
                // is built again for the same child.
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() =>
                {
                    ToggleActiveIcon();
                });
            }

        }

        public void ToggleActiveIcon()
        {
            activeIcon.SetActive(!activeIcon.activeSelf);
        }

        public void ToggleActiveIcon(bool isShow)
        {
            activeIcon.SetActive(isShow);
        }

        public bool IsIconActive()
        {
            return activeIcon.activeSelf;
        }
    }
}
