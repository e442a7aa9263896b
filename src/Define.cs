using System;
using System.Collections.Generic;
using UnityEngine;

//游客数据
public class GuestData
{
	public int id;					//编号
	public string 个人签名;			//描述
	public string type;
	public string 姓名;				//姓名
	public int 性别;				//性别
	public int diff;				//难度
	public List<string> 历史购物ID = new List<string>();	//历史购物物品
	public List<string> 真的喜欢ID = new List<string>();	//个人喜欢的物品
	public List<string> 不喜欢的ID = new List<string>();	//不喜欢的ID
	
	public GuestData()
	{

	}
	
	/// <summary>
	/// Copy constructor; the three id lists are copied so edits to a copy never touch the config
	/// entry.
	/// </summary>
	public GuestData(GuestData data)
	{
		this.id = data.id;
		this.个人签名 = data.个人签名;
		this.type = data.type;
		this.姓名 = data.姓名;
		this.性别 = data.性别;
		this.diff = data.diff;
		this.历史购物ID = (data.历史购物ID == null) ? null : new List<string>(data.历史购物ID);
		this.真的喜欢ID = (data.真的喜欢ID == null) ? null : new List<string>(data.真的喜欢ID);
		this.不喜欢的ID = (data.不喜欢的ID == null) ? null : new List<string>(data.不喜欢的ID);
	}
	
	/// <summary>
	/// A null like list means the guest likes everything, so every id counts as liked.
	/// </summary>
	public bool HasLike(string id)
	{
		if (this.真的喜欢ID == null)
		{
			return true;
		}
		return this.真的喜欢ID.Contains(id);
	}
}

//道具数据
public class ItemData
{
	public string id;			//编号
	public int money;			//售价
	public Sprite sprite;		//图标
}

//游戏关卡数据
public class LevelData
{
	public int level;		//等级
	public string result;	//掉落概率
	public string diff;		//难度
	public int score;		//过关需求分
	public int like;		//猜你喜欢数量
	public int unlike;		//免打扰数量
}


//结算信息
public class RewardResultInfo
{
    /// <summary>
    /// None marks an empty pick slot and is skipped at checkout.
    /// </summary>
    public enum ResultState
    {
        None,
        LikeAndBuy,
        LikeButNoMoney,
        Unlike,
    }

    /// <summary>
    /// Three slots, matching the three picks per customer.
    /// </summary>
    public int[] score = new int[3];

    public ResultState[] state = new ResultState[3];
}
