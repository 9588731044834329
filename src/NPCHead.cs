using UnityEngine;

/// <summary>
/// NPC looks at player.
/// </summary>
public class NPCHead : MonoBehaviour
{
  Transform playerFocusPoint;

  void Start ()
  {
    playerFocusPoint = GameObject.Find ("Player/LookPoint").transform;
  }

  void Update ()
  {
    transform.LookAt (playerFocusPoint, Vector3.up);
  }
}
