using UnityEngine;

/// <summary>
/// Talkable Entities.
/// </summary>
public class Talkable : MonoBehaviour, IInteractable
{
  public TextAsset dialogue;
  public Transform focusPoint;

  void Start ()
  {
    if (focusPoint == null) {
      focusPoint = transform.Find ("FocusPoint"); // busca el foco de la mirada al hablar
    }
  }

  public void Interact ()
  {
    Player.trans.GetComponent<Player> ().playerCam.Interact (this);
  }
}
