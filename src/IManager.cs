using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// Manager lifecycle: Init for setup, Tick per update, Reset for level data, OnLevelLoaded after a
/// scene loads.
/// </summary>
public interface IManager
{
    /// <summary>
    /// 组件初始化--static
    /// </summary>
    void Init();

    /// <summary>
    ///更新--Update
    /// </summary>
    void Tick();

	/// <summary>
	/// Game data  -- Runtime-- Level ---load
	/// </summary>
	void Reset();

	/// <summary>
	/// call when Application scene loaded
	/// </summary>
	/// <param name="scene"></param>
	/// <param name="mode"></param>
    void OnLevelLoaded(Scene scene, LoadSceneMode mode);

}
