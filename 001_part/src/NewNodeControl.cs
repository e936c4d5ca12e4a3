using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The level's path nodes: every transform below this object. GetDestination goes straight when
/// nothing in obstacleMask is in the way, otherwise along the shortest chain of nodes that see
/// each other. A named child holds a bread-crumb path: its own children, in order.
/// </summary>
[System.Serializable]
public class NewNodeControl : MonoBehaviour
{
	public LayerMask obstacleMask;
	
	// Node positions and which pairs see each other, found on first use; the nodes do not move.
	private List<Vector3> nodes;
	private bool[,] links;
	
	/// <summary>
	/// path[0] is the start and the last entry the destination. With no chain of nodes round an
	/// obstacle the path is the straight line.
	/// </summary>
	public virtual List<Vector3> GetDestination(Vector3 from, Vector3 to, IOAS_struct IOAS)
	{
		List<Vector3> path = new List<Vector3>();
		path.Add(from);
		if(Blocked(from, to))
		{
			LoadNodes();
			int n = nodes.Count;
			float[] dist = new float[n];
			int[] prev = new int[n];
			bool[] done = new bool[n];
			for(int i = 0; i < n; i++)
			{
				dist[i] = Blocked(from, nodes[i])? Mathf.Infinity : Vector3.Distance(from, nodes[i]);
				prev[i] = -1;
			}
			// Dijkstra from the start; the first settled node that sees the destination by the
			// shortest total ends the search.
			int last = -1;
			float best = Mathf.Infinity;
			while(true)
			{
				int u = -1;
				for(int i = 0; i < n; i++)
					if(!done[i] && dist[i] < Mathf.Infinity && (u == -1 || dist[i] < dist[u]))
						u = i;
				if(u == -1 || dist[u] >= best)
					break;
				done[u] = true;
				if(!Blocked(nodes[u], to) && dist[u] + Vector3.Distance(nodes[u], to) < best)
				{
					best = dist[u] + Vector3.Distance(nodes[u], to);
					last = u;
				}
				for(int v = 0; v < n; v++)
				{
					if(!done[v] && links[u, v] && dist[u] + Vector3.Distance(nodes[u], nodes[v]) < dist[v])
					{
						dist[v] = dist[u] + Vector3.Distance(nodes[u], nodes[v]);
						prev[v] = u;
					}
				}
			}
			for(int i = last; i != -1; i = prev[i])
				path.Insert(1, nodes[i]);
		}
		path.Add(to);
		return path;
	}
	
	/// <summary>
	/// The children of the child called name ("ExitDropShip"), in order. A trigger's name not
	/// found among the children names the trigger object itself, whose children are its path.
	/// </summary>
	public virtual List<Vector3> GetBreadCrumbPath(string name, bool isTriggerName)
	{
		Transform trail = transform.Find(name);
		if(trail == null && isTriggerName)
		{
			GameObject trigger = GameObject.Find(name);
			if(trigger != null)
				trail = trigger.transform;
		}
		List<Vector3> crumbs = new List<Vector3>();
		if(trail != null)
			foreach(Transform crumb in trail)
				crumbs.Add(crumb.position);
		return crumbs;
	}
	
	private bool Blocked(Vector3 a, Vector3 b)
	{
		RaycastHit hit;
		return Physics.Raycast(a, (b - a).normalized, out hit, Vector3.Distance(a, b), obstacleMask);
	}
	
	private void LoadNodes()
	{
		if(nodes != null)
			return;
		nodes = new List<Vector3>();
		foreach(Component node in GetComponentsInChildren(typeof(Transform)))
			if(node.transform != transform)
				nodes.Add(node.transform.position);
		links = new bool[nodes.Count, nodes.Count];
		for(int i = 0; i < nodes.Count; i++)
			for(int j = i + 1; j < nodes.Count; j++)
				links[i, j] = links[j, i] = !Blocked(nodes[i], nodes[j]);
	}
}
