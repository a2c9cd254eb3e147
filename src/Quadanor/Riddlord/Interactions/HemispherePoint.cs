/*
 * Serializable data holders: a named point with its transform, linked transforms, a snippet and a
 * tree parent, plus a line grouping such points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quadanor.Core;

namespace Quadanor.Riddlord.Interactions
{
	[Serializable]
	public class HemispherePoint
	{
		public string Name;
        public Transform Transform;
        public List<Transform> Links;
        public HemisphereSumSnippet Snippet;
        public HemispherePoint ParentInTree;
	}

	[Serializable]
	public class HemisphereSumLine
	{
        public List<HemispherePoint> Points;
	}
}
