/*
 * A music note flies out of the tower with every note played: ShowNote spawns one from Pool_Particle
 * on the cylinder PlatformManager picks below the current platform, and DespawnAllNote gives them
 * all back when a level starts.
 */
using UnityEngine;
using System.Collections.Generic;

public class RotateMusicNoteController : MSingleton<RotateMusicNoteController>
{
    public Vector3 noteOffset = new Vector3(0, 0, -3);
    List<Transform> notes = new List<Transform>();

    void Awake()
    {
        base.Awake();
    }

    public void ShowNote()
    {
        // PlatformManager only keeps note cylinders for themes with plain (not fixed-height,
        // not music-box) cylinders; the others show no notes.
        if (!MSingleton<ThemeManager>.Instance.IsExitCylinder || MSingleton<ThemeManager>.Instance.IsFixedHeightCylinder
            || MSingleton<PlatformManager>.Instance.isMusicBoxCylinders)
        {
            return;
        }
        Transform cylinder = MSingleton<PlatformManager>.Instance.GetNoteParentCylinder();
        if (cylinder == null)
        {
            return;
        }
        Transform note = MSingleton<PoolController>.Instance.SpawnItem("PoolManager/Effect/MusicNote", "Pool_Particle");
        note.SetParent(cylinder, false);
        note.localPosition = noteOffset;
        note.localRotation = Quaternion.identity;
        note.localScale = Vector3.one;
        notes.Add(note);
    }

    public void DespawnAllNote()
    {
        for (int i = 0; i < notes.Count; i++)
        {
            PoolManager.Pools["Pool_Particle"].Despawn(notes[i], true);
        }
        notes.Clear();
    }
}
