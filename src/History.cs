/*
 * Keeps an undo history of at most two game-state snapshots. PushSnapshot copies the scores, moves
 * and petal counts from GameLogic.mInstance and the bottle, plus a per-cell copy of the board's
 * flowers, then drops the oldest entry once more than two are stored. PopSnapshot removes and
 * returns the newest entry. Each push, each successful pop and each clear fires "HistoryChanged"
 * with this history as the parameter.
 */
using System.Collections.Generic;
using UnityEngine;

public class History
{
    /// <summary>
    /// Ordered oldest first; the last element is the most recent snapshot.
    /// </summary>
    private List<GameStateSnapshot> mGameStateSnapshotList = new List<GameStateSnapshot>();

    public void PushSnapshot( MagicBottle magicBottle, Board board) 
    {
        GameStateSnapshot gameStateSnap = new GameStateSnapshot();

        gameStateSnap.mScore = GameLogic.mInstance.mScore;
        gameStateSnap.mRedScore = GameLogic.mInstance.mRedScore;
        gameStateSnap.mBlueScore = GameLogic.mInstance.mBlueScore;
        gameStateSnap.mYellowScore = GameLogic.mInstance.mYellowScore;
        gameStateSnap.mGreenScore = GameLogic.mInstance.mGreenScore;
        gameStateSnap.mRedAddupScore = GameLogic.mInstance.mRedAddupScore;
        gameStateSnap.mBlueAddupScore = GameLogic.mInstance.mBlueAddupScore;
        gameStateSnap.mYellowAddupScore = GameLogic.mInstance.mYellowAddupScore;
        gameStateSnap.mGreenAddupScore = GameLogic.mInstance.mGreenAddupScore;

        gameStateSnap.mLeftMoves = GameLogic.mInstance.mLeftMoves;
        gameStateSnap.mUsedMoves = GameLogic.mInstance.mUsedMoves;

        gameStateSnap.mNeedPetals = magicBottle.NeedPetals;
        gameStateSnap.mCurPetals = magicBottle.CurPetals;
        
        var boardFlowerList = board.FlowerList;

        // Rows are indexed by y, and every row is read with the width of row 0, so no row may be
        // shorter than row 0.
        for (int y = 0; y < boardFlowerList.Count; y++)
        {
            List<GameStateSnapshot.FlowerSnapshot> flowerSnapRow = new List<GameStateSnapshot.FlowerSnapshot>();
            gameStateSnap.mBoardSnapshot.Add(flowerSnapRow);

            for (int x = 0; x < boardFlowerList[0].Count; x++)
            {
                var flower = boardFlowerList[y][x];
                // Empty cells are stored as null so snapshot positions line up with board
                // positions.
                if ( flower == null )
                {
                    flowerSnapRow.Add(null);
                }
                else
                {
                    GameStateSnapshot.FlowerSnapshot flowerSnapshot = new GameStateSnapshot.FlowerSnapshot();
                    flowerSnapshot.mMainType = flower.mMainType;
                    flowerSnapshot.mColorType = flower.mColorType;
                    flowerSnapshot.mNumber = flower.mNumber;
                    flowerSnapshot.mIsNumberIncreased = flower.NumberIncreased;

                    flowerSnapRow.Add(flowerSnapshot);
                }
            }
        }
        
        mGameStateSnapshotList.Add(gameStateSnap);

        // After a third push the first entry is removed, so at most two pops in a row return a
        // snapshot.
        if ( mGameStateSnapshotList.Count > 2 )
        {
            mGameStateSnapshotList.RemoveAt(0);
        }

        EventMgr.FireEvent("HistoryChanged", this);
    }

    /// <summary>
    /// Returns null and fires no event when the history is empty.
    /// </summary>
    public GameStateSnapshot PopSnapshot()
    {
        if( mGameStateSnapshotList.Count > 0)
        {
            var snapshot = mGameStateSnapshotList[mGameStateSnapshotList.Count - 1];
            mGameStateSnapshotList.RemoveAt(mGameStateSnapshotList.Count - 1);

            EventMgr.FireEvent("HistoryChanged", this);
            return snapshot;
        }

        return null; 
    }

    public int SnapshotCount { get{ return mGameStateSnapshotList.Count; } }

    public void ClearAll()
    {
        mGameStateSnapshotList.Clear();
        EventMgr.FireEvent("HistoryChanged", this);
    }
}

/// <summary>
/// Data holder filled by PushSnapshot. mBoardSnapshot is indexed [y][x] like the board's FlowerList
/// and holds null for empty cells.
/// </summary>
public class GameStateSnapshot
{
    public int mScore;
    public int mRedScore;
    public int mBlueScore;
    public int mYellowScore;
    public int mGreenScore;
    public int mRedAddupScore;
    public int mBlueAddupScore;
    public int mYellowAddupScore;
    public int mGreenAddupScore;

    public int mLeftMoves;
    public int mUsedMoves;
    public int mCurPetals;
    public List<List<FlowerSnapshot>> mBoardSnapshot = new List<List<FlowerSnapshot>>();
    public int mNeedPetals = 1;

    public class FlowerSnapshot
    {
        public EFlowerType mMainType;
        public EColorType mColorType;
        public int mNumber = 1;

        public bool mIsNumberIncreased;
    }
}
