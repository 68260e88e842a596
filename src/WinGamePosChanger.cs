/*
 * Shifts the betting row and amount column left and widens the betting cells for each inactive
 * contest, so the layout closes the gap left by hidden contests.
 */
using UnityEngine;

public class WinGamePosChanger : MonoBehaviour
{
    [SerializeField]
    private RectTransform _contestParent ,
                          _bettingRow,
                          _bettingColumn,
                          _amountColumn;

    [SerializeField]
    private GridLayoutScript _gridLayoutGroup;

    Vector3 _initialBettingRowPos , _initialAmountColumnPos;
    private const float SINGLE_CONTEST_GRID_SIZE = 5.4f,
                        SINGLE_CONTEST_MOVE_OFFSET = 52.4f;


    void Start()
    {
        // Positions are cached once, and UpdatePos always offsets from these cached values, so
        // repeated calls do not accumulate.
        _initialAmountColumnPos = _amountColumn.position;
        _initialBettingRowPos = _bettingRow.position;
    }

    void Update()
    {
        // Pressing A re-runs the layout update.
        if (Input.GetKeyDown(KeyCode.A))
            UpdatePos();
    }

    public void UpdatePos()
    {
        int inactiveCount = 0;
        for (int i = 0; i < _contestParent.childCount; i++)
        {
            if (!_contestParent.GetChild(i).gameObject.activeInHierarchy)
                inactiveCount++;
        }

        // Two inactive contests move both elements by -104.8 on x and widen each cell by 10.8.
        var amountPointToMove =  inactiveCount * -SINGLE_CONTEST_MOVE_OFFSET;

        var amountColumnPos = _initialAmountColumnPos;
        amountColumnPos.x += amountPointToMove;
        _amountColumn.position = amountColumnPos;

        var bettingRowPos = _initialBettingRowPos;
        bettingRowPos.x += amountPointToMove;
        _bettingRow.position = bettingRowPos;


        var defaultGridSize = _gridLayoutGroup.GetDefaultSize();
        defaultGridSize.x += inactiveCount * SINGLE_CONTEST_GRID_SIZE;

        for (int i = 0; i < _bettingColumn.childCount; i++)
        {
            _bettingColumn.GetChild(i).GetComponent<RectTransform>().sizeDelta = defaultGridSize;
        }

        _gridLayoutGroup.ChangePos(defaultGridSize);

    }
}
