// Stand-in of the Unity engine's built-in components: what is drawn (renderers, text, GUI
// textures, an orthographic camera) and a plain physics step with box colliders and raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
	}

	public class GUITexture : Behaviour
	{
		public Color color = Color.white;
		public Rect pixelInset;
	}

	// Orthographic: the screen spans orthographicSize above and below the camera's centre.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public float nearClipPlane = 0.3f;
		public Color backgroundColor = Color.black;

		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindWithTag("MainCamera");
				return go == null ? null : go.camera;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float w = orthographicSize * Screen.width / Screen.height;
			Vector3 local = new Vector3((p.x / Screen.width * 2 - 1) * w, (p.y / Screen.height * 2 - 1) * orthographicSize, p.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float w = orthographicSize * Screen.width / Screen.height;
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3((local.x / w + 1) / 2 * Screen.width, (local.y / orthographicSize + 1) / 2 * Screen.height, local.z);
		}
	}

	public enum ForceMode { Force, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1;
		bool kinematic;

		// A kinematic body does not move and loses its velocities.
		public bool isKinematic
		{
			get { return kinematic; }
			set { kinematic = value; if (value) velocity = angularVelocity = Vector3.zero; }
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (kinematic) return;
			velocity += mode == ForceMode.VelocityChange ? force : force / mass * Time.deltaTime;
		}
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
		/// <summary>
		/// The mode and mass are ignored here. In Unity, ForceMode.Force scales torque by the frame
		/// time and the body's inertia.
		/// </summary>
		public void AddTorque(Vector3 torque, ForceMode mode) { if (!kinematic) angularVelocity += torque; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	// An axis-aligned box around the object's position, scaled with it.
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal Vector3 min { get { return transform.position + Vector3.Scale(center, transform.lossyScale) - Vector3.Scale(size, transform.lossyScale) / 2; } }
		internal Vector3 max { get { return transform.position + Vector3.Scale(center, transform.lossyScale) + Vector3.Scale(size, transform.lossyScale) / 2; } }
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
	}

	public class Collision
	{
		public Transform transform;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
	}

	public struct RaycastHit
	{
		public Transform transform;
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<BoxCollider> Colliders()
		{
			List<BoxCollider> all = new List<BoxCollider>();
			foreach (GameObject go in Engine.objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is BoxCollider && ((BoxCollider)c).enabled && !c.destroyed) all.Add((BoxCollider)c);
			return all;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float best = distance;
			Vector3 d = direction.normalized;
			foreach (BoxCollider box in Colliders())
			{
				float near = 0, far = best;
				float[] o = { origin.x, origin.y, origin.z }, v = { d.x, d.y, d.z };
				float[] lo = { box.min.x, box.min.y, box.min.z }, hi = { box.max.x, box.max.y, box.max.z };
				for (int i = 0; i < 3 && near <= far; i++)
				{
					// A ray that starts inside a box hits it at distance 0, unlike Unity, whose
					// raycasts miss colliders that hold the origin.
					if (Math.Abs(v[i]) < 1e-9f) { if (o[i] < lo[i] || o[i] > hi[i]) far = -1; continue; }
					float t1 = (lo[i] - o[i]) / v[i], t2 = (hi[i] - o[i]) / v[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far)
				{
					best = near;
					hitInfo.transform = box.transform;
				}
			}
			return hitInfo.transform != null;
		}

		// Moves bodies by their velocity, then sends OnTriggerEnter for new overlaps with
		// triggers, and OnCollisionEnter for a body's collider that runs into a solid one,
		// pushing it back out with its speed into the wall taken away.
		internal static void Step()
		{
			// Unlike Unity, no gravity is applied here, and angularVelocity never turns a body.
			List<BoxCollider> all = Colliders();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (GameObject go in Engine.objects.ToArray())
			{
				Rigidbody body = go.rigidbody;
				if (body == null || !go.activeInHierarchy || body.isKinematic) continue;
				go.transform.position += body.velocity * Time.deltaTime;
				foreach (BoxCollider mine in all)
				{
					if (mine.transform.root != go.transform) continue;
					foreach (BoxCollider other in all)
					{
						if (other.transform.root == go.transform || !other.enabled || !Overlap(mine, other)) continue;
						if (other.isTrigger)
						{
							now.Add((mine, other));
							if (touching.Contains((mine, other))) continue;
							Engine.SendToObject(mine.gameObject, "OnTriggerEnter", other);
							Engine.SendToObject(other.gameObject, "OnTriggerEnter", mine);
						}
						else if (mine.gameObject == go && !mine.isTrigger)
							Collide(body, (BoxCollider)mine, other);
					}
				}
			}
			touching = now;
		}

		static bool Overlap(BoxCollider a, BoxCollider b)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;
		}

		static void Collide(Rigidbody body, BoxCollider mine, BoxCollider wall)
		{
			Vector3 amin = mine.min, amax = mine.max, bmin = wall.min, bmax = wall.max;
			Vector3 centre = (amin + amax) / 2, wallCentre = (bmin + bmax) / 2;
			// The normal is along the axis of least overlap, out of the wall towards the body.
			Vector3[] axes = { new Vector3(1, 0, 0), Vector3.up, Vector3.forward };
			float[] depth = { Math.Min(amax.x - bmin.x, bmax.x - amin.x), Math.Min(amax.y - bmin.y, bmax.y - amin.y), Math.Min(amax.z - bmin.z, bmax.z - amin.z) };
			int k = depth[0] <= depth[1] && depth[0] <= depth[2] ? 0 : depth[1] <= depth[2] ? 1 : 2;
			Vector3 normal = Vector3.Dot(centre - wallCentre, axes[k]) >= 0 ? axes[k] : -axes[k];
			Rigidbody otherBody = wall.rigidbody;
			Collision col = new Collision();
			col.transform = wall.transform;
			col.relativeVelocity = (otherBody == null ? Vector3.zero : otherBody.velocity) - body.velocity;
			ContactPoint contact = new ContactPoint();
			contact.normal = normal;
			contact.point = centre - normal * (Vector3.Dot(amax - amin, axes[k]) / 2 - depth[k]);
			col.contacts = new ContactPoint[] { contact };
			Engine.SendToObject(body.gameObject, "OnCollisionEnter", col);
			body.transform.position += normal * depth[k];
			float into = Vector3.Dot(body.velocity, normal);
			if (into < 0) body.velocity -= normal * into;
		}
	}
}
