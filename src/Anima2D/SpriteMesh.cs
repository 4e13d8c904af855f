/*
 * Asset that pairs a Sprite with a shared Mesh and exposes both as read-only properties, with an
 * API version number serialized alongside them.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Anima2D
{
	public class SpriteMesh : ScriptableObject
	{
		public const int api_version = 4;

		[SerializeField]
		[HideInInspector]
		int m_ApiVersion = 0;

		[SerializeField]
		[FormerlySerializedAs("sprite")]
		Sprite m_Sprite = null;

		[SerializeField]
		Mesh m_SharedMesh = null;

		public Sprite sprite
		{
			get
			{
				return m_Sprite;
			}
		}

		public Mesh sharedMesh
		{
			get
			{
				return m_SharedMesh;
			}
		}
	}
}
