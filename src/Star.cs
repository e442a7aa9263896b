using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Star : PoolObject
{
    private RectTransform target;
    private Tweener tw;
    private IEnumerator ie;
    private RectTransform rect;
    public override void Init()
    {
        base.Init();
        rect = this.GetRectTransform();

        // Listeners are added in Init; on "Fly" each spawned star waits a random 0 to 0.3 s, so
        // arrivals are staggered. A star back in the pool does not fly.
        Message.Main.AddListener("GameOver", (object parm) =>
        {
            ResourceManager.Instance.Despawn(this);
        });
        Message.Main.AddListener("Fly", (object parm) =>
        {
            if (!gameObject.activeSelf)
            {
                return;
            }
            GameManager.Instance.WaitFor(Random.Range(0f, 0.3f),()=> {
                tw=rect.DOMove(target.position, 0.5f).SetEase(Ease.InBack).OnComplete(()=> {
                    // A point is added only when the tween completes; a tween killed in OnDespawn
                    // adds nothing.
                    Global.Instance.gameData.score++;
                    Message.Broadcast("UpdateScore");
                    ResourceManager.Instance.Despawn(this);
                });
            });
        });
        // The score target is found by scene path and must exist when Init runs.
        target=GameObject.Find("Canvas/PlayerInfo/Root/Image/分数/GameObject").GetRectTransform();
    }

    public override void OnDespawn()
    {
        base.OnDespawn();
        if (tw!=null)
        {
            tw.Kill();
            tw = null;
        }

    }
}
