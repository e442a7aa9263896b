/// <summary>
/// Holds the run state: score, the level starting at 1, eight offered item slots, and the last
/// rolled guest id.
/// </summary>
public class GameData
{
    public int score;
    public int level = 1;
    public string[] 当前备选商品列表 = new string[8];
    public int alreadyRandom = -1;
}
