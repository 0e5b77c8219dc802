/*
 * The music stave drawn round the tower's cylinders: BornCylinders records each stave cylinder,
 * MoveCylinders turns them all one step after every note played, and DespawnAllCylinders forgets
 * them when a level starts (PlatformManager gives the cylinders back to the pool itself).
 */
using UnityEngine;
using System.Collections.Generic;

public class StaveController : MSingleton<StaveController>
{
    public float stepAngle = 10f;
    List<Transform> staveCylinders = new List<Transform>();

    void Awake()
    {
        base.Awake();
    }

    public void BornCylinders(Transform cylinder)
    {
        staveCylinders.Add(cylinder);
    }

    public void MoveCylinders()
    {
        for (int i = 0; i < staveCylinders.Count; i++)
        {
            staveCylinders[i].Rotate(Vector3.up * stepAngle);
        }
    }

    public void DespawnAllCylinders()
    {
        staveCylinders.Clear();
    }
}
