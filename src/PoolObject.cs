using UnityEngine;

/// <summary>
/// Pooled object: Init once when made, OnSpawn when taken out, OnDespawn when put back.
/// </summary>
public class PoolObject : MonoBehaviour
{
    public virtual void Init()
    {
    }

    public virtual void OnSpawn()
    {
    }

    public virtual void OnDespawn()
    {
    }
}
