/*
 * Asset holding a saved camera pose: scene name, orbit-center hash, position, rotation and axis
 * flags, built at run time through CreateSnapshot.
 */
using UnityEngine;

namespace Quadanor.Riddlord.Camera
{
	public class Snapshot : ScriptableObject
	{
		public string Name;
		public string Scene;
		public int OrbitCenterHash;
		public Vector3 Position;
		public Quaternion Rotation;
		public bool UseX;
		public bool UseY;
		public float Delay;
		public static Snapshot CreateSnapshot(string name, string scene, int orbitCenterHash, Vector3 position, Quaternion rotation, bool useX, bool useY)
		{
			// ScriptableObjects need CreateInstance rather than new; Delay is not set here and
			// stays 0.
			Snapshot snapshot = CreateInstance<Snapshot>();
			snapshot.Name = name;
			snapshot.Scene = scene;
			snapshot.OrbitCenterHash = orbitCenterHash;
			snapshot.Position = position;
			snapshot.Rotation = rotation;
			snapshot.UseX = useX;
			snapshot.UseY = useY;

			return snapshot;
		}

	}
}
