/*
 * Initializes Unity Ads with a game id when the object wakes.
 */
using UnityEngine.Advertisements;

public class MyAds : UnityEngine.MonoBehaviour
{
	private void Awake()
	{
		Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
	}

	private void Update()
	{
	}
}
