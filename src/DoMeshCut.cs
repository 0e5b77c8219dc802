/*
 * Breaks a platform by slicing one of its parts into pieces and later restores the platform. Cut
 * picks the part: for trigger platforms it uses the part whose yaw plus 112.5 lies closest to 180,
 * and otherwise the part a backward raycast hits. CutMesh slices a clone of that part through the
 * platform position and parents the pieces under piecesParent. It then hides the part and records
 * the part and its pieces under the platform's transform. DespawnPlatform shows the part again and
 * queues the hidden pieces, which DestroyAll destroys when "Messenger_StartGame" is sent.
 */
using UnityEngine;
using System.Collections.Generic;

public class DoMeshCut : MSingleton<DoMeshCut>
{

    public Transform piecesParent;
    /// <summary>
    /// Pieces cut from each platform, keyed by the platform transform.
    /// </summary>
    Dictionary<Transform, List<GameObject>> piecesGmoDic = new Dictionary<Transform, List<GameObject>>();
    /// <summary>
    /// Part hidden by the cut, under the same key as piecesGmoDic, so it can be shown again.
    /// </summary>
    Dictionary<Transform, GameObject> bePartGmo = new Dictionary<Transform, GameObject>();
    /// <summary>
    /// Hidden pieces waiting to be destroyed on the next start-game message.
    /// </summary>
    List<GameObject> parList = new List<GameObject>();
	// Use this for initialization
    void Awake()
    {
        base.Awake();
        Messenger.AddListener("Messenger_StartGame", DestroyAll);
    }
	
    public void Cut(PlatformEntity pe)
    {
        Transform tempTrans = pe.transform;
        // Both dictionaries hold a key only after a cut, so a second cut before despawn stops
        // here. Without this check, Dictionary.Add in CutMesh would throw.
        if (piecesGmoDic.ContainsKey(tempTrans) && bePartGmo.ContainsKey(tempTrans))
        {
            Debug.Log("contains key : " + tempTrans.name);
            return;
        }
        if (pe.isTriggerPlatform)
        {
            GameObject tempGmo = pe.platformPartTransforms[0].gameObject;
            // Example: a part with yaw 60 gives 172.5, which is 7.5 from 180. A part with yaw 200
            // gives 312.5, which is 132.5 away, so the first part wins. On a tie, the earlier part
            // is kept.
            float temp = tempGmo.transform.eulerAngles.y + 112.5f;
            if(temp < 0f)
            {
                temp = 360f + temp;
            }
            for(int i = 0; i < pe.platformPartTransforms.Count; i ++)
            {
                float temp2 = pe.platformPartTransforms[i].eulerAngles.y + 112.5f;
                if (temp2 < 0f)
                {
                    temp2 = 360f + temp2;
                }
                if(Mathf.Abs(temp2 - 180f) < Mathf.Abs(temp - 180f))
                {
                    tempGmo = pe.platformPartTransforms[i].gameObject;
                    temp = temp2;
                }
            }
            CutMesh(tempTrans, tempGmo, true);
            return;
        }
        RaycastHit hit;
        LayerMask layerMask = 1 << LayerMask.NameToLayer("platform");

        // The ray starts at the platform position and points along -z for 10 units, on the
        // platform layer only. If nothing is hit, nothing is cut.
        if (Physics.Raycast(tempTrans.position, Vector3.back, out hit, 10f, layerMask))
        {
            GameObject tempGmo = hit.collider.gameObject;
            CutMesh(tempTrans, tempGmo);
        }
    }



    
    void CutMesh(Transform platform, GameObject gmo, bool isTrigger = false)
    {
        List<GameObject> tempObj = new List<GameObject>();
        // Non-trigger parts without a collider fall back to their first child. If that child has
        // no collider either, the cut is skipped.
        if (gmo.GetComponent<Collider>() == null && !isTrigger)
        {
            gmo = gmo.transform.GetChild(0).gameObject;
            if(gmo.GetComponent<Collider>() == null)
            {
                return;
            }
        }
        // The slice is made on a clone, so the original part survives, hidden, to be shown again
        // by DespawnPlatform.
        GameObject tempGmo = (GameObject)Instantiate(gmo);
        tempGmo.transform.position = gmo.transform.position;
        tempGmo.transform.rotation = gmo.transform.rotation;
        // The cutting plane passes through the platform position, with direction Vector3.left. The
        // pieces reuse the part's shared material.
        GameObject[] temp = MeshCut.Cut(tempGmo, platform.position, Vector3.left, gmo.GetComponent<Renderer>().sharedMaterial);
        for (int i = 0; i < temp.Length; i++)
        {
            Collider coll = temp[i].GetComponent<Collider>();
            if (coll)
            {
                // Pieces are left with no enabled collider.
                coll.enabled = false;
            }
            temp[i].transform.parent = piecesParent;
            temp[i].transform.position = gmo.transform.position;
            temp[i].transform.rotation = gmo.transform.rotation;
            AddForce(temp[i]);
            tempObj.Add(temp[i]);
        }
        NGUITools.SetActive(gmo, false);
        // These Adds throw on a key that already exists; the guard in Cut is what keeps keys
        // unique.
        bePartGmo.Add(platform, gmo);
        piecesGmoDic.Add(platform, tempObj);
    }

    public void DespawnPlatform(Transform trans)
    {
        // Pieces are only hidden and queued here, and are destroyed later by DestroyAll.
        if (piecesGmoDic.ContainsKey(trans) && bePartGmo.ContainsKey(trans))
        {
            NGUITools.SetActive(bePartGmo[trans], true);
            bePartGmo.Remove(trans);
            for (int i = 0; i < piecesGmoDic[trans].Count; i++ )
            {
                NGUITools.SetActive(piecesGmoDic[trans][i], false);
                parList.Add(piecesGmoDic[trans][i]);
            }
            piecesGmoDic[trans] = null;
            piecesGmoDic.Remove(trans);
        }
    }

    void DestroyAll()
    {
        for(int i = 0; i < parList.Count; i ++)
        {
            Destroy(parList[i]);
        }
        parList.Clear();
    }

    public void AddForce(GameObject piece)
    {
        Rigidbody rigidbody = piece.GetComponent<Rigidbody>();
        if (rigidbody == null)
        { 
            rigidbody = piece.AddComponent<Rigidbody>();
        }
        // Kinematic with gravity off, so physics does not move the piece on its own. The rigidbody
        // is then passed to PlatformManager's DoExplode.
        rigidbody.isKinematic = true;
        rigidbody.useGravity = false;
        MSingleton<PlatformManager>.Instance.DoExplode(rigidbody);
    }
}
