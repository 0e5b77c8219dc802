/*
 * A pooled effect. Spawn schedules its own return to "Pool_Particle" five seconds later.
 */
using UnityEngine;

public class DeadEffect : MonoBehaviour
{
    public DeadEffect()
    { 
        
    }

    public void Spawn()
    {
        Invoke("Despawn", 5f);
    }

    public void Despawn()
    {
        PoolManager.Pools["Pool_Particle"].Despawn(transform);
    }
}
