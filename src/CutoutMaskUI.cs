/*
 * Image whose rendering material sets the stencil test to NotEqual, the inverse of normal masking.
 */
using UnityEngine;
using UnityEngine.UI;

public class CutoutMaskUI : Image
{
  public override Material materialForRendering
  {
    get
    {
      // Building a new material leaves the base material unchanged.
      Material material = new Material(base.materialForRendering);
      material.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
      return material;
    }
  }
}
