/*
 * Builds the game's lookup tables once, when the Global singleton is constructed, and holds the
 * per-run GameData. It loads every sprite under Resources "Icon", then reads the item, guest and
 * level CSVs into dictionaries keyed by item id, guest id and level number. Items must load before
 * guests, because a guest whose Like column is "All" copies the item dictionary's keys. GuestInfo
 * pairs one spawned guest's private copy of its config with that guest's money and three guess
 * slots.
 */
using System.Collections.Generic;
using UnityEngine;

//游客信息
public class GuestInfo
{
	public GuestData data;
	public int money;
	/// <summary>
	/// The three slots the player fills from the offered items; a null entry is an empty slot that
	/// ClickItem can fill.
	/// </summary>
	public string[] 猜你喜欢ID = new string[3];
}

public class Global : SimpleModel<Global>
{
	public GameData gameData;
	public Dictionary<string, ItemData> itemDataDict = new Dictionary<string, ItemData>();
	public Dictionary<int, GuestData> guestDataDict = new Dictionary<int, GuestData>();
	public Dictionary<int, LevelData> levelDataDict = new Dictionary<int, LevelData>();

	public Global()
	{
		//配置
		{
			gameData = new GameData();

			#region 读取道具配置

			Sprite[] sprites = UnityEngine.Resources.LoadAll<Sprite>("Icon");
			// Maps each sprite name to its index so item ids can find their icons; Dictionary.Add
			// throws if two sprites share a name.
			Dictionary<string, int> spriteIndexDict = new Dictionary<string, int>();
			for(int i = 0;i < sprites.Length;i++)
			{
				spriteIndexDict.Add(sprites[i].name, i);
			}

			// Each row's Id must equal a sprite name to get an icon; otherwise the sprite stays
			// null and ItemIconView shows the id as text.
			MyIO.Csv.ReadLocalCsv("Config/ItemConfig", (Dictionary<string, string> kv) => 
			{
				string id = kv["Id"];

				ItemData itemData = new ItemData();
				itemData.id = id;
				itemData.money = int.Parse(kv["Money"]);
				if (spriteIndexDict.ContainsKey(id))
				{
					int index = spriteIndexDict[id];
					if (index >= 0 && index < sprites.Length)
					{
						itemData.sprite = sprites[index];
					}
				}
				else
				{
					UnityEngine.Debug.Log("找不到" + id);
				}
				// Add throws on a repeated Id, so every item id in the config must be unique.
				itemDataDict.Add(id, itemData);
			});

			#endregion

			#region 游客
			MyIO.Csv.ReadLocalCsv("Config/GuestConfig", (Dictionary<string, string> kv) =>
			{
				int id = int.Parse(kv["Id"]);

				GuestData guestData = new GuestData();
				guestData.id = id;
				guestData.个人签名 = kv["Desc"];
				// Name holds '|'-separated "name=sex" pairs that RandomGuestInfo resolves each
				// time the guest spawns; sex is not read here.
				guestData.姓名 = kv["Name"];
				guestData.type = kv["Type"];
				guestData.diff = kv["Diff"].ToInt();

				// "All" likes every item loaded so far; an empty cell leaves the list empty;
				// otherwise "a|b" becomes ["a", "b"].
				if (kv["Like"] == "All")
				{
					guestData.真的喜欢ID = new List<string>(itemDataDict.Keys);
				}
				else if(string.IsNullOrEmpty(kv["Like"]) == false)
				{
					string[] temp_array = kv["Like"].Split('|');
					for (int i = 0; i < temp_array.Length; i++)
					{
						guestData.真的喜欢ID.Add(temp_array[i]);
					}
				}
				// An empty History cell becomes null, which RandomGuestInfo replaces with up to
				// three random liked items; "None" keeps an empty list, so no history is shown.
				if (string.IsNullOrEmpty(kv["History"]))
				{
					guestData.历史购物ID = null;
				}
				else if(kv["History"] == "None")
				{
					
				}
				else
				{
					string[] temp_array = kv["History"].Split('|');
					for (int i = 0; i < temp_array.Length; i++)
					{
						guestData.历史购物ID.Add(temp_array[i]);
					}
				}

				guestDataDict.Add(id, guestData);
			});
			#endregion

			#region 等级配置
			// Diff and Result stay strings because later code picks one character of each at
			// random per roll.
			MyIO.Csv.ReadLocalCsv("Config/LevelConfig", (Dictionary<string, string> kv) =>
			{
				int level = int.Parse(kv["Level"]);

				LevelData levelData = new LevelData();

				levelData.level = level;
				levelData.like = int.Parse(kv["Like"]);
				levelData.unlike = int.Parse(kv["Unlike"]);
				levelData.score = int.Parse(kv["Score"]);
				levelData.diff = kv["Diff"];
				levelData.result = kv["Result"];

				levelDataDict.Add(level, levelData);
			});

            #endregion

        }
    }
}
