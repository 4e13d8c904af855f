/*
 * Runs a square board of Flower objects for a connect-and-clear puzzle. mFlowerList holds the
 * flowers by [row][col], with row 0 at the top, and mFlowerPosList holds the world slot positions
 * recorded by CreateFlowers. In Normal mode, Update turns pointer drags into a chain of adjacent
 * same-colored flowers and draws it with the LineRenderer. Releasing a chain of three or more
 * starts a combo coroutine, which destroys flowers, reports score through the add-score callback
 * and then calls the fall callback. FallAllFlowers and FillFlowersFromTop compact and refill the
 * grid and signal completion through finish actions. SingleSelect mode lets the player pick one
 * flower, and every grid change keeps each flower's mRow/mCol equal to its slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Must be built with CreateFlowers before other grid methods are used, because the slot positions
/// exist only after that call; SetComboFlowersCallback must also be called before any combo runs,
/// since the combo coroutines invoke both callbacks without null checks.
/// </summary>
public class Board : MonoBehaviour {
    /// <summary>
    /// None makes Update ignore all input. Switching modes through OperateMode clears any chain or
    /// single selection in progress.
    /// </summary>
    public enum EOperateMode
    {
        None,
        Normal, //normal mode is the way as they are, two or more flowers are connected can be eliminated
        SingleSelect, //single select mode is used when change a flower to stone or ladybug, only one flower can be selected
    }

    /// <summary>
    /// These start as Unity's stock colors, and Start replaces them with parsed HTML colors.
    /// Because they are static, every Board shares them, and GetColorValue and the static getters
    /// return the stock colors until some Board has run Start.
    /// </summary>
    private static Color mLineColorRed = Color.red;
    private static Color mLineColorGreen = Color.green;
    private static Color mLineColorBlue = Color.blue;
    private static Color mLineColorYellow = Color.yellow;

    /// <summary>
    /// Side length of the square grid. CreateFlowers overwrites it from the level data, and
    /// GetRandomNormalFlower and the stone sweep in the fall process use it as both row and column
    /// count.
    /// </summary>
    private int mBoardStage = 6;
    private int mMinNumber = 1;
    private int mMaxNumber = 3;

    /// <summary>
    /// Each inner list is one row, filled left to right. A null entry marks an empty slot. Every
    /// write here must keep flower.mRow/mCol equal to the indices, because removal and swapping
    /// look flowers up by those fields.
    /// </summary>
    private List<List<Flower>> mFlowerList = new List<List<Flower>>();
    /// <summary>
    /// World positions of every slot, recorded once in CreateFlowers. They are the fixed targets
    /// for MoveTo and the spawn points for new flowers.
    /// </summary>
    private List<List<Vector3>> mFlowerPosList = new List<List<Vector3>>();

    public LineRenderer m_SelectionLine;
    /// <summary>
    /// True from a pointer press made off the UI until the matching release. While it is set, the
    /// line's last point follows the pointer.
    /// </summary>
    private bool mMouseDown = false;
    private Vector3 mMouseDownPos;
    /// <summary>
    /// The chain in drag order. Its last element is the tail that adjacency is measured from, and
    /// its second-to-last element is the target for backtracking.
    /// </summary>
    private List<Flower> mSelectedFlowerList = new List<Flower>();


    private EOperateMode mOperateMode = EOperateMode.Normal;
    public int BoardStage { get { return mBoardStage; } }
    public List<List<Flower>> FlowerList { get { return mFlowerList;} }

    /// <summary>
    /// Invoked as (color, score, flag). _ComboFlowers passes true both times. _ComboAllFlowers
    /// passes true for the chain score, false for each per-color sweep and false for the final
    /// fall.
    /// </summary>
    private OnComboFlowersCallback mOnComboCallBack_AddScore;
    private OnComboFlowersCallback mOnComboCallBack_FallFlowers;
    /// <summary>
    /// Converts the world pointer position into this object's local space: the pointer is assigned
    /// to its position and read back as localPosition, which is the space the selection line points
    /// use.
    /// </summary>
    public GameObject m_PosCalculateHelperObj;
    public void SetComboFlowersCallback( OnComboFlowersCallback funcAddScore, OnComboFlowersCallback funcFallFlowers )
    {
        mOnComboCallBack_AddScore = funcAddScore;
        mOnComboCallBack_FallFlowers = funcFallFlowers;
    }
    public static Color RedColor { get { return mLineColorRed; } }
    public static Color GreenColor { get { return mLineColorGreen; } }
    public static Color BlueColor { get { return mLineColorBlue; } }
    public static Color YellowColor { get { return mLineColorYellow; } }
	// Use this for initialization
    void Start()
    {
        // Runs on Start, so these colors exist only after the first frame this Board is active.
        // Any line color or GetColorValue call made earlier sees the stock Unity colors.
        ColorUtility.TryParseHtmlString("#ff688b", out mLineColorRed);
        ColorUtility.TryParseHtmlString("#08ff75", out mLineColorGreen);
        ColorUtility.TryParseHtmlString("#34d5ff", out mLineColorBlue);
        ColorUtility.TryParseHtmlString("#ffdb31", out mLineColorYellow);
    }

    /// <summary>
    /// Builds a centered grid. For example, with stage 6 and a flower 1 unit wide and tall, the gap
    /// is 0.3 and the step is 1.3. The first row sits at y = (3 - 0.5) * 1.3 = 3.25, each row
    /// starts at x = -3.25, and each later row moves down by 1.3. mBoardStage is assigned before
    /// the already-created guard, so a rejected second call still changes it.
    /// </summary>
    public void CreateFlowers(StaticData.Data.LevelData levelData)
    {
        mBoardStage = levelData.mStage;
        if(mFlowerList.Count > 0)
        {
            Debug.LogError("Board.CreateFlowers error: Already created!");
            return;
        }

        // A throwaway instance is made only to read FlowerSize from the prefab's component.
        // Destroy removes it at the end of the frame.
        GameObject prefab = H.GetResource("Flower", "Prefabs") as GameObject;
        GameObject tempObj = GameObject.Instantiate(prefab);
        Vector3 flowerSize = tempObj.GetComponent<Flower>().FlowerSize;
        float spaceDistance = 0.3f * flowerSize.x;
        GameObject.Destroy(tempObj);

        Vector3 curPos = Vector3.zero;
        curPos.z = -0.1f;
        // z = -0.1 puts the flowers slightly in front of the board plane. The y value is the top
        // row's center, which places row 0 at the top.
        curPos.y = (mBoardStage / 2.0f - 0.5f) * (flowerSize.y + spaceDistance);
        for (int row = 0; row < mBoardStage; ++row)
        {
            List<Flower> flowerRow = new List<Flower>();
            mFlowerList.Add(flowerRow);
            curPos.x = -(mBoardStage / 2.0f - 0.5f) * (flowerSize.x + spaceDistance);

            List<Vector3> posRow = new List<Vector3>();
            mFlowerPosList.Add(posRow);
            for (int col = 0; col < mBoardStage; ++col)
            {
                EFlowerType createType = GameLogic.mInstance.RandFlowerType();
                if( row == mBoardStage - 1 && createType == EFlowerType.Stone )
                {
                    //the last flower can't be stone,
                    //otherwise next fall will have no place for new flowers
                    createType = EFlowerType.Normal;
                }
                // A null placeholder keeps the row indexable. CreateFlower writes into [row][col]
                // and logs an error if the slot is not already null.
                flowerRow.Add(null);
                // mFlowerPosList[row][col] does not exist yet at this point, so CreateFlower falls
                // back to Vector3.zero. The real position comes from the next line, which sets
                // localPosition relative to the board.
                Flower flower = CreateFlower(row, col, createType, levelData);
                flower.transform.localPosition = curPos;
                // The world position is stored, not the local one. Later MoveTo and spawn code use
                // these as world coordinates.
                posRow.Add(flower.transform.position);
                curPos.x += (flowerSize.x + spaceDistance);
            }
            curPos.y -= (flowerSize.y + spaceDistance);
        }

        // Switch flowers need a starting direction, and they get one only after the whole grid
        // exists.
        List<Flower> switchFlowers = GetSwitchFlowers();
        foreach( Flower switchFlower in switchFlowers )
        {
            SwitchFlower switchCompo = switchFlower.GetComponentInChildren<SwitchFlower>();
            if( switchCompo != null )
            {
                switchCompo.RandomNextDir();
            }
        }
    }

    /// <summary>
    /// Spawns one flower at the stored slot position and registers it in the grid. The slot should
    /// be empty; a filled slot is only logged, and the old reference is overwritten.
    /// </summary>
    public Flower CreateFlower(int row, int col, EFlowerType type, StaticData.Data.LevelData levelData)
    {
        //for test
        if( mFlowerList[row][col] != null )
        {
            Debug.LogError("Board.CreateFlower: [" + row + "][" + col + "] slot is not null");
        }

        // The number range is numberStart to numberStart + 2 inclusive. Random.Range with ints
        // excludes its upper bound, hence the + 1 below. For example, a start of 2 yields 2, 3 or
        // 4.
        int numberStart = levelData.mNumberStart;
        int numberEnd = numberStart + 2;
        GameObject prefab = H.GetResource("Flower", "Prefabs") as GameObject;
        
        Vector3 createPos = Vector3.zero;
        try
        {
            // During the first build in CreateFlowers this index does not exist yet. The empty
            // catch keeps zero, and CreateFlowers positions the flower itself.
            createPos = mFlowerPosList[row][col];
        }
        catch
        {
        }
        GameObject objFlower = GameObject.Instantiate(prefab);
        objFlower.transform.parent = this.transform;
        objFlower.transform.localScale = Vector3.one;
        objFlower.transform.position = createPos;
        objFlower.name = "Flower_" + row + "_" + col;
        Flower flower = objFlower.GetComponent<Flower>();

        // The grid slot is set before LoadData, so the flower is already registered under the same
        // row and column it is given.
        mFlowerList[row][col] = flower;
        flower.LoadData(row, col, type, Flower.RandColorType, UnityEngine.Random.Range(numberStart, numberEnd + 1));
        return flower;
    }
    /// <summary>
    /// An index outside the stored grid is logged and yields Vector3.zero instead of throwing.
    /// </summary>
    public Vector3 GetFlowerPos(int row, int col)
    {
        try
        {
            return mFlowerPosList[row][col];
        }
        catch (Exception e)
        {
            Debug.LogError("Board.GetFlowerPos:" + e.ToString());
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Brings the existing grid in line with a saved state, cell by cell. A null cell removes the
    /// flower, a missing flower is created, and a present flower is reloaded; a cell that is null
    /// on both sides is left alone. The loops follow the snapshot's dimensions, so a snapshot
    /// larger than the board throws on the grid index.
    /// </summary>
    public void LoadFromSnapshot( List<List<GameStateSnapshot.FlowerSnapshot>> snapshot )
    {
        if( mFlowerList.Count == 0 )
        {
            Debug.LogError("Board was not initialized. Unable to call LoadFromSnapshot method");
            return ;
        }

        for( int row=0 ; row<snapshot.Count ; ++row )
        {
            List<GameStateSnapshot.FlowerSnapshot> flowerSnapshotRow = snapshot[row];
            for( int col = 0 ; col<flowerSnapshotRow.Count ; ++col )
            {
                GameStateSnapshot.FlowerSnapshot flowerSnapshot = flowerSnapshotRow[col];
                Flower flower = mFlowerList[row][col];
                if( flowerSnapshot == null && flower != null )
                {
                    mFlowerList[row][col] = null;
                    Destroy(flower.gameObject);
                    continue;
                }
                else if( flowerSnapshot != null && flower == null )
                {
                    // Built here rather than through CreateFlower because type, color and number
                    // come from the snapshot instead of being random.
                    GameObject prefab = H.GetResource("Flower", "Prefabs") as GameObject;
                    GameObject objFlower = GameObject.Instantiate(prefab);

                    objFlower.name = "Flower_" + row + "_" + col;
                    objFlower.transform.parent = this.transform;
                    objFlower.transform.localScale = Vector3.one;
                    objFlower.transform.localPosition = mFlowerPosList[row][col];
                    
                    Flower createdFlower = objFlower.GetComponent<Flower>();
                    mFlowerList[row][col] = createdFlower;
                    createdFlower.LoadData( row, col, flowerSnapshot.mMainType, flowerSnapshot.mColorType, flowerSnapshot.mNumber);
                    createdFlower.NumberIncreased = flowerSnapshot.mIsNumberIncreased;
                }
                else if( flowerSnapshot != null && flower != null )
                {
                    // The existing GameObject is reused, and only its data and increased flag are
                    // replaced.
                    flower.LoadData( row, col, flowerSnapshot.mMainType, flowerSnapshot.mColorType, flowerSnapshot.mNumber);
                    flower.NumberIncreased = flowerSnapshot.mIsNumberIncreased;
                }
            }
        }
    }


    /// <summary>
    /// Cleared at the start of _ComboFlowers and set inside whichever add-score path runs, possibly
    /// from a fly-effect coroutine some frames later. _ComboFlowers polls it so the fall callback
    /// never runs before the score has been added.
    /// </summary>
    private bool mAddScoreCallBackCalled = false;

	/// <summary>
	/// Input is read every frame, but only in Normal or SingleSelect mode.
	/// </summary>
	void Update () {
        if( mOperateMode == EOperateMode.None )
        {
            return;
        }
        if( mOperateMode == EOperateMode.Normal )
        {
            UpdateInputForNormalMode();
        }
        else if( mOperateMode == EOperateMode.SingleSelect )
        {
            UpdateInputForSingleSelectMode();
        }
    }

    /// <summary>
    /// A press clears the previous chain. A release either starts a combo (three or more flowers)
    /// or cancels the chain. While the pointer is held, the flower under it is offered to
    /// OnPointerOverFlower and the line's loose end follows the pointer.
    /// </summary>
    private void UpdateInputForNormalMode()
    {
        // A press made over a UI element never starts a drag.
        if (mMouseDown == false && H.IsPointerDown() && H.IsPointerOverUIObject() == false)
        {
            mMouseDown = true;
            mMouseDownPos = H.PointerPosition;

            // Leftovers from a chain whose combo already ran are cleared here, before new
            // selection begins.
            foreach (Flower flower in mSelectedFlowerList)
            {
                flower.SetSelected(false);
                flower.NumberIncreased = false;
            }
            mSelectedFlowerList.Clear();
            m_SelectionLine.positionCount = 0;
            UpdateFlowerNumbers();
        }
        else if (mMouseDown == true && H.IsPointerUp() == true)
        {
            mMouseDown = false;
            if( mSelectedFlowerList.Count > 0 )
            {
                // On release, the loose end snaps to the tail flower so the line no longer trails
                // to the pointer.
                Vector3 endPos = mSelectedFlowerList[mSelectedFlowerList.Count-1].transform.position;
                endPos.z = 0;
                m_SelectionLine.SetPosition(m_SelectionLine.positionCount-1, endPos);
            }
            // Chains shorter than three are cancelled. Three or more super flowers in the chain
            // trigger the whole-board clear instead of a normal combo.
            if (mSelectedFlowerList.Count >= 3)
            {
                if (SuperFlowerCountInSelection >= 3)
                {
                    StartCoroutine(_ComboAllFlowers());
                }
                else
                {
                    StartCoroutine(_ComboFlowers());
                }
            }
            else
            {
                foreach (Flower flower in mSelectedFlowerList)
                {
                    flower.SetSelected(false);
                    flower.NumberIncreased = false;
                }
                mSelectedFlowerList.Clear();
                m_SelectionLine.positionCount = 0;
                UpdateFlowerNumbers();
                // Resets the running score preview to zero. Green is passed only as a color
                // argument.
                AddupScoreTextController.UpdateScore(0, EColorType.Green);
            }
        }

        if (mMouseDown == true)
        {
            // z is zeroed so the hit test runs in the board plane.
            Vector3 pointerPos = Camera.main.ScreenToWorldPoint(H.PointerPosition);
            pointerPos.z = 0;
            foreach (List<Flower> flowerRow in mFlowerList)
            {
                foreach (Flower flower in flowerRow)
                {
                    if (flower == null)
                        continue;
                    if (flower.ContainsPoint(pointerPos))
                    {
                        OnPointerOverFlower(flower);
                        // The break leaves only the current row's loop; the remaining rows are
                        // still tested.
                        break;
                    }
                }
            }
            
            if( mSelectedFlowerList.Count > 0 )
            {
                // Example: if the pointer is 0.2 units from the tail's line point, the loose end
                // is drawn at the tail; at 0.4 units it follows the pointer. This prevents a tiny
                // stub when the finger rests on the tail.
                m_PosCalculateHelperObj.transform.position = pointerPos;
                Vector3 curpointerPos = m_PosCalculateHelperObj.transform.localPosition;
                if (m_SelectionLine.positionCount > 1)
                {
                    Vector3 lastPos = m_SelectionLine.GetPosition(m_SelectionLine.positionCount - 2);
                    if ((curpointerPos - lastPos).magnitude < 0.333f)
                    {
                        curpointerPos = lastPos;
                    }
                }
                m_SelectionLine.SetPosition(m_SelectionLine.positionCount - 1, curpointerPos);
            }
        }
    }
    /// <summary>
    /// Color of the first non-super flower in the chain. It is None when the chain is empty or made
    /// only of super flowers, so super flowers never fix the chain's color.
    /// </summary>
    private EColorType SelectedFlowerColorType
    {
        get
        {
            EColorType resultType = EColorType.None;
            foreach (Flower flower in mSelectedFlowerList)
            {
                if (flower.mMainType != EFlowerType.SuperFlower)
                {
                    resultType = flower.mColorType;
                    break;
                }
            }
            return resultType;
        }
    }
    /// <summary>
    /// Drives the combo choice: three or more triggers _ComboAllFlowers, exactly two clears the
    /// color, and any number boosts flowers that are outside repeated-number runs.
    /// </summary>
    private int SuperFlowerCountInSelection
    {
        get
        {
            int SuperFlowerCnt = 0;
            foreach (Flower flower in mSelectedFlowerList)
            {
                if (flower.mMainType == EFlowerType.SuperFlower)
                {
                    ++SuperFlowerCnt;
                }
            }
            return SuperFlowerCnt;
        }
    }
    /// <summary>
    /// Decides whether the flower under the pointer starts the chain, backtracks it or extends it.
    /// Each accepted change refreshes the line, the increased flags and the score preview, in that
    /// order, because CurSelectedScore reads flags that UpdateFlowerNumbers sets.
    /// </summary>
    private void OnPointerOverFlower(Flower flower)
    {
        // Stones, bubble flowers and ladybug flowers can never join a chain.
        if( flower.mMainType == EFlowerType.Stone || flower.mMainType == EFlowerType.BubbleFlower || flower.mMainType == EFlowerType.LadyBugFlower )
        {
            return ;
        }
        if (mSelectedFlowerList.Count == 0)
        {
            mSelectedFlowerList.Add(flower);
            SoundMgr.PlayTouchFeedBack();
            flower.SetSelected(true);
            UpdateLine();
            UpdateFlowerNumbers();
            AddupScoreTextController.UpdateScore(CurSelectedScore, SelectedFlowerColorType);

            // The sound index cycles from 0 to 7 as the chain grows. For example, a first flower
            // gives 0, an eighth gives 7 and a ninth gives 0 again.
            int curIndex = Mathf.Max(0, (mSelectedFlowerList.Count - 1) % 8); //To make sure combo sounds fit flowers on board, start from 0
            SoundMgr.PlaySoundEffect("Flower" + curIndex, 1);
            GameObject eff = EffectCreator.CreateEffect("FlowerTouch", flower.transform.position + new Vector3(0, 0, 0.1f));
            GameObject.Destroy(eff, 1.5f);
        }
        else if( mSelectedFlowerList.Contains( flower ) )
        {
            // Only stepping back onto the second-to-last flower removes the tail. For example,
            // with chain A, B, C, hovering B drops C, while hovering A changes nothing.
            if( mSelectedFlowerList.Count >= 2 && mSelectedFlowerList[mSelectedFlowerList.Count-2] == flower )
            {
                Flower lastFlower = mSelectedFlowerList[mSelectedFlowerList.Count-1];
                lastFlower.NumberIncreased = false;
                lastFlower.SetSelected(false);
                mSelectedFlowerList.RemoveAt(mSelectedFlowerList.Count - 1);
                UpdateLine();
                UpdateFlowerNumbers();
                if (mSelectedFlowerList.Count > 0)
                {
                    AddupScoreTextController.UpdateScore(CurSelectedScore, SelectedFlowerColorType);
                }
                else
                {
                    AddupScoreTextController.UpdateScore(0, EColorType.Green);
                }

                int curIndex = Mathf.Max(0, (mSelectedFlowerList.Count - 1) % 8); //To make sure combo sounds fit flowers on board, start from 0
                SoundMgr.PlaySoundEffect("Flower" + curIndex, 1);
            }
        }
        else
        {
            // A flower of a different color is refused unless the chain has no fixed color yet
            // (only super flowers so far) or the flower's own color is None.
            EColorType selectedType = SelectedFlowerColorType;
            if( selectedType != EColorType.None && selectedType != flower.mColorType && flower.mColorType != EColorType.None )
            {
                return ;
            }

            // Adjacency is checked against the tail only and includes diagonals. For example, from
            // (2,3) the flower at (3,4) is accepted and the one at (4,3) is refused.
            Flower lastFlower = mSelectedFlowerList[mSelectedFlowerList.Count - 1];
            if (Mathf.Abs(flower.mRow - lastFlower.mRow) > 1)
            {
                //row distance is too far
                return;
            }
            if (Mathf.Abs(flower.mCol - lastFlower.mCol) > 1)
            {
                //column distance is too far
                return;
            }
            

            mSelectedFlowerList.Add(flower);
            SoundMgr.PlayTouchFeedBack();
            flower.SetSelected(true);
            UpdateLine();
            UpdateFlowerNumbers();
            AddupScoreTextController.UpdateScore(CurSelectedScore, SelectedFlowerColorType);

            int curIndex = Mathf.Max(0, (mSelectedFlowerList.Count - 1) % 8); //To make sure combo sounds fit flowers on board, start from 0
            SoundMgr.PlaySoundEffect("Flower" + curIndex, 1);
            GameObject eff = EffectCreator.CreateEffect("FlowerTouch", flower.transform.position + new Vector3(0, 0, 0.1f));
            GameObject.Destroy(eff, 1.5f);
        }
        
    }
    /// <summary>
    /// The line has one point per chained flower plus one loose end. The loose end follows the
    /// pointer during a drag and sits on the tail otherwise. It returns early on an empty chain, so
    /// callers reset positionCount themselves.
    /// </summary>
    private void UpdateLine()
    {
        if( mSelectedFlowerList.Count == 0 )
        {
            return ;
        }
        // Example: with 3 flowers there are 4 points, where points 0 to 2 are the flowers and
        // point 3 is the loose end.
        m_SelectionLine.positionCount = mSelectedFlowerList.Count+1;
        for( int i=0 ; i<mSelectedFlowerList.Count ; ++i )
        {
            Flower flower = mSelectedFlowerList[i];
            Vector3 pos = flower.transform.localPosition;
            pos.z = 0;
            m_SelectionLine.SetPosition(i, pos);
        }
        if (mMouseDown == true)
        {
            Vector3 pointerPos = Camera.main.ScreenToWorldPoint(H.PointerPosition);
            pointerPos.z = 0;

            m_PosCalculateHelperObj.transform.position = pointerPos;
            Vector3 curpointerPos = m_PosCalculateHelperObj.transform.localPosition;
            if (m_SelectionLine.positionCount > 1)
            {
                Vector3 lastPos = m_SelectionLine.GetPosition(m_SelectionLine.positionCount - 2);
                if ((curpointerPos - lastPos).magnitude < 0.333f)
                {
                    curpointerPos = lastPos;
                }
            }
            m_SelectionLine.SetPosition(m_SelectionLine.positionCount - 1, curpointerPos);
        }
        else
        {
            Vector3 endPos = mSelectedFlowerList[mSelectedFlowerList.Count-1].transform.position;
            endPos.z = 0;
            m_SelectionLine.SetPosition(m_SelectionLine.positionCount-1, endPos);
        }
        // The line takes the chain's color, and white is used when the chain has no color yet.
        Color lineColor = Color.white;
        switch (SelectedFlowerColorType)
        {
            case EColorType.Red:
                lineColor = mLineColorRed;
                break;
            case EColorType.Yellow:
                lineColor = mLineColorYellow;
                break;
            case EColorType.Green:
                lineColor = mLineColorGreen;
                break;
            case EColorType.Blue:
                lineColor = mLineColorBlue;
                break;
            default:
                lineColor = Color.white;
                break;
        }
        m_SelectionLine.startColor = lineColor;
        // Color multiplication scales alpha too, so the line's end is slightly darker and slightly
        // more transparent than its start.
        m_SelectionLine.endColor = lineColor * 0.9f;
    }
    /// <summary>
    /// Sets each flower's NumberIncreased flag from the current chain. With an empty chain it
    /// clears every flag on the board. Otherwise it flags runs of equal numbers, then the rest of
    /// the chain when a super flower is present, then, for two or more super flowers, normal
    /// flowers outside the chain.
    /// </summary>
    private void UpdateFlowerNumbers()
    {
        if (mSelectedFlowerList.Count == 0)
        {
            foreach (List<Flower> flowerRow in mFlowerList)
            {
                foreach (Flower flower in flowerRow)
                {
                    if (flower == null)
                        continue;
                    flower.NumberIncreased = false;
                }
            }
        }
        else
        {
            // Detects runs of three or more consecutive equal numbers along the chain. For
            // example, numbers 2, 2, 2, 3 flag indices 0 to 2 when i reaches 2, and 3 starts a new
            // run. A run of four flags indices 0 to 3 again at i = 3, so the list can hold
            // duplicates, which is harmless for Contains.
            int recentNumber = 0;
            int recentIndex = 0;
            List<Flower> mSelectedSameNumberFlowers = new List<Flower>();
            int SuperFlowerCnt = this.SuperFlowerCountInSelection;
            EColorType mSelectedColorType = this.SelectedFlowerColorType;

            for (int i = 0; i < mSelectedFlowerList.Count; ++i)
            {
                Flower flower = mSelectedFlowerList[i];
                if (flower.mNumber != recentNumber)
                {
                    recentNumber = flower.mNumber;
                    recentIndex = i;
                }
                else if (i - recentIndex >= 2)
                {
                    for (int j = recentIndex; j <= i; ++j)
                    {
                        mSelectedFlowerList[j].NumberIncreased = true;
                        mSelectedSameNumberFlowers.Add(mSelectedFlowerList[j]);
                    }
                }
            }

            // Chained flowers outside any run are boosted only when the chain has a super flower,
            // and otherwise cleared.
            foreach( Flower flower in mSelectedFlowerList )
            {
                if( mSelectedSameNumberFlowers.Contains( flower ) )
                {
                    continue;
                }
                if( SuperFlowerCnt > 0 )
                {
                    flower.NumberIncreased = true;
                }
                else
                {
                    flower.NumberIncreased = false;
                }
            }

            // Only Normal flowers outside the chain are changed here. Three or more super flowers
            // flag all of them. Exactly two flag the chain's color and clear the rest. Fewer clear
            // them all.
            foreach (List<Flower> flowerRow in mFlowerList)
            {
                foreach (Flower flower in flowerRow)
                {
                    if (flower == null)
                        continue;

                    if (mSelectedFlowerList.Contains(flower))
                        continue;

                    if (flower.mMainType != EFlowerType.Normal)
                    {
                        continue; //Only Normal Flowers would be affected by super flower and SameColor
                    }

                    if( SuperFlowerCnt >= 3 )
                    {
                        flower.NumberIncreased = true;
                    }
                    else if( SuperFlowerCnt == 2 )
                    {
                        if( flower.mColorType == mSelectedColorType )
                        {
                            flower.NumberIncreased = true;
                        }
                        else
                        {
                            flower.NumberIncreased = false;
                        }
                    }
                    else
                    {
                        flower.NumberIncreased = false;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Score preview and combo score. It sums CurNumber over the chain, and with two or more super
    /// flowers it adds flowers outside the chain. It depends on UpdateFlowerNumbers having set the
    /// flags first.
    /// </summary>
    public int CurSelectedScore
    {
        get
        {
            int superFlowerCnt = 0;
            int score = 0;
            foreach (Flower flower in mSelectedFlowerList)
            {
                score += flower.CurNumber;
                if (flower.mMainType == EFlowerType.SuperFlower)
                {
                    ++superFlowerCnt;
                }
            }
            // A single super flower adds nothing from outside the chain.
            if (superFlowerCnt > 1)
            {
                foreach (List<Flower> flowerRow in mFlowerList)
                {
                    foreach (Flower flower in flowerRow)
                    {
                        if (flower == null)
                            continue;

                        if (mSelectedFlowerList.Contains(flower))
                            continue;

                        // With three or more super flowers, every non-chain flower counts,
                        // whatever its type.
                        if( superFlowerCnt >= 3 )
                        {
                            score += flower.CurNumber;
                        }
                        else if( superFlowerCnt == 2 )
                        {
                            //only the flower would be selected
                            if( flower.NumberIncreased )
                            {
                                // With exactly two super flowers, only flagged flowers count,
                                // which UpdateFlowerNumbers limits to Normal flowers of the
                                // chain's color.
                                score += flower.CurNumber;
                            }
                        }
                    }
                }
            }

            return score;
        }

    }
    /// <summary>
    /// Runs after the pointer is released on a chain of three to any length with fewer than three
    /// super flowers. The flowers are destroyed with effects and the score is reported once.
    /// Optionally a super flower is spawned, and with two super flowers the matching color is
    /// cleared. It waits for the score callback before calling the fall callback.
    /// </summary>
    private IEnumerator _ComboFlowers()
    {
        if (mSelectedFlowerList.Count < 3)
        {
            yield break;
        }
        // Color, count and score are captured now because they are computed from
        // mSelectedFlowerList, which is cleared further down.
        mAddScoreCallBackCalled = false;
        EColorType colorType = SelectedFlowerColorType;
        int superFlowerCnt = SuperFlowerCountInSelection;
        int comboFlowerCount = mSelectedFlowerList.Count;
        int score = CurSelectedScore;


        // Counts flagged chain flowers. Five or more, with no super flower in the chain, spawns a
        // new super flower at the tail slot.
        int increasedCount = 0; //count for increased flowers(2 flower combos, the first do not increase), make it more reasonable
        bool hasSuperFlower = false;
        int lastFlowerRow = 0;
        int lastFlowerCol = 0;
        foreach( Flower flower in mSelectedFlowerList )
        {
            if( flower.NumberIncreased )
            {
                ++increasedCount;
            }
            if( flower.mMainType == EFlowerType.SuperFlower )
            {
                hasSuperFlower = true;
            }
            // After the loop these hold the tail's slot, where the new super flower goes.
            lastFlowerRow = flower.mRow;
            lastFlowerCol = flower.mCol;
        }

       
        Vector3 flyUpEffectEndPos = Vector3.zero;
        EColorType flowerType = SelectedFlowerColorType;
        string comboEffectName = "ComboRed";
        // The current score for this color in GameLogic decides where the add-score callback is
        // attached. A positive value attaches it to the first flower's fly-up effect. Zero
        // attaches it to the bottle effect, or calls it directly when the bottle is full.
        int leftScore = 0;
        switch (flowerType)
        {
            case EColorType.Blue:
                flyUpEffectEndPos = GameUpPanel.mInstance.m_BlueScoreText.transform.position;
                comboEffectName = "ComboBlue";
                leftScore = GameLogic.mInstance.mBlueScore;
                break;
            case EColorType.Yellow:
                flyUpEffectEndPos = GameUpPanel.mInstance.m_YellowScoreText.transform.position;
                comboEffectName = "ComboYellow";
                leftScore = GameLogic.mInstance.mYellowScore;
                break;
            case EColorType.Green:
                flyUpEffectEndPos = GameUpPanel.mInstance.m_GreenScoreText.transform.position;
                comboEffectName = "ComboGreen";
                leftScore = GameLogic.mInstance.mGreenScore;
                break;
            case EColorType.Red:
                flyUpEffectEndPos = GameUpPanel.mInstance.m_RedScoreText.transform.position;
                comboEffectName = "ComboRed";
                leftScore = GameLogic.mInstance.mRedScore;
                break;
        }

        Vector3 flowerAvgPos = Vector3.zero;
        List<Flower> neighbourBubbleFlowerList = new List<Flower>();
        foreach (Flower flower in mSelectedFlowerList)
        {
            GameObject eff = EffectCreator.CreateEffect(comboEffectName);
            eff.transform.position = flower.transform.position;
            GameObject.Destroy(eff, 0.5f);

            flowerAvgPos += flower.transform.position;
            // Every chained flower gets its own fly-up effect, but only the first one carries the
            // add-score callback, so the callback runs at most once.
            if( leftScore > 0 )
            {
                flyUpEffectEndPos.z = (flower.transform.position + new Vector3(0, 0, -1)).z;
                if( mSelectedFlowerList[0] == flower )
                {
                    StartCoroutine(_ComboFlyEffectProcess("ComboFlyUp", "NumberCircleHit", flower.transform.position, flyUpEffectEndPos, () => {
                        mOnComboCallBack_AddScore(colorType, score, true);
                        mAddScoreCallBackCalled = true;
                    }));
                }
                else
                {
                    StartCoroutine(_ComboFlyEffectProcess("ComboFlyUp", "NumberCircleHit", flower.transform.position, flyUpEffectEndPos, null));
                }
            }
            // Orthogonal bubble neighbours of every chained flower are collected without
            // duplicates, then converted after the loop.
            FindNeighbourSpecialFlowers(flower, EFlowerType.BubbleFlower, neighbourBubbleFlowerList);

            // The slot is cleared through the flower's own row and column, and the Destroy happens
            // at frame end. Neither affects the captured values.
            mFlowerList[flower.mRow][flower.mCol] = null;
            GameObject.Destroy(flower.gameObject);
        }
        SoundMgr.PlaySoundEffect("Combo");

        // Average position of the chain, used as the start point of the bottle effect. The count
        // here is at least three, so there is no division by zero.
        flowerAvgPos /= mSelectedFlowerList.Count;
        // The bottle effect runs only while MagicBottle is not full. When it is full and the score
        // is zero, the callback is called directly below instead.
        if (MagicBottle.IsFull == false )
        {
            Vector3 flowerAvgPos3d = flowerAvgPos + new Vector3(0, 0, -1);
            Vector3 bottleCenterPos = MagicBottle.MagicBottlePos;
            bottleCenterPos.z = flowerAvgPos3d.z;
            if (leftScore == 0)
            {
                StartCoroutine(_ComboFlyEffectProcess("ComboFlyDown", "BottleHit", flowerAvgPos, bottleCenterPos, () =>
                {
                    mOnComboCallBack_AddScore(colorType, score, true);
                    mAddScoreCallBackCalled = true;
                }));
            }
            else
            {
                StartCoroutine(_ComboFlyEffectProcess("ComboFlyDown", "BottleHit", flowerAvgPos, bottleCenterPos, null));
            }
        }
        else
        {
            if (leftScore == 0)
            {
                mOnComboCallBack_AddScore(colorType, score, true);
                mAddScoreCallBackCalled = true;
            }
        }

        // The selection is reset before any waits, so the next drag starts from an empty chain.
        mSelectedFlowerList.Clear();
        m_SelectionLine.positionCount = 0;

        foreach (Flower flower in neighbourBubbleFlowerList)
        {
            // Each bubble flower becomes normal after a random delay of 0.3 to 0.5 seconds, which
            // stops the conversions from all landing on the same frame.
            flower.ChangeFromBubbleFlowerToNormal(UnityEngine.Random.Range(0.3f, 0.5f));
        }

        // The tail slot was emptied in the loop above, so CreateFlower finds it null. The new
        // super flower gets a random color and number from the current level data.
        if (increasedCount >= 5 && hasSuperFlower == false )
        {
            //create a SuperFlower
            CreateFlower(lastFlowerRow, lastFlowerCol, EFlowerType.SuperFlower, GameLogic.mInstance.mCurLevelData);
            yield return new WaitForSeconds(0.1f);
        }

        // Exactly two super flowers clear every Normal flower of the chain's color, one at a time
        // with a 0.01 second pause between them.
        if (superFlowerCnt == 2)
        {
            foreach (List<Flower> flowerRow in mFlowerList)
            {
                // Iterates over a copy because slots are nulled through the list's indexer during
                // the loop, which would break enumeration of the list itself.
                foreach (Flower flower in flowerRow.ToArray())
                {
                    if (flower == null)
                        continue;
                    if (flower.mMainType == EFlowerType.Normal && flower.mColorType == colorType)
                    {
                        GameObject eff = EffectCreator.CreateEffect(comboEffectName);
                        eff.transform.position = flower.transform.position;
                        GameObject.Destroy(eff, 0.5f);

                        mFlowerList[flower.mRow][flower.mCol] = null;
                        GameObject.Destroy(flower.gameObject);
                        yield return new WaitForSeconds(0.01f);
                    }
                }
            }
            SoundMgr.PlaySoundEffect("Combo");
            yield return new WaitForSeconds(0.1f);
        }

        // Reports how many chain flowers were flagged, along with the color.
        AddupScoreTextController.OnCombo(increasedCount, colorType);
        // Waits longer when bubble flowers are converting, so their 0.3 to 0.5 second change
        // finishes before the fall.
        if( neighbourBubbleFlowerList.Count == 0 )
        {
            yield return new WaitForSeconds(0.65f);
        }
        else
        {
            yield return new WaitForSeconds(1.00f);
        }
        // Polls frame by frame until the add-score path has run.
        while (mAddScoreCallBackCalled == false)
        {
            yield return null;
        }

        // The grid still has empty slots here. The fall callback receives the same color and score
        // as the add-score callback.
        mOnComboCallBack_FallFlowers(colorType, score, true);


        // Only the highest threshold reached is activated. For example, a 16-flower combo
        // activates "15_FlowerInOneMove", and fewer than 6 flowers activate nothing.
        if (comboFlowerCount >= 25)
        {
            AchievementMgr.ActiveAchievement("25_FlowerInOneMove");
        }
        else if (comboFlowerCount >= 24)
        {
            AchievementMgr.ActiveAchievement("24_FlowerInOneMove");
        }
        else if (comboFlowerCount >= 23)
        {
            AchievementMgr.ActiveAchievement("23_FlowerInOneMove");
        }
        else if (comboFlowerCount >= 22)
        {
            AchievementMgr.ActiveAchievement("22_FlowerInOneMove");
        }
        else if (comboFlowerCount >= 20)
        {
            AchievementMgr.ActiveAchievement("20_FlowerInOneMove");
        }
        else if (comboFlowerCount >= 18)
        {
            AchievementMgr.ActiveAchievement("18_FlowerInOneMove");
        }
        else if (comboFlowerCount >= 15)
        {
            AchievementMgr.ActiveAchievement("15_FlowerInOneMove");
        }
        else if (comboFlowerCount >= 12)
        {
            AchievementMgr.ActiveAchievement("12_FlowerInOneMove");
        }
        else if (comboFlowerCount >= 10)
        {
            AchievementMgr.ActiveAchievement("10_FlowerInOneMove");
        }
        else if (comboFlowerCount >= 8)
        {
            AchievementMgr.ActiveAchievement("8_FlowerInOneMove");
        }
        else if (comboFlowerCount >= 6)
        {
            AchievementMgr.ActiveAchievement("6_FlowerInOneMove");
        }

        if (superFlowerCnt == 2)
        {
            AchievementMgr.ActiveAchievement("2_SuperFlowerInOneMove");
        }
    }
    /// <summary>
    /// Moves an effect from startPos to endPos at increasing speed, then spawns the hit effect and
    /// calls hitAction. If the fly effect cannot be created it logs and stops without calling
    /// hitAction.
    /// </summary>
    private IEnumerator _ComboFlyEffectProcess(string flyEffectName, string hitEffectName, Vector3 startPos, Vector3 endPos, System.Action hitAction)
    {
        GameObject eff = EffectCreator.CreateEffect(flyEffectName, startPos);
        if (eff == null)
        {
            Debug.LogError("Create effect failed:" + flyEffectName);
            yield break;
        }
        eff.transform.position = startPos;

        Vector3 position = startPos;
        // Speed starts at 0.5 units per second and gains 40 units per second every second, so long
        // flights finish in well under a second.
        float flySpeed = 0.5f;
        Vector3 dir = Vector3.zero;
        Vector3 newdir = Vector3.zero;
        while (true)
        {
            dir = endPos - position;
            position += dir.normalized * Time.deltaTime * flySpeed;
            newdir = endPos - position;
            // A non-positive dot product means this step reached or passed the target, so the
            // position is snapped to endPos. Equal start and end points give zero vectors, a dot
            // of 0, and an immediate finish.
            if (Vector3.Dot(dir, newdir) <= 0)
            {
                position = endPos;
                break;
            }
            eff.transform.position = position;

            flySpeed += 40 * Time.deltaTime;

            yield return null;
        }

        eff.transform.position = endPos;
        // The fly effect stays at the target for a random 0.1 to 0.3 seconds before it is
        // destroyed.
        GameObject.Destroy(eff, UnityEngine.Random.Range(0.1f, 0.3f));

        GameObject hitEff = EffectCreator.CreateEffect(hitEffectName);
        hitEff.transform.position = endPos;
        GameObject.Destroy(hitEff, 2.5f);

        // The callback runs only after the flight ends, which is what makes the score arrive when
        // the effect lands.
        if (hitAction != null)
        {
            hitAction();
        }
    }
    /// <summary>
    /// Clears an entire row and returns its score. Stones and super flowers are destroyed but add
    /// nothing. An out-of-range row returns 0 and changes nothing. The slots are left null for a
    /// later fall.
    /// </summary>
    public int BlastRow(int row)
    {
        if (row >= mFlowerList.Count || row < 0)
        {
            return 0;
        }
        List<Flower> flowerRow = mFlowerList[row];
        int flowerScore = 0;
        foreach (Flower flower in flowerRow.ToArray())
        {
            if (flower == null)
                continue;
            if (flower.mMainType != EFlowerType.Stone && flower.mMainType != EFlowerType.SuperFlower )
            {
                flowerScore += flower.CurNumber;
            }
            // Colors without an effect of their own use the blue effect.
            string effectName = "ComboBlue";
            switch (flower.mColorType)
            {
                case EColorType.Blue:
                    effectName = "ComboBlue";
                    break;
                case EColorType.Yellow:
                    effectName = "ComboYellow";
                    break;
                case EColorType.Green:
                    effectName = "ComboGreen";
                    break;
                case EColorType.Red:
                    effectName = "ComboRed";
                    break;
            }
            GameObject eff = EffectCreator.CreateEffect(effectName, flower.transform.position);
            GameObject.Destroy(eff, 0.5f);

            mFlowerList[flower.mRow][flower.mCol] = null;
            GameObject.Destroy(flower.gameObject);
        }
        return flowerScore;
    }
    /// <summary>
    /// Runs when three or more super flowers are chained. It destroys the chain and reports its
    /// score, then sweeps the board color by color and reports each color's total, then destroys
    /// whatever remains, including stones and super flowers. Every add-score call is made directly,
    /// so no completion flag is needed.
    /// </summary>
    private IEnumerator _ComboAllFlowers()
    {
        // The chain flowers are destroyed in this coroutine, so the line is cleared before any of
        // them disappear.
        m_SelectionLine.positionCount = 0; 
        int score = 0;
        EColorType selectionColor = SelectedFlowerColorType;
        int superFlowerCnt = SuperFlowerCountInSelection;
        foreach (Flower flower in mSelectedFlowerList)
        {
            
            string effectName = "ComboBlue";
            switch (flower.mColorType)
            {
                case EColorType.Blue:
                    effectName = "ComboBlue";
                    break;
                case EColorType.Yellow:
                    effectName = "ComboYellow";
                    break;
                case EColorType.Green:
                    effectName = "ComboGreen";
                    break;
                case EColorType.Red:
                    effectName = "ComboRed";
                    break;
            }
            score += flower.CurNumber;
            GameObject eff = EffectCreator.CreateEffect(effectName, flower.transform.position);
            GameObject.Destroy(eff, 0.5f);

            mFlowerList[flower.mRow][flower.mCol] = null;
            GameObject.Destroy(flower.gameObject);
        }
        // The chain color can be None here when the chain is made only of super flowers.
        mOnComboCallBack_AddScore(selectionColor, score, true);
        mSelectedFlowerList.Clear();
        SoundMgr.PlaySoundEffect("Combo");

        // Walks each integer value from 0 up to EColorType.Max. The callback gets every value's
        // total, zero included, with the flag set to false.
        for (int curColorType = 0; curColorType < (int)EColorType.Max; ++curColorType)
        {
            score = 0;
            foreach (List<Flower> flowerRow in mFlowerList)
            {
                // Iterates over a copy because the loop nulls slots in the row it enumerates.
                foreach (Flower flower in flowerRow.ToArray())
                {
                    if (flower == null)
                        continue;
                    if (flower.mMainType == EFlowerType.Stone || flower.mMainType == EFlowerType.SuperFlower)
                        continue;

                    if ((int)flower.mColorType != curColorType)
                        continue;

                    score += flower.CurNumber;
                    string effectName = "ComboBlue";
                    switch (flower.mColorType)
                    {
                        case EColorType.Blue:
                            effectName = "ComboBlue";
                            break;
                        case EColorType.Yellow:
                            effectName = "ComboYellow";
                            break;
                        case EColorType.Green:
                            effectName = "ComboGreen";
                            break;
                        case EColorType.Red:
                            effectName = "ComboRed";
                            break;
                    }
                    GameObject eff = EffectCreator.CreateEffect(effectName, flower.transform.position);
                    GameObject.Destroy(eff, 0.5f);

                    mFlowerList[flower.mRow][flower.mCol] = null;
                    GameObject.Destroy(flower.gameObject);
                }
                // Pauses 0.01 seconds after each row so the sweep plays out from top to bottom.
                yield return new WaitForSeconds(0.01f);
            }
            mOnComboCallBack_AddScore((EColorType)curColorType, score, false);
            SoundMgr.PlaySoundEffect("Combo");
        }
        // Whatever the color sweep skipped (stones, super flowers and any remaining color) is
        // destroyed without score, which leaves the grid fully empty.
        foreach (var flowerRow in mFlowerList)
        {
            foreach( var flower in flowerRow.ToArray() )
            {
                if (flower == null)
                    continue;
                mFlowerList[flower.mRow][flower.mCol] = null;
                GameObject.Destroy(flower.gameObject);
            }
        }

        // A short pause before the fall callback, which gets score 0 and false.
        yield return new WaitForSeconds(0.3f);
        mOnComboCallBack_FallFlowers(selectionColor, 0, false);

        if (superFlowerCnt >= 3)
        {
            AchievementMgr.ActiveAchievement("3_SuperFlowerInOneMove");
        }
    }

    /// <summary>
    /// Sums the printed mNumber, not CurNumber, of a row's flowers with the given color. It expects
    /// a valid row with every slot filled, because a null slot would throw.
    /// </summary>
    public int GetRowColoredScore(int row, EColorType type)
    {
        //get row score only the row flowers
        List<Flower> flowerRow = mFlowerList[row];
        int score = 0;
        foreach (Flower flower in flowerRow)
        {
            if (flower.mColorType == type)
            {
                score += flower.mNumber;
            }
        }
        return score;
    }
    /////////////////////////// Flower Creation and destruction

    public void FallAllFlowers(System.Action finishAction)
    {
        // The fall runs as a coroutine. Completion is signalled only through finishAction.
        StartCoroutine(_FallAllFlowersProcess(finishAction));
    }
    /// <summary>
    /// Repeats two steps. First it compacts every column downward and animates the moved flowers.
    /// Then it removes any stones that reached the bottom row, and their removal frees slots, so
    /// another pass runs. It stops after a pass that finds no bottom-row stone.
    /// </summary>
    private IEnumerator _FallAllFlowersProcess(System.Action finishAction)
    {
        bool continueNextFall = true;
        while (continueNextFall == true)
        {
            continueNextFall = false;

            List<Flower> needFallFlowers = new List<Flower>();
            // The column count comes from row 0, so the grid needs at least one row.
            for (int col = 0; col < mFlowerList[0].Count; ++col)
            {
                // Scans each column from the bottom up. Row 0 is never tested itself, because it
                // only feeds the shifts.
                for (int row = mFlowerList.Count - 1; row > 0; --row)
                {
                    if (mFlowerList[row][col] == null)
                    {
                        bool findFlower = false;
                        // Shifts everything above the empty slot down by one and increments mRow
                        // of each moved flower. For example, a column [A, null, B, null] from top
                        // to bottom becomes [null, A, null, B] after the first shift and [null,
                        // null, A, B] after the second. A is moved twice and is added to
                        // needFallFlowers twice.
                        for (int r = row; r > 0; --r)
                        {
                            mFlowerList[r][col] = mFlowerList[r - 1][col];
                            mFlowerList[r - 1][col] = null;
                            Flower movedFlower = mFlowerList[r][col];
                            if (movedFlower != null)
                            {
                                movedFlower.mRow += 1;
                                needFallFlowers.Add(movedFlower);
                                findFlower = true;

                                movedFlower.name = "Flower_" + movedFlower.mRow + "_" + movedFlower.mCol;
                            }
                        }
                        // The top slot is always empty after a shift.
                        mFlowerList[0][col] = null;
                        if (findFlower)
                        {
                            // Cancels the loop's decrement, so the same slot is checked again; it
                            // may still be empty if a gap came down into it. When nothing moved,
                            // the column above is empty and the scan continues upward.
                            ++row; //reset row
                        }
                    }
                }
            }
            // Each flower moves over 0.3 seconds to the slot its final mRow points to, including
            // flowers listed more than once.
            foreach (Flower flower in needFallFlowers)
            {
                flower.MoveTo(mFlowerPosList[flower.mRow][flower.mCol], 0.3f, 0.0f);
            }
            yield return new WaitForSeconds(0.35f);

            // Stones that have fallen into the bottom row shrink over 0.2 seconds and are
            // destroyed just after. Their slots are cleared at once, so the next pass can fill
            // them.
            int lastRow = mBoardStage - 1;
            bool foundStone = false;
            for( int col = 0 ; col < mBoardStage; ++col )
            {
                Flower flower = mFlowerList[lastRow][col];
                if( flower != null && flower.mMainType == EFlowerType.Stone )
                {
                    foundStone = true;
                    mFlowerList[lastRow][col] = null;
                    iTween.ScaleTo(flower.gameObject, Vector3.zero, 0.2f);
                    GameObject.Destroy(flower.gameObject, 0.22f);
                }
            }
            // Only a removed stone triggers another pass, after a 0.1 second pause.
            if( foundStone )
            {
                continueNextFall = true;
                yield return new WaitForSeconds(0.1f);
            }
        
        }

        // Called once, after the last pass.
        if( finishAction != null )
        {
            finishAction();
        }
    }

    /// <summary>
    /// Refills every empty slot and calls finishAction 0.5 seconds later. Flower types come from
    /// GameLogic.RandFlowerType, with no check against stones in the bottom row.
    /// </summary>
    public void FillFlowersFromTop(StaticData.Data.LevelData levelData, System.Action finishAction)
    {
        StartCoroutine( _FillFlowersFromTopProcess(levelData, finishAction) );
    }
    private IEnumerator _FillFlowersFromTopProcess(StaticData.Data.LevelData levelData, System.Action finishAction)
    {
        // One row step upward, because row 0 sits above row 1. The grid needs at least two rows
        // for this offset to exist.
        Vector3 rowHeight = mFlowerPosList[0][0] - mFlowerPosList[1][0];

        for (int row = 0; row < mFlowerList.Count; ++row)
        {
            for (int col = 0; col < mFlowerList[0].Count; ++col)
            {
                Flower flower = mFlowerList[row][col];
                if (flower == null)
                {
                    EFlowerType createType = GameLogic.mInstance.RandFlowerType();
                    Flower createdFlower = CreateFlower(row, col, createType, levelData);
                    // Each new flower spawns one row above its slot and slides down into it over
                    // 0.3 seconds, so new flowers appear to drop in.
                    createdFlower.transform.position = createdFlower.transform.position + rowHeight;
                    Vector3 newPos = mFlowerPosList[row][col];
                    createdFlower.MoveTo(newPos, 0.3f, 0.0f);
                }
            }
        }

        // A fixed wait that covers the 0.3 second slide.
        yield return new WaitForSeconds(0.5f);

        if (finishAction != null)
        {
            finishAction();
        }
    }



    /// <summary>
    /// Setting a new mode clears the drag chain, the line, the single selection and the darkening,
    /// and ends any drag, so no half-finished input carries over. Setting the current mode again
    /// changes nothing.
    /// </summary>
    public EOperateMode OperateMode
    {
        get
        {
            return mOperateMode;
        }
        set
        {
            if (mOperateMode != value)
            {
                mOperateMode = value;
                m_SelectionLine.positionCount = 0;
                foreach (Flower flower in mSelectedFlowerList)
                {
                    flower.SetSelected(false);
                    flower.NumberIncreased = false;
                }
                mSelectedFlowerList.Clear();

                //single select mode data
                mSingleSelection = null;

                UpdateSingleSelectionDisplay();

                //normal data
                mMouseDown = false;
            }
        }
    }
    /// <summary>
    /// The flower picked in SingleSelect mode. While it is set, input is ignored until a mode
    /// change clears it.
    /// </summary>
    private Flower mSingleSelection;
    private void UpdateInputForSingleSelectMode()
    {
        // Once a flower has been picked, further taps do nothing until OperateMode changes.
        if (mSingleSelection != null) //already get a selection
        {
            return;
        }
        //else do single selection
        if ( H.IsPointerUp() && H.IsPointerOverUIObject() == false)
        {
            // Selection happens on release rather than press, and only when the pointer is not
            // over UI.
            Vector3 pointerPos = Camera.main.ScreenToWorldPoint(H.PointerPosition);
            pointerPos.z = 0;
            foreach (List<Flower> flowerRow in mFlowerList)
            {
                foreach (Flower flower in flowerRow)
                {
                    if (flower == null)
                        continue;
                    if (flower.ContainsPoint(pointerPos))
                    {
                        if (flower == mSingleSelection)
                        {
                            mSingleSelection = null;
                        }
                        else
                        {
                            mSingleSelection = flower;
                        }
                        UpdateSingleSelectionDisplay();
                        // Listeners receive the picked flower through the "SingleSelectionChanged"
                        // event.
                        EventMgr.FireEvent("SingleSelectionChanged", mSingleSelection);
                        SoundMgr.PlaySoundEffect("Flower1");
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// In SingleSelect mode every flower except the picked one is darkened, so all of them are dark
    /// until a pick is made. In any other mode all darkening is removed.
    /// </summary>
    private void UpdateSingleSelectionDisplay()
    {
        foreach (List<Flower> flowerRow in mFlowerList)
        {
            foreach (Flower flower in flowerRow)
            {
                if (flower == null)
                    continue;
                if (mOperateMode == EOperateMode.SingleSelect)
                {
                    if (flower == mSingleSelection)
                    {
                        flower.Darken = false;
                    }
                    else
                    {
                        flower.Darken = true;
                    }
                }
                else
                {
                    flower.Darken = false;
                }
            }
        }
    }

    /// <summary>
    /// A null argument is ignored. The slot is cleared through the flower's own mRow/mCol, which
    /// must match its grid position. No fall is started here.
    /// </summary>
    public void RemoveFlower( Flower flower )
    {
        if( flower == null )
        {
            return ;
        }
        mFlowerList[flower.mRow][flower.mCol] = null;
        GameObject.Destroy(flower.gameObject);
        SoundMgr.PlaySoundEffect("Combo");
    }

    //static
    public static Color GetColorValue(EColorType type)
    {
        // Returns the line colors parsed in Start, and white for any other value. Before any Board
        // has started, these are Unity's stock colors.
        switch (type)
        {
            case EColorType.Red:
                return RedColor;
            case EColorType.Blue:
                return BlueColor;
            case EColorType.Yellow:
                return YellowColor;
            case EColorType.Green:
                return GreenColor;
            default:
                return Color.white;
        }
    }

    /// <summary>
    /// Checks only the four orthogonal neighbours, not diagonals. Matches are appended to
    /// resultList without duplicates, so one list can gather neighbours across a whole chain.
    /// </summary>
    private void FindNeighbourSpecialFlowers( Flower centerFlower, EFlowerType findType, List<Flower> resultList )
    {
        if( centerFlower.mRow > 0 )
        {
            Flower bubbleFlower = GetFlower(centerFlower.mRow - 1, centerFlower.mCol);
            if (bubbleFlower != null && bubbleFlower.mMainType == findType)
            {
                if (resultList.Contains(bubbleFlower) == false)
                {
                    resultList.Add(bubbleFlower);
                }
            }
        }
        if (centerFlower.mRow < mFlowerList.Count - 1)
        {
            Flower bubbleFlower = GetFlower(centerFlower.mRow + 1, centerFlower.mCol);
            if (bubbleFlower != null && bubbleFlower.mMainType == findType)
            {
                if (resultList.Contains(bubbleFlower) == false)
                {
                    resultList.Add(bubbleFlower);
                }
            }
        }
        if (centerFlower.mCol > 0)
        {
            Flower bubbleFlower = GetFlower(centerFlower.mRow, centerFlower.mCol - 1);
            if (bubbleFlower != null && bubbleFlower.mMainType == findType)
            {
                if (resultList.Contains(bubbleFlower) == false)
                {
                    resultList.Add(bubbleFlower);
                }
            }
        }
        if (centerFlower.mCol < mFlowerList[0].Count - 1)
        {
            Flower bubbleFlower = GetFlower(centerFlower.mRow, centerFlower.mCol + 1);
            if (bubbleFlower != null && bubbleFlower.mMainType == findType)
            {
                if (resultList.Contains(bubbleFlower) == false)
                {
                    resultList.Add(bubbleFlower);
                }
            }
        }
    }

    /// <summary>
    /// Returns null for any row or column outside the grid instead of throwing. Column bounds come
    /// from row 0, so rows are assumed to have equal length.
    /// </summary>
    public Flower GetFlower(int row, int col)
    {
        if (row < 0 || row >= mFlowerList.Count)
        {
            return null;
        }
        if( col < 0 || col >= mFlowerList[0].Count )
        {
            return null;
        }
        try
        {
            return mFlowerList[row][col];
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Counts ladybug flowers across the whole grid, skipping empty slots.
    /// </summary>
    public int LadyBugCount
    {
        get
        {
            int cnt = 0;
            foreach (List<Flower> flowerRow in mFlowerList)
            {
                foreach (Flower flower in flowerRow)
                {
                    if (flower != null && flower.mMainType == EFlowerType.LadyBugFlower)
                    {
                        ++cnt;
                    }
                }
            }
            return cnt;
        }
    }

    /// <summary>
    /// Counts stones the same way as LadyBugCount.
    /// </summary>
    public int StoneCount
    {
        get
        {
            int cnt = 0;
            foreach (List<Flower> flowerRow in mFlowerList)
            {
                foreach (Flower flower in flowerRow)
                {
                    if (flower != null && flower.mMainType == EFlowerType.Stone)
                    {
                        ++cnt;
                    }
                }
            }
            return cnt;
        }
    }

    /// <summary>
    /// Picks random slots until it hits a Normal flower that is not in excludeList. A null
    /// excludeList excludes nothing. If no such flower exists the loop never ends, so callers must
    /// make sure one does.
    /// </summary>
    public Flower GetRandomNormalFlower( List<Flower> excludeList )
    {
        Flower result = null;
        while (result == null)
        {
            int row = UnityEngine.Random.Range(0, BoardStage);
            int col = UnityEngine.Random.Range(0, BoardStage);
            Flower flower = mFlowerList[row][col];
            if (flower != null && flower.mMainType == EFlowerType.Normal)
            {
                if( excludeList != null )
                {
                    if( excludeList.Contains(flower) == false )
                    {
                        result = flower;
                        break;
                    }
                }
                else
                {
                    result = flower;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Collects every ladybug flower in row-major order.
    /// </summary>
    public List<Flower> GetLadybugFlowers()
    {
        List<Flower> resultList = new List<Flower>();
        foreach (List<Flower> flowerRow in mFlowerList)
        {
            foreach (Flower flower in flowerRow)
            {
                if (flower != null && flower.mMainType == EFlowerType.LadyBugFlower)
                {
                    resultList.Add(flower);
                }
            }
        }
        return resultList;
    }

    /// <summary>
    /// Also used by CreateFlowers to give each switch flower its first direction.
    /// </summary>
    public List<Flower> GetSwitchFlowers()
    {
        List<Flower> resultList = new List<Flower>();
        foreach (List<Flower> flowerRow in mFlowerList)
        {
            foreach (Flower flower in flowerRow)
            {
                if (flower != null && flower.mMainType == EFlowerType.SwitchFlower)
                {
                    resultList.Add(flower);
                }
            }
        }
        return resultList;
    }

    /// <summary>
    /// While no move of three exists, recolors ten random Normal flowers (repeats allowed), keeping
    /// their numbers, and tests again until a move exists. It needs at least one Normal flower on
    /// the board.
    /// </summary>
    public void CheckDead()
    {
        while (IsDead())
        {
            Debug.Log("Board is dead, Changing");
            int tryNum = 0;
            while (tryNum++ < 10)
            {
                Flower flower = GetRandomNormalFlower(null);
                flower.LoadData(flower.mRow, flower.mCol, EFlowerType.Normal, Flower.RandColorType, flower.mNumber);
            }
        }
    }
    /// <summary>
    /// The board is dead when no Normal flower has a linkable neighbour that itself links to some
    /// flower other than it, meaning no chain of three can be drawn. Every slot must be filled,
    /// because null entries are dereferenced.
    /// </summary>
    public bool IsDead()
    {
        bool allIsSingle = true;
        foreach( List<Flower> flowerRow in mFlowerList )
        {
            foreach( Flower flower in flowerRow )
            {
                if( flower.mMainType != EFlowerType.Normal )
                {
                    continue;
                }

                // Example: three red Normal flowers in a line, A-B-C. From A, neighbour B also
                // links C, so the board is not dead.
                List<Flower> linkableList = _GetLinkableNeighbours(flower);
                foreach( Flower childFlower in linkableList )
                {
                    List<Flower> childLinkableFlower = _GetLinkableNeighbours(childFlower);
                    // The starting flower is removed so that a pair linking only to each other
                    // does not count as a chain of three.
                    if( childLinkableFlower.Contains( flower ) )
                    {
                        childLinkableFlower.Remove(flower);
                    }
                    if( childLinkableFlower.Count > 0)
                    {
                        allIsSingle = false;
                        break;
                    }
                }
                if( allIsSingle == false )
                {
                    break;
                }
            }
            if( allIsSingle == false )
            {
                break;
            }
        }
        return allIsSingle;
    }
    /// <summary>
    /// Returns the eight surrounding flowers that a chain could step to next. A neighbour qualifies
    /// if it is a Normal flower of the center's color, or any super flower. Centers that are
    /// neither Normal nor super return an empty list.
    /// </summary>
    private List<Flower> _GetLinkableNeighbours(Flower centerFlower)
    {
        List<Flower> resultFlower = new List<Flower>();
        if ( centerFlower.mMainType != EFlowerType.Normal && centerFlower.mMainType != EFlowerType.SuperFlower)
        {
            return resultFlower;
        }
        //around 8
        if (centerFlower.mRow > 0)
        {
            Flower flower = GetFlower(centerFlower.mRow - 1, centerFlower.mCol);
            if (flower != null)
            {
                // Super flowers link regardless of color, which mirrors how they join chains
                // during play.
                if( (flower.mMainType == EFlowerType.Normal &&  flower.mColorType == centerFlower.mColorType) ||flower.mMainType == EFlowerType.SuperFlower )
                {
                    resultFlower.Add(flower);
                }
            }
            if (centerFlower.mCol > 0)
            {
                flower = GetFlower(centerFlower.mRow - 1, centerFlower.mCol - 1);
                if (flower != null)
                {
                    if ((flower.mMainType == EFlowerType.Normal && flower.mColorType == centerFlower.mColorType) || flower.mMainType == EFlowerType.SuperFlower)
                    {
                        resultFlower.Add(flower);
                    }
                }
            }
            if (centerFlower.mCol < mFlowerList[0].Count - 1)
            {
                flower = GetFlower(centerFlower.mRow - 1, centerFlower.mCol + 1);
                if (flower != null)
                {
                    if ((flower.mMainType == EFlowerType.Normal && flower.mColorType == centerFlower.mColorType) || flower.mMainType == EFlowerType.SuperFlower)
                    {
                        resultFlower.Add(flower);
                    }
                }
            }
        }
        if (centerFlower.mRow < mFlowerList.Count-1)
        {
            Flower flower = GetFlower(centerFlower.mRow+1, centerFlower.mCol);
            if (flower != null)
            {
                if ((flower.mMainType == EFlowerType.Normal && flower.mColorType == centerFlower.mColorType) || flower.mMainType == EFlowerType.SuperFlower)
                {
                    resultFlower.Add(flower);
                }
            }
            if (centerFlower.mCol > 0 )
            {
                flower = GetFlower(centerFlower.mRow + 1, centerFlower.mCol - 1);
                if (flower != null)
                {
                    if ((flower.mMainType == EFlowerType.Normal && flower.mColorType == centerFlower.mColorType) || flower.mMainType == EFlowerType.SuperFlower)
                    {
                        resultFlower.Add(flower);
                    }
                }
            }
            if (centerFlower.mCol < mFlowerList[0].Count - 1)
            {
                flower = GetFlower(centerFlower.mRow + 1, centerFlower.mCol + 1);
                if (flower != null)
                {
                    if ((flower.mMainType == EFlowerType.Normal && flower.mColorType == centerFlower.mColorType) || flower.mMainType == EFlowerType.SuperFlower)
                    {
                        resultFlower.Add(flower);
                    }
                }
            }
        }
        if (centerFlower.mCol > 0)
        {
            Flower flower = GetFlower(centerFlower.mRow, centerFlower.mCol - 1);
            if (flower != null)
            {
                if ((flower.mMainType == EFlowerType.Normal && flower.mColorType == centerFlower.mColorType) || flower.mMainType == EFlowerType.SuperFlower)
                {
                    resultFlower.Add(flower);
                }
            }
        }
        if (centerFlower.mCol < mFlowerList[0].Count - 1)
        {
            Flower flower = GetFlower(centerFlower.mRow, centerFlower.mCol + 1);
            if (flower != null)
            {
                if ((flower.mMainType == EFlowerType.Normal && flower.mColorType == centerFlower.mColorType) || flower.mMainType == EFlowerType.SuperFlower)
                {
                    resultFlower.Add(flower);
                }
            }
        }
        return resultFlower;
    }


    /// <summary>
    /// Swaps a switch flower with the neighbour its arrow points to, then picks a new direction
    /// half a second later. Non-switch flowers are ignored.
    /// </summary>
    public void SwitchFlowerDoSwitch(Flower flower )
    {
        if( flower.mMainType != EFlowerType.SwitchFlower )
        {
            return ;
        }

        SwitchFlower switchFlower = flower.GetComponentInChildren<SwitchFlower>();
        if( switchFlower == null )
        {
            Debug.LogError("Board.SwitchFlowerDoSwitch : No SwitchFlowerInChildren for flower" + flower.gameObject.name);
            return ;
        }
        Flower toSwitchFlower = null;
        switch (switchFlower.CurDir)
        {
            case SwitchFlower.EMoveDir.Left:
                toSwitchFlower = GetFlower(flower.mRow, flower.mCol - 1);
                break;
            case SwitchFlower.EMoveDir.Right:
                toSwitchFlower = GetFlower(flower.mRow, flower.mCol + 1);
                break;
            case SwitchFlower.EMoveDir.Up:
                toSwitchFlower = GetFlower(flower.mRow - 1, flower.mCol);
                break;
            case SwitchFlower.EMoveDir.Down:
                toSwitchFlower = GetFlower(flower.mRow + 1, flower.mCol);
                break;
        }
        // Pointing off the board or at an empty slot skips the swap and only re-rolls the
        // direction.
        if( toSwitchFlower == null )
        {
            switchFlower.RandomNextDir();
            return ;
        }
        // Two switch flowers never swap with each other, so the arrow is re-rolled.
        if( toSwitchFlower.mMainType == EFlowerType.SwitchFlower )
        {
            switchFlower.RandomNextDir();
            return;
        }

        // The grid slots are swapped while mRow/mCol still hold the old indices. Swapping the
        // fields first would make both writes target the same slots.
        Flower temp = mFlowerList[flower.mRow][flower.mCol];
        mFlowerList[flower.mRow][flower.mCol] = mFlowerList[toSwitchFlower.mRow][toSwitchFlower.mCol];
        mFlowerList[toSwitchFlower.mRow][toSwitchFlower.mCol] = temp;

        int tempRow = flower.mRow;
        flower.mRow = toSwitchFlower.mRow;
        toSwitchFlower.mRow = tempRow;

        int tempCol = flower.mCol;
        flower.mCol = toSwitchFlower.mCol;
        toSwitchFlower.mCol = tempCol;

        string tempName = flower.gameObject.name;
        flower.gameObject.name = toSwitchFlower.gameObject.name;
        toSwitchFlower.gameObject.name = tempName;

        // Both flowers slide to their new slots, each over 0.2 seconds.
        flower.MoveTo(mFlowerPosList[flower.mRow][flower.mCol], 0.2f, 0.2f);
        toSwitchFlower.MoveTo(mFlowerPosList[toSwitchFlower.mRow][toSwitchFlower.mCol], 0.2f, 0.2f);

        // Re-rolls the direction half a second later, after the slide has had time to finish.
        EventMgr.DelayAction(() =>
        {
            switchFlower.RandomNextDir();
        }, 0.5f);
    }
}
