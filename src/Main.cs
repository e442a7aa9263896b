/*
 * On Awake it sets the resource manager to 2D, and it pumps the Message system every frame.
 */
using UnityEngine;

public class Main : Manager<Main>
{
    void Awake()
    {
        SimpleModel<ResourceManager>.Instance.Set2D();
    }

    void Start()
    {
        
    }

    void Update()
    {
        Message.UpdateAll();
    }
}
