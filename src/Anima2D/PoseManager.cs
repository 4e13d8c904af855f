/*
 * Keeps a serialized list of Pose assets that is hidden from the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Anima2D
{
	public class PoseManager : MonoBehaviour 
	{
		[SerializeField]
		[HideInInspector]
		List<Pose> m_Poses = null;
	}
}
