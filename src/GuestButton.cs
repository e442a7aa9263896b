/*
 * Pooled queue button for one waiting guest. Init caches the Button and RectTransform; OnSpawn
 * parks the button off to the right at x 600 and wires its click to broadcast SwitchGuest with the
 * guest id. SetIndex slides it to its queue slot, Switch shows the selection frame for the
 * selected guest, and OnDespawn stops motion and clears state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GuestButton : PoolObject
{
	public int index;							//索引
	public GuestInfo info;						//数据
	public RectTransform 选择框;					
	
	private Button btn;
	private Tweener tw;
	private RectTransform tf;
	
	public override void Init()
	{
		base.Init();
		btn = transform.Find("Image").GetComponent<Button>();
		tf = this.GetRectTransform();
	}

	public void SetIndex(int target, int index) 
	{
		this.index = index;

		if (tw != null)
		{
			tw.Kill();
			tw = null;
		}

		// Slots sit 150 px apart starting at x -425, so index 3 lands at x 25; the previous tween
		// is killed first so two tweens never drive the same position.
		tw = tf.DOAnchorPosX(-425 + this.index * 150f, 1f);
	}
	

	public override void OnSpawn()
	{
		base.OnSpawn();
		tf.anchoredPosition = new Vector2(600, 0);

		btn.onClick.RemoveAllListeners();
		btn.onClick.AddListener(() =>
		{
			Message.Broadcast("SwitchGuest", info.data.id);
		});
	}
	
	public void Switch(int id)
	{
		选择框.gameObject.SetActive(id == info.data.id);
	}
	
	public override void OnDespawn()
	{
		base.OnDespawn();
		if (tw != null)
		{
			tw.Kill();
			tw = null;
		}
		选择框.gameObject.SetActive(false);
		index = -1;
	}
}
