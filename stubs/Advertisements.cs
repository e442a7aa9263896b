// Stand-in for Unity Ads (UnityEngine.Advertisements): logs the initialization and shows no ad.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Initialize(string gameId)
        {
            Debug.Log("Advertisement.Initialize(" + gameId + "): stand-in, no ads are shown");
        }
    }
}
