/*
 * Shortly after startup, finds one object by raycast, hides it, and splits a copy of it into
 * pieces that are parented here and pushed away.
 */
using UnityEngine;

public class CutTest : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		Invoke ("Cut", 0.1f);
	}

    void Cut()
    {
        RaycastHit hitInfo;
        // The ray starts at (0, 100, 0), heads along +Z and reaches only 10 units, so only a
        // collider in that short span gets cut. A miss does nothing.
        if (Physics.Raycast(Vector3.up * 100, Vector3.forward, out hitInfo, 10))
        {
            //传递参数，第一个参数表示目标切割物体
            GameObject obj = hitInfo.collider.gameObject;
            CutMesh(obj, false);
        }
    }

	void CutMesh(GameObject gmo,bool isTrigger=false)
    {
        GameObject obj = Instantiate(gmo) as GameObject;
        gmo.SetActive(false);
        obj.collider.enabled = false;
        obj.transform.position = gmo.transform.position;
        obj.transform.rotation = gmo.transform.rotation;
        //获取cutplane的位置，用来决定切割的方向，并返回切割得到的物体
        GameObject[] cutObj = MeshCut.Cut(obj, Vector3.up * 100, Vector3.right, gmo.GetComponent<Renderer>().sharedMaterial);
        for (int i = 0;i<cutObj.Length;i++)
        {
            cutObj[i].transform.parent = transform;
            MSingleton<DoMeshCut>.Instance.AddForce(cutObj[i]);
        }
        // The pieces were parented to this object above, so destroying it after 5 seconds removes
        // them too.
        Destroy(gameObject, 5f);
    }
}
