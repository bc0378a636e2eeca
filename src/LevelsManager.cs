using UnityEngine;

/// <summary>
/// Builds a level's bricks from Resources/Levels/N.txt: the first line holds the level's moves, then
/// one row of bricks a line, one character a cell (. empty, n normal, b bronze, s silver, g gold,
/// x block).
/// </summary>
public class LevelsManager : MonoBehaviour
{
    public static LevelsManager Instance { get; set; }

    [SerializeField] GameObject brickPrefab;
    // Position of the top-left cell, and the step to the next column (x) and row (y, downward).
    [SerializeField] Vector2 origin = new Vector2(-2.5f, 4f);
    [SerializeField] Vector2 cellSize = new Vector2(1f, 0.5f);

    public int LevelNumber;
    public int LimitLevel;
    public int SumBricks;
    int _levelMoves;

    // A cell's character, indexed by Block_Script.TypeBrick.
    const string BrickTypes = "nbsgx";

    void Awake()
    {
        Instance = this;
    }

    public void GetLevel(int level)
    {
        string[] lines = ReadLevel(level);
        LevelNumber = level;
        LimitLevel = _levelMoves = int.Parse(lines[0]);
        SumBricks = 0;
        for (int row = 1; row < lines.Length; row++)
        {
            for (int col = 0; col < lines[row].Length; col++)
            {
                int type = BrickTypes.IndexOf(lines[row][col]);
                if (type < 0) continue;
                Vector3 pos = new Vector3(origin.x + col * cellSize.x, origin.y - (row - 1) * cellSize.y, 0);
                GameObject brick = Instantiate(brickPrefab, pos, Quaternion.identity);
                brick.tag = "Brick";
                brick.GetComponent<Block_Script>().CurrentType = (Block_Script.TypeBrick)type;
                if (type != (int)Block_Script.TypeBrick.block) SumBricks++;
            }
        }
    }

    /// <summary>
    /// The number of bricks to break in a level, read from its file without building it.
    /// </summary>
    public int GetDataLevel(int level)
    {
        int sum = 0;
        string[] lines = ReadLevel(level);
        for (int row = 1; row < lines.Length; row++)
            foreach (char cell in lines[row])
            {
                int type = BrickTypes.IndexOf(cell);
                if (type >= 0 && type != (int)Block_Script.TypeBrick.block) sum++;
            }
        return sum;
    }

    /// <summary>
    /// Stars for the run just won, from the moves left: 3 with at least two thirds of the level's
    /// moves, 2 with a third, 1 with any, 0 with none.
    /// </summary>
    public int GetStarsLevel()
    {
        if (LimitLevel * 3 >= _levelMoves * 2) return 3;
        if (LimitLevel * 3 >= _levelMoves) return 2;
        return LimitLevel > 0 ? 1 : 0;
    }

    string[] ReadLevel(int level)
    {
        return Resources.Load<TextAsset>("Levels/" + level).text.Trim().Split('\n');
    }
}
