/*
 * Keeps the renderers of the cylinder and the stave along with their original materials. BeOri
 * puts each renderer back to its original material.
 */
using UnityEngine;

public class CylinderEntity : MonoBehaviour
{

    /// <summary>
    /// 圆柱体的渲染组件
    /// </summary>
    public Renderer cylinderRenderer;
    /// <summary>
    /// 柱子的渲染组件
    /// </summary>
    public Renderer staveRenderer;

    public Material oriCylinderMaterial;
    public Material oriStaveMaterial;
    public void BeOri()
    {
        cylinderRenderer.material = oriCylinderMaterial;
        staveRenderer.material = oriStaveMaterial;
    }
}
