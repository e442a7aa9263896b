/// <summary>
/// One pick's checkout animation; the "Like" clip's AnimDone event spawns a star per shown marker.
/// </summary>
public class SettleAnimation : PoolObject
{
    public StarAnim starAnim;

    /// <summary>
    /// Shows the first index + 1 star markers and plays "Like" or "Unlike".
    /// </summary>
    public void SetPosAndStart(bool isLike, int index)
    {
        for (int i = 0; i < starAnim.list.Count; i++)
        {
            starAnim.list[i].gameObject.SetActive(i <= index);
        }
        starAnim.anim.Play(isLike ? "Like" : "Unlike");
    }
}
