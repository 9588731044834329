// Stand-in for the third-party character-controller package's collision types, named by struct SuperCollision.
using UnityEngine;

public class CollisionSphere {
}

public class SuperCollisionType : MonoBehaviour {
}
