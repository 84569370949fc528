/*
 * Clones the material in Awake so that SetBaseTexture changes the main texture of this renderer
 * alone.
 */
using UnityEngine;

public class MapLevelBaseElement : MonoBehaviour
{
  private void Awake()
  {
    Material m = Instantiate(renderer.material) as Material;
    
    renderer.material = m;
  }

  public void SetBaseTexture(Texture baseTexture)
  {
    renderer.material.SetTexture("_MainTex", baseTexture);
  }
}
