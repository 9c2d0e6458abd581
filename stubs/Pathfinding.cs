// Stand-in for the A* Pathfinding Project: the stand-in world has no obstacles, so a path is the
// straight line from start to end, handed to the callback at once, and Scan has no graph to rebuild.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public class Path
	{
		public bool error;
		public List<Vector3> vectorPath;
	}
}

public class Seeker : MonoBehaviour
{
	public Pathfinding.Path StartPath(Vector3 start, Vector3 end, Action<Pathfinding.Path> callback)
	{
		var path = new Pathfinding.Path { vectorPath = new List<Vector3> { start, end } };
		callback(path);
		return path;
	}
}

public class AstarPath : MonoBehaviour
{
	public static AstarPath active;

	void Awake() => active = this;

	public void Scan() { }
}
