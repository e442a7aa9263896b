/*
 * Pooled icon that shows one item by id. A null id hides the object; a known id shows its sprite,
 * or the id as text when it has no sprite; an unknown id logs an error and leaves the image empty.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ItemIconView : PoolObject
{
    public Image img;
    public Text text;

	void Start ()
	{
		
	}
	

	void Update ()
	{
		
	}

	public void PlayAnim(int index, RewardResultInfo.ResultState state, Action<int> action)
    {
    }
	
	public void SetItemIcon(string id)
	{
		text.text = "";
		if (id != null)
		{
			gameObject.SetActive(true);
			img.sprite = null; 
			if(SimpleModel<Global>.Instance.itemDataDict.ContainsKey(id))
			{
				if(SimpleModel<Global>.Instance.itemDataDict[id].sprite == null)
				{
					text.text = id;
				}
				else
				{
					img.sprite = SimpleModel<Global>.Instance.itemDataDict[id].sprite;
				}
			}
			else
			{
				Debug.LogError("出现了未知道具" + id);
			}
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}
