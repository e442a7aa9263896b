using System.Collections.Generic;
using UnityEngine;

public class StarAnim : MonoBehaviour
{
    public Animator anim;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public List<RectTransform> list = new List<RectTransform>();
    /// <summary>
    /// Spawns one Star per active marker in list, then returns the animator to Idle.
    /// </summary>
    public void AnimDone()
    {
        for (int i = 0; i < list.Count; i++)
        {
            // Hidden markers spawn no star and so add no point.
            if (list[i].gameObject.activeSelf)
            {
                ResourceManager.Instance.Spawn<Star>("Star").transform.position = list[i].transform.position;
            }
        }
        anim.Play("Idle");
    }
}
