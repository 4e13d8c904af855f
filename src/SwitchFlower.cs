/*
 * Shows four arrows around a switch flower and highlights the one for its current move direction.
 * The direction is picked at random among neighbouring cells that hold a flower other than another
 * switch flower. Flower calls Load with the colour, and RandomNextDir reads the parent Flower's
 * row and column and the board from GameLogic.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwitchFlower : MonoBehaviour
{
    /// <summary>
    /// Indexed by EMoveDir, so the array order must be Left, Right, Up, Down.
    /// </summary>
    public SpriteRenderer[] m_Arrows;

    public enum EMoveDir
    {
        Left,
        Right,
        Up,
        Down
    }

    /// <summary>
    /// Stays Left until RandomNextDir runs.
    /// </summary>
    private EMoveDir mMoveDir;

    private Flower mFlower;

    public EMoveDir CurDir
    {
        get
        {
            return mMoveDir;
        }
    }

    /// <summary>
    /// Only the RGB of color survives; UpdateArrowsAlpha then sets each arrow's alpha.
    /// </summary>
    public void Load(Color color)
    {
        foreach (var arrow in m_Arrows)
        {
            arrow.color = color;
        }
        UpdateArrowsAlpha();
    }

    public void RandomNextDir()
    {
        mMoveDir = RandDir;
        UpdateArrowsAlpha();
    }

    /// <summary>
    /// The parent Flower is cached on first use. Row minus one counts as Up, and BoardStage is the
    /// exclusive bound for both row and column. With no valid neighbour, the result is Right.
    /// </summary>
    private EMoveDir RandDir
    {
        get
        {
            if (mFlower == null)
            {
                mFlower = transform.parent.GetComponent<Flower>();
            }
            Board board = GameLogic.mInstance.m_Board;

            List<EMoveDir> dirs = new List<EMoveDir>();
            // 前后
            if (mFlower.mCol > 0)
            {
                Flower leftFlower = board.GetFlower(mFlower.mRow, mFlower.mCol - 1);
                if (leftFlower != null && leftFlower.mMainType != EFlowerType.SwitchFlower)
                {
                    dirs.Add(EMoveDir.Left);
                }
            }
            if (mFlower.mCol < board.BoardStage - 1)
            {
                Flower rightFlower = board.GetFlower(mFlower.mRow, mFlower.mCol + 1);
                if (rightFlower != null && rightFlower.mMainType != EFlowerType.SwitchFlower)
                {
                    dirs.Add(EMoveDir.Right);
                }
            }
            if (mFlower.mRow > 0)
            {
                Flower upFlower = board.GetFlower(mFlower.mRow - 1, mFlower.mCol);
                if (upFlower != null && upFlower.mMainType != EFlowerType.SwitchFlower)
                {
                    dirs.Add(EMoveDir.Up);
                }
            }
            if (mFlower.mRow < board.BoardStage - 1)
            {
                Flower downFlower = board.GetFlower(mFlower.mRow + 1, mFlower.mCol);
                if (downFlower != null && downFlower.mMainType != EFlowerType.SwitchFlower)
                {
                    dirs.Add(EMoveDir.Down);
                }
            }

            if (dirs.Count == 0)
            {
                return EMoveDir.Right;
            }
            // Each valid direction is equally likely.
            return dirs[Random.Range(0, dirs.Count)];
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    public void SetDark()
    {

        UpdateArrowsAlpha(true);
    }

    public void SetNormal()
    {
        UpdateArrowsAlpha();
    }

    /// <summary>
    /// The current direction's arrow gets alpha 1 (0.5 when dark), and the others get 0.2 (0.1 when
    /// dark). Example: mMoveDir Up lights index 2.
    /// </summary>
    private void UpdateArrowsAlpha(bool darkmode = false)
    {
        for (int i = 0; i < m_Arrows.Length; ++i)
        {
            var arrow = m_Arrows[i];
            var color = arrow.color;
            if (i == (int) mMoveDir)
            {
                if (darkmode)
                {
                    color.a = 0.5f;
                }
                else
                {
                    color.a = 1;
                }
            }
            else
            {
                if (darkmode)
                {
                    color.a = 0.1f;
                }
                else
                {
                    color.a = 0.2f;
                }
            }
            arrow.color = color;
        }
    }
}
