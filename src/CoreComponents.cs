/*
 * Declares shared contracts for things that can be damaged or interacted with, plus plain structs
 * that carry input values and collision details.
 */
using UnityEngine;

#region Interfaces
public interface IDamageable
{
  /// <summary>
  /// The knockback flag is passed through to implementers, and each one decides whether to use it.
  /// </summary>
  void TakeDamage (int damage, bool knockback);
}

public interface IInteractable
{
  void Interact ();
}
#endregion

#region Structs
public struct Pi // Personalized Input (Method)
{
  public Vector3 MoveInput;
  public Vector2 MouseInput;
  public bool JumpInput;
}

public struct PlayerInput // Player Input
{
  public Vector3 MoveInput;
}

public struct SuperCollision
{
  public CollisionSphere collisionSphere;
  public SuperCollisionType superCollisionType;
  public GameObject gameObject;
  public Vector3 point;
  public Vector3 normal;
}
#endregion
