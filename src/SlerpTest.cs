/*
 * Orbits the object around a target at a fixed distance, turning horizontally with mouse X.
 */
using UnityEngine;

public class SlerpTest : MonoBehaviour
{
  public Transform target;
  public float distance = 10;
  public float sensitivity = 3;
  private Vector3 offset;

  void Start () {
    offset = (transform.position - target.position).normalized * distance;
    transform.position = target.position + offset;
  }

  void Update () {
    var rot = Quaternion.AngleAxis (Input.GetAxis("Mouse X") * sensitivity, Vector3.up);
    // Rotating both the offset and the rotation by the same yaw keeps the view facing the target
    // from the same angle.
    offset = rot * offset;
    transform.rotation = rot * transform.rotation;
    transform.position = target.position + offset;
  }
}
