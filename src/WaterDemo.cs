/*
 * Scrolls a material's texture horizontally at 0.2 units per second.
 */
using UnityEngine;

public class WaterDemo : MonoBehaviour
{
  public Material matWater;

  void Update () {
    var offset = Time.time * 0.2f;
    matWater.mainTextureOffset = new Vector2(offset, 0);
  }
}
