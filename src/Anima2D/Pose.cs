/*
 * Stores a serialized list of pose entries, each holding a path with a local position, rotation
 * and scale.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Anima2D
{
	public class Pose : ScriptableObject 
	{
		[System.Serializable]
		public class PoseEntry
		{
			public string path;
			public Vector3 localPosition;
			public Quaternion localRotation;
			public Vector3 localScale;
		}

		[SerializeField]
		List<PoseEntry> m_PoseEntries;
	}
}
