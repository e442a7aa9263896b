/*
 * Runs a round of the shop game around a queue of guests. GameStart clears the eight offered
 * slots, rolls a guest (broadcast as AddGuest, which this view handles by spawning a queue
 * button), fills the offers and redraws. The player moves offered items into the selected guest's
 * three guess slots with ClickItem and can move them back with ClickLike, which relies on 移动历史.
 * Push removes the guest, settles each guess and animates the result; the animation's end either
 * ends the game or rolls the next guest. Shared run state lives in the Global singleton's
 * gameData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuestInfoView : MonoBehaviour
{
    /// <summary>
    /// Id of the selected guest; -1 means none, and ResetId only picks a new one while it is -1.
    /// </summary>
    private int id = -1;
	private bool isGameStart = false;

    public GameObject 用户界面;
    public GameObject 备选栏;
    public GameObject 游戏开始按钮;


    public Text 姓名;
	public Sprite[] sex;
    public Image 性别;
	public Text 余额文本;
	public Text 个人签名文本;

	public Button 提交按钮;

	public Text 历史最高;
	public Text 单次结算的钱;
	
	public List<SettleAnimation> settleAnimList = new List<SettleAnimation>();
	
	public Image mask;


	//待服务队列
	public List<GuestButton> guestButtonList = new List<GuestButton>();
	public Transform buttonParent;

	//购物历史
	public List<ItemIconView> 购物历史列表 = new List<ItemIconView>();
	public List<ItemIconView> 猜你喜欢图标列表 = new List<ItemIconView>();
	public List<ItemIconView> 当前备选商品列表 = new List<ItemIconView>();

	/// <summary>
	/// Per guest id, maps a guess slot index to the offered slot its item came from, so ClickLike
	/// can put the item back where it was.
	/// </summary>
	public Dictionary<int, Dictionary<int,int>> 移动历史 = new Dictionary<int, Dictionary<int, int>>();

	private float timer = 0.0f;

	void Start ()
	{
		用户界面.gameObject.SetActive(false);
		备选栏.gameObject.SetActive(false);
		游戏开始按钮.gameObject.SetActive(true);

		// The best score is kept in PlayerPrefs under "Score"; GetInt gives 0 when nothing is
		// saved yet.
		int score = UnityEngine.PlayerPrefs.GetInt("Score");
		历史最高.text = "我的历史最高:" + score.ToString() + "分";

		Message.Main.AddListener("AddGuest", (object parm) => 
		{
			AddGuest((GuestInfo)parm);
		});

		Message.Main.AddListener("GameStart", (object parm) => 
		{
			for(int i = 0;i < SimpleModel<Global>.Instance.gameData.当前备选商品列表.Length;i++)
			{
				SimpleModel<Global>.Instance.gameData.当前备选商品列表[i] = null;
			}

			用户界面.gameObject.SetActive(true);
		    备选栏.gameObject.SetActive(true);
		    游戏开始按钮.gameObject.SetActive(false);
			isGameStart = true;

			RandomGuestInfo();
			ResetId();
			FillItem();
			Redraw();
			Message.Broadcast("UpdateLevel", new object[] { true, SimpleModel<Global>.Instance.gameData.level, 30.0f });
		});

		Message.Main.AddListener("SwitchGuest", (object parm) => 
		{
			Switch((int)parm);
		});

		Message.Main.AddListener("GameOver", (object parm) => 
		{
			GameOver();
		});

		Message.Main.AddListener("LevelTimeOut", (object parm) => 
		{
			// Reaching the level's required score advances the level; a level with no config row
			// makes this lookup throw KeyNotFoundException.
			if(SimpleModel<Global>.Instance.gameData.score >= SimpleModel<Global>.Instance.levelDataDict[SimpleModel<Global>.Instance.gameData.level].score)
			{
				SimpleModel<Global>.Instance.gameData.level++;
				Message.Broadcast("UpdateLevel", new object[] { true, SimpleModel<Global>.Instance.gameData.level, 30.0f });
			}
			else
			{
				Message.Broadcast("GameOver");
			}
		});

		Message.Main.AddListener("PlayAnim", (object parm) => 
		{
			int count = (int)parm;
			for(int i = 0;i < count;i++)
			{
				SimpleModel<ResourceManager>.Instance.Spawn<SettleAnimation>("SettleAnim");
			}

		});
	}

	public void AddGuest(GuestInfo info)
	{
		// A new guest joins the end of the queue and becomes selected only if no guest was
		// selected.
		GuestButton button = SimpleModel<ResourceManager>.Instance.Spawn<GuestButton>("GuestButton", buttonParent);
		button.info = info;

		guestButtonList.Add(button);
		ResortButton();
		ResetId();
	    Redraw();
    }

	public void RemoveGuest(int id)
	{
		// Removes only the first button with that guest id, then clears the selection so ResetId
		// selects the new head of the queue.
		for(int i = 0;i < guestButtonList.Count;i++)
		{
			if(guestButtonList[i].info.data.id == id)
			{
				SimpleModel<ResourceManager>.Instance.Despawn(guestButtonList[i]);
				guestButtonList.Remove(guestButtonList[i]);
				break;
			}
		}
		// The removed guest's move history goes with it.
		移动历史.Remove(id);
		ResortButton();
        this.id = -1;
		ResetId();
    }

    public void ResetId()
    {
        if(id == -1)
		{
			if(guestButtonList.Count > 0)
			{
				id = guestButtonList[0].info.data.id;
			}
			else
			{
				id = -1;
			}
		}
    }

	/// <summary>
	/// Re-slides every button to its list position, closing the gap a removal leaves.
	/// </summary>
	public void ResortButton()
	{
		for(int i = 0;i < guestButtonList.Count;i++)
		{
			guestButtonList[i].SetIndex(this.id, i);
		}
	}

	void Update ()
	{
		if (Input.GetKeyDown("t"))
	    {
			测试();
		}
	}

	public void StartGame()
	{
		Message.Broadcast("GameStart");
	}
	
	public void Switch(int id)
	{
		GuestButton button = GetInfo(id);
		if(button != null)
		{
			this.id = id;
			Redraw();
		}
	}

	public void GameOver()
	{
		// The stored best is the larger of this run's score and the saved one.
		int score = Math.Max(SimpleModel<Global>.Instance.gameData.score, UnityEngine.PlayerPrefs.GetInt("Score"));
		UnityEngine.PlayerPrefs.SetInt("Score", score);
		历史最高.text = "我的历史最高:" + score.ToString() + "分";
	}
	
	public void Push()
	{
		GuestButton button = GetInfo();
		if(button != null)
		{
			// The guest is removed before settling; button.info is still read afterwards because
			// OnDespawn does not clear it.
			RemoveGuest(this.id);
			RewardResultInfo result = SettleReward(button.info);
			PlaySettleAnim(result);
		}
	}

	public void ClickLike(int i)
	{
		GuestButton button = GetInfo();
		if(button == null)
		{
			return;
		}

		// A null result means this guest has no moved items yet, per the check below.
		Dictionary<int,int> keyValuePairs = 移动历史.TryGet(this.id);

		// Only slots filled by ClickItem have an entry; for example, an item moved from offered
		// slot 5 into guess slot 1 is stored as {1:5}, and clicking guess 1 puts it back in slot 5
		// and empties guess 1.
		if(keyValuePairs != null && keyValuePairs.ContainsKey(i))
		{
			string id = button.info.猜你喜欢ID[i];

			button.info.猜你喜欢ID[i] = null;
			SimpleModel<Global>.Instance.gameData.当前备选商品列表[keyValuePairs[i]] = id;

			keyValuePairs.Remove(i);
			Redraw();
		}
	}

	/// <summary>
	/// Debug helper bound to the T key: moves every offered item the selected guest likes into its
	/// guess slots, in slot order.
	/// </summary>
	public void 测试()
	{
		GuestButton button = GetInfo();
		if(button == null)
		{
			return;
		}

		for(int i = 0;i < SimpleModel<Global>.Instance.gameData.当前备选商品列表.Length;i++)
		{
			string id = SimpleModel<Global>.Instance.gameData.当前备选商品列表[i];
			if(button.info.data.HasLike(id))
			{
				ClickItem(i);
			}
		}
	}

	/// <summary>
	/// The item goes into the first empty guess slot and the move is recorded; with all three slots
	/// full nothing happens.
	/// </summary>
	public void ClickItem(int i)
	{
		GuestButton button = GetInfo();
	
		if(button != null)
		{
			string id = SimpleModel<Global>.Instance.gameData.当前备选商品列表[i];

			//查找可替换的猜你喜欢
			for(int k = 0;k < button.info.猜你喜欢ID.Length;k++)
			{
				if(button.info.猜你喜欢ID[k] == null)
				{
					if(!移动历史.ContainsKey(this.id))
					{
						移动历史.Add(this.id, new Dictionary<int, int>());
					}
					
					移动历史[this.id].Add(k, i);

					SimpleModel<Global>.Instance.gameData.当前备选商品列表[i] = null;
					button.info.猜你喜欢ID[k] = id;
					Redraw();
					return;
				}
			}
		}
	}

	/// <summary>
	/// Redraws from state: the guest panel stays hidden unless the selected guest exists, then
	/// selection frames and all offered slots are refreshed.
	/// </summary>
	public void Redraw()
	{
		单次结算的钱.text = "";

		GuestButton button = GetInfo();

		用户界面.SetActive(false);

		if(button != null)
		{
			GuestData data = button.info.data;

			if(data != null)
			{
				姓名.text = data.姓名;
				// The sex index comes from the "name=sex" pair chosen in RandomGuestInfo and must
				// be a valid index into the sex sprites.
				性别.sprite = sex[data.性别];
				个人签名文本.text = "签名：" + data.个人签名;
				余额文本.text = button.info.money.ToString();
				
				//历史购物
				for(int i = 0;i < 3;i++)
				{
					// Shows up to three history items; a missing entry gives null, which hides
					// that icon.
					string itemID = data.历史购物ID.Count <= i || data.历史购物ID.Count == 0 ? null : data.历史购物ID[i];
					RedrawItem(购物历史列表[i], itemID);
				}
				
				for(int i = 0;i < 3;i++)
				{
					string itemID = button.info.猜你喜欢ID.Length < i || button.info.猜你喜欢ID.Length == 0 ? null : button.info.猜你喜欢ID[i];
					RedrawItem(猜你喜欢图标列表[i], itemID);
				}
				用户界面.SetActive(true);
			}
		}

		for(int i = 0;i < guestButtonList.Count;i++)
		{
			guestButtonList[i].Switch(this.id);
		}

		for(int i = 0;i < 当前备选商品列表.Count;i++)
		{
			// Icons beyond the eight offered slots are hidden.
			if(i < SimpleModel<Global>.Instance.gameData.当前备选商品列表.Length)
			{
				RedrawItem(当前备选商品列表[i], SimpleModel<Global>.Instance.gameData.当前备选商品列表[i]);
			}
			else
			{
				当前备选商品列表[i].gameObject.SetActive(false);
			}
		}	
	}

	/// <summary>
	/// Settles guess slots in order, spending the guest's money as it goes, so an earlier purchase
	/// can make a later one unaffordable. For example, with 500 money and two liked items at 300
	/// each, slot 0 is LikeAndBuy with score 300 and money drops to 200, and slot 1 becomes
	/// LikeButNoMoney with score 0. Empty slots stay None; HasLike is true for every item when the
	/// guest's like list is null.
	/// </summary>
	public RewardResultInfo SettleReward(GuestInfo info)
	{
		RewardResultInfo result = new RewardResultInfo();

		GuestData data = info.data;
		
		for(int i = 0;i < info.猜你喜欢ID.Length;i++)
		{
			string itemId = info.猜你喜欢ID[i];

			result.state[i] = RewardResultInfo.ResultState.None;
			result.score[i] = 0;
			if(itemId != null)
			{
				// An item id missing from the item config makes this lookup throw.
				int money = SimpleModel<Global>.Instance.itemDataDict[itemId].money;
				if(data.HasLike(itemId))
				{
					//购物
					if(info.money >= money)
					{
						info.money -= money;
						result.score[i] = money;
						result.state[i] = RewardResultInfo.ResultState.LikeAndBuy;
					}
					else
					{
						//没钱
						result.state[i] = RewardResultInfo.ResultState.LikeButNoMoney;
					}
				}
				else
				{
					result.state[i] = RewardResultInfo.ResultState.Unlike;
				}
			}
		}
		return result;
	}

	public void PlaySettleAnim(RewardResultInfo result)
	{
		mask.gameObject.SetActive(true);
		int total = 0;

		// Runs when the animation ends: -1 ends the game; any other value brings on the next guest
		// with fresh offers.
		var 行为结算action = new Action<int>((score) =>  
		{
		    mask.gameObject.SetActive(false);
		    if (score == -1)
		    {
				Message.Broadcast("GameOver");
		    }
		    else
		    {
				Message.Broadcast("Fly");
                RandomGuestInfo();
                FillItem();
                Redraw();
            }
		});

		//总的动画时间 
		int max = -1;
		int combo = 0;

		var 结算时间 = 0.5f;
		var 结算间隔 = 0.3f;

		// max is the last slot with a result, which is where the final payout is scheduled.
		for(int i = 0;i < result.state.Length;i++)
		{
            if (result.state[i] != RewardResultInfo.ResultState.None)
            {
                max = i;
            }
		}

		// With all three slots empty, nothing is animated and the next guest comes at once.
		if(max == -1)
        {
			行为结算action(0);
            return;
        }

		int settleIndex = 0;

		// Each slot with a result is scheduled 0.3 s after the previous one; settleIndex counts
		// only those slots, so empty slots leave no gap. The loop stops after the first Unlike, so
		// later slots are never shown.
		for (int i = 0;i < result.state.Length;i++)
		{
			var state = result.state[i];			//被点击的产品状态

			// Copies taken per iteration so each delayed delegate keeps its own index and slot.
			int _index = settleIndex;
			int _i = i;

			if (state != RewardResultInfo.ResultState.None)
			{
				GameManager.Instance.WaitFor(结算间隔 * _index,delegate
				{
					switch (state)
					{
					case RewardResultInfo.ResultState.LikeAndBuy:

						total += result.score[_i];
						单次结算的钱.text = total.ToString();

						// The balance label still shows the amount from before settlement, since
						// nothing redraws between Push and here, so each purchase is subtracted
						// from the label in step.
						int money = int.Parse(余额文本.text);
						money -= result.score[_i];
						余额文本.text = money.ToString();

						settleAnimList[_i].SetPosAndStart(true, _index);
						combo++;
						break;
					case RewardResultInfo.ResultState.Unlike:	
						// A disliked item ends the game 0.5 s after its animation starts.
						GameManager.Instance.WaitFor(结算时间, delegate
						{
							行为结算action(-1);
						});
						settleAnimList[_i].SetPosAndStart(false, _index);
						break;
					// LikeButNoMoney plays no animation but still takes its place in the schedule.
					default:
						break;
	
					}

					//最后一个
					if (state != RewardResultInfo.ResultState.Unlike && _i == max)
					{
						if (combo > 1)
						{
							GameManager.Instance.WaitFor(结算间隔, delegate
							{
								// Two purchases pay ×1.5 truncated to int and three pay ×2; for
								// example, purchases of 300 and 500 give total 800, which becomes
								// 1200.
								switch (combo)
								{
								case 2:
									total = (int)(total * 1.5f);
									break;
								case 3:
									total = total * 2;
									break;
								}

								单次结算的钱.text = total.ToString();

								GameManager.Instance.WaitFor(结算时间, delegate
								{
									行为结算action(total);
								});
							});
						}
						else
						{
							GameManager.Instance.WaitFor(结算时间, delegate
							{
								行为结算action(total);
							});
						}
					}
				});
				settleIndex++;

				if(state == RewardResultInfo.ResultState.Unlike)
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// An id of -1 means the selected guest; the result is null when that guest is not queued.
	/// </summary>
	public GuestButton GetInfo(int id = -1)
	{
		if(id == -1)
		{
			id = this.id;
		}

		for(int i = 0;i < guestButtonList.Count;i++)
		{
			if(guestButtonList[i].info.data.id == id)
			{
				return guestButtonList[i];
			}
		}
		return null;
	}

	public void RedrawItem(ItemIconView img, string id)
	{
		img.SetItemIcon(id);
	}

	public void RandomGuestInfo()
	{
		GuestInfo info = new GuestInfo();
		// Picks one character of the level's Diff string as the difficulty, so "112" gives 1 two
		// times in three and 2 one time in three.
		int diff = new List<char>(SimpleModel<Global>.Instance.levelDataDict[SimpleModel<Global>.Instance.gameData.level].diff.ToCharArray()).GetRandom().ToString().ToInt();
		// Candidates exclude guests already in the queue.
		List<int> list = new List<int>(SimpleModel<Global>.Instance.guestDataDict.Keys);
			
		for(int i = 0;i < guestButtonList.Count;i++)
		{
			list.Remove(guestButtonList[i].info.data.id);
		}

		GuestData data;
		// About a 6% chance (0 to 5 of 100) to use guest 0 regardless of difficulty, unless queued.
		if(UnityEngine.Random.Range(0, 100) <= 5 && list.Contains(0))
		{
			//默认玩家
			data = SimpleModel<Global>.Instance.guestDataDict[0];
		}
		else
		{
			Dictionary<int, List<GuestData>> diffDict = new Dictionary<int, List<GuestData>>();
			foreach (var item in SimpleModel<Global>.Instance.guestDataDict.Values)
			{
				if(!diffDict.ContainsKey(item.diff))
				{
					diffDict.Add(item.diff, new List<GuestData>());
				}
	
				// Also skips the guest rolled last time.
				if (SimpleModel<Global>.Instance.gameData.alreadyRandom != item.id && list.Contains(item.id))
				{
					diffDict[item.diff].Add(item);
	            }
	        }

			// If no guest at all has this difficulty, the log below is followed by a
			// KeyNotFoundException from the lookup.
			if(!diffDict.ContainsKey(diff) || diffDict[diff].Count == 0)
			{
				Debug.LogError("没有这个难度");
			}

			// The pool for the chosen difficulty skips the previous guest and the queued ones.
			data = diffDict[diff].GetRandom();
		}

		// A private copy, so the name, sex and history set below never change the config entry.
		info.data = new GuestData(data);
		// With Name "A=0|B=1", one pair is chosen, say "B=1", giving name type + "B" and sex 1.
		string[] temp_array = new List<string>(data.姓名.Split('|')).GetRandom().Split('=');
		info.data.姓名 = data.type + temp_array[0];
		info.data.性别 = temp_array[1].ToInt();

		// Random.Range with ints excludes the upper bound, so money is 100 to 4900 in steps of
		// 100.
		info.money = UnityEngine.Random.Range(1, 50) * 100;
		//如果没有历史购物，随机
		if(info.data.历史购物ID == null)
		{
			// Draws up to three distinct liked items without replacement; further likes are
			// skipped by the i < 3 check.
			List<string> temp_list = new List<string>(info.data.真的喜欢ID);
			info.data.历史购物ID = new List<string>();
			for(int i = 0;i < info.data.真的喜欢ID.Count;i++)
			{
				if(i < 3)
				{
					string name = temp_list.GetRandom();
					temp_list.Remove(name);
					info.data.历史购物ID.Add(name);
				}
			}
		}
		
		// Remembered so the next roll skips this guest.
		SimpleModel<Global>.Instance.gameData.alreadyRandom = info.data.id;
		Message.Broadcast("AddGuest", info);
	}
	
	/// <summary>
	/// Fills the eight offered slots for the guest at the head of the queue, which may not be the
	/// selected guest. It takes up to the level's like count of liked items that are also in the
	/// guest's history, up to its unlike count of disliked items, and fills the rest with items
	/// that are neither. If still short, it draws from all items without duplicates, then shuffles
	/// the list into the slots.
	/// </summary>
	public void FillItem()
	{
		if(guestButtonList == null || guestButtonList.Count == 0)
		{
			return;
		}
		
		GuestButton button = guestButtonList[0];
		if(button == null || button.info == null)
		{
			return;
		}
		
		GuestData data = button.info.data;
		
		if(data == null)
		{
			return;
		}

		LevelData levelData = SimpleModel<Global>.Instance.levelDataDict[SimpleModel<Global>.Instance.gameData.level];

		List<string> list = new List<string>();

		List<string> itemGroup = new List<string>(SimpleModel<Global>.Instance.itemDataDict.Keys);	//道具组
		List<string> historyList = new List<string>(data.历史购物ID);			//历史列表
		List<string> likeList = new List<string>(data.真的喜欢ID);				//喜欢的物品列表
		List<string> unlikeList = new List<string>(data.不喜欢的ID);				//不喜欢的物品列表

		for (int i = 0; i < likeList.Count; i++)
		{
			var tempId = likeList[i];
			if (itemGroup.Contains(tempId))
			{
				itemGroup.Remove(tempId);
			}
		}
		for (int i = 0; i < unlikeList.Count; i++)
		{
			var tempId = unlikeList[i];
			if (itemGroup.Contains(tempId))
			{
				itemGroup.Remove(tempId);
			}
		}

		//关卡需求
		int likeCount = levelData.like;
		int unlikeCount = levelData.unlike;
		
		char result = new List<char>(levelData.result.ToCharArray()).GetRandom();//1次随机结果

		// The counts are capped by what the guest can supply; for example, like 3 with a history
		// of two leaves likeCount at 2.
		if (likeCount > historyList.Count) likeCount = historyList.Count;
		if (unlikeCount > unlikeList.Count) unlikeCount = unlikeList.Count;

		// Draws liked items at random without replacement, keeping only those in the history,
		// until enough are found or the likes run out.
		while (likeCount > 0 && likeList.Count > 0)
		{
			var a = likeList.GetRandom();
			if (a != null)
			{
				likeList.Remove(a);
				if(likeCount > 0)
				{
					if (historyList.Contains(a))
					{
						list.Add(a);
						likeCount--;
					}
				}
				else
				{
					if (!historyList.Contains(a))
					{
						list.Add(a);
						likeCount--;
					}
				}
			}
		}
		if (likeCount > 0)
		{
			Debug.Log("ddd");
		}

		for (int i = 0; i < unlikeCount; i++)
		{
			var a = unlikeList.GetRandom();
			if (a != null)
			{
				unlikeList.Remove(a);
				list.Add(a);
			}
		}
		
		int num = list.Count;

		// Tops up from the neutral pool to reach eight.
		for(int i = 0;i < SimpleModel<Global>.Instance.gameData.当前备选商品列表.Length - num ;i++)
		{
			var a = itemGroup.GetRandom();
			if(a != null)
			{
				itemGroup.Remove(a);
				list.Add(a);
			}
		}

		if(list.Count != SimpleModel<Global>.Instance.gameData.当前备选商品列表.Length)
		{
			List<string> itemGroup2 = new List<string>(SimpleModel<Global>.Instance.itemDataDict.Keys);	//道具组
			num = list.Count;

			// Fallback pool of all items; a duplicate draw is retried by stepping i back.
			for (int i = 0; i < SimpleModel<Global>.Instance.gameData.当前备选商品列表.Length - num; i++)
			{
				var a = itemGroup2.GetRandom();
				if (a != null)
				{
					if (!list.Contains(a))
					{
						list.Add(a);
					}
					else
					{
						i--;
					}
				}
			} 
		}

		if(list.Count != SimpleModel<Global>.Instance.gameData.当前备选商品列表.Length)
		{
			Debug.LogError("吃屎了");
		}

		// Drawing without replacement shuffles the chosen items into the slots.
		for(int i = 0;i < SimpleModel<Global>.Instance.gameData.当前备选商品列表.Length;i++)
		{
			string name = list.GetRandom();
			list.Remove(name);
			SimpleModel<Global>.Instance.gameData.当前备选商品列表[i] = name;
		}
	}

	/// <summary>
	/// True when any offered slot holds this id; a null id matches an empty slot.
	/// </summary>
	public bool HasItem(string id)
	{
		for(int i = 0;i < SimpleModel<Global>.Instance.gameData.当前备选商品列表.Length;i++)
		{
			if(SimpleModel<Global>.Instance.gameData.当前备选商品列表[i] == id)
			{
				return true;
			}
		}
		return false;
	}
}
