// Stand-in for the Unity engine: Transform and RectTransform, local pose under a parent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

public enum Space { World, Self }

public class Transform : Component {
	internal Vector3 lp, ls = Vector3.one;
	internal Quaternion lr = Quaternion.identity;
	internal Transform parentTransform;
	internal List<Transform> kids = new List<Transform>();

	public Vector3 localPosition { get { return lp; } set { lp = value; } }
	public Quaternion localRotation { get { return lr; } set { lr = value; } }
	public Vector3 localScale { get { return ls; } set { ls = value; } }
	public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }
	public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
	public Transform root { get { return parentTransform is null ? this : parentTransform.root; } }

	public Vector3 position {
		get { return parentTransform is null ? lp : parentTransform.TransformPoint(lp); }
		set { lp = parentTransform is null ? value : parentTransform.InverseTransformPoint(value); }
	}
	public Quaternion rotation {
		get { return parentTransform is null ? lr : parentTransform.rotation * lr; }
		set { lr = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
	}
	public Vector3 lossyScale { get { return parentTransform is null ? ls : Vector3.Scale(parentTransform.lossyScale, ls); } }
	public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
	public Vector3 forward { get { return rotation * Vector3.forward; } }

	public void SetParent (Transform p, bool worldPositionStays) {
		Vector3 pos = position, scale = lossyScale;
		Quaternion rot = rotation;
		if (!(parentTransform is null)) parentTransform.kids.Remove(this);
		parentTransform = p;
		if (!(p is null)) p.kids.Add(this);
		if (worldPositionStays) {
			rotation = rot;
			position = pos;
			Vector3 ps = p is null ? Vector3.one : p.lossyScale;
			ls = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
		}
		Host.Sync(gameObject);
	}

	public Vector3 TransformPoint (Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
	public Vector3 InverseTransformPoint (Vector3 p) {
		Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
		return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
	}
	public Vector3 TransformDirection (Vector3 d) { return rotation * d; }

	public void Translate (Vector3 v, Space relativeTo = Space.Self) { position += relativeTo == Space.Self ? TransformDirection(v) : v; }
	public void Rotate (Vector3 euler, Space relativeTo = Space.Self) {
		if (relativeTo == Space.Self) lr = lr * Quaternion.Euler(euler);
		else rotation = Quaternion.Euler(euler) * rotation;
	}
	public void Rotate (float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

	public void LookAt (Vector3 point, Vector3 up) {
		if (point - position != Vector3.zero) rotation = Quaternion.LookRotation(point - position, up);
	}
	public void LookAt (Vector3 point) { LookAt(point, Vector3.up); }
	public void LookAt (Transform target, Vector3 up) { LookAt(target.position, up); }

	// A relative path, inactive children included.
	public Transform Find (string path) {
		Transform t = this;
		foreach (string n in path.Split('/')) {
			t = t.kids.FirstOrDefault(k => k.name == n);
			if (t is null) return null;
		}
		return t;
	}

	internal IEnumerable<Transform> Tree () {
		return new[] {this}.Concat(kids.ToList().SelectMany(k => k.Tree()));
	}
}

/// <summary>
/// Its two vectors are plain fields that drive no layout, unlike Unity, where they place and size
/// the rect relative to its anchors and parent.
/// </summary>
public class RectTransform : Transform {
	public Vector2 sizeDelta, anchoredPosition;
}
}
