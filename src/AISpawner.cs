/*
 * Fills the road network with AI cars at startup and, on every frame, wakes or shuts each car down
 * by its distance to the player. Start collects every NavigationPoint under navigationRoot, seeds
 * and smooths their interest values, and normalises the prefab ratios. It then spawns each
 * prefab's atLeast quota, followed by random picks until number cars exist or points runs out.
 * SpawnCar takes start points out of the shared points list, asks the RoutePlanner for a route and
 * records each car in allAI for Update.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class AIPrefab
{
	public GameObject prefab;
	public float ratio = 0.2f;
	public int atLeast = 1;
}

public class AISpawner : MonoBehaviour 
{
	public int number = 100;
	/// <summary>
	/// This is the base distance; each car gets it plus three units per spawn index, so car 10
	/// shuts down beyond 130.
	/// </summary>
	float shutDownDistance = 100f;
	public AIPrefab[] aiPrefabs;
	public GameObject navigationRoot;
	GameObject[] prefabs;
	float[] odds;
	RoutePlanner planner;
	List<NavigationPoint> points;
	List<AIControl> allAI;
	public Transform player;

	/// <summary>
	/// Seeds interest from the source node's tag, then runs four passes in which each point becomes
	/// the mean of its own value and of only those neighbours holding more interest, so high values
	/// spread outward. Example: a point at 1 with neighbours at 700 and 1 becomes (1+700)/2 = 350.5
	/// after one pass.
	/// </summary>
	void CreateInterest()
	{
		int iterations = 4;
		List<float> newInterest = new List<float>(points.Count);
		foreach(var point in points)
		{
			switch(point.sourceNode.tag)
			{
				case "50":
					point.interest = 2.5f;
					break;
				case "80":
					point.interest = 700;
					break;
				default:
					point.interest = 1;
					break;
			}
		}
		for(int iter=0; iter < iterations; iter++)
		{
			newInterest.Clear();
			for(int i=0; i < points.Count; i++)
			{
				int cnt = 1;
				var point = points[i];
				newInterest.Add(point.interest);
				foreach(var conn in point.neighbours)
				{
					if(conn.destination.interest > point.interest)
					{
						newInterest[i] += conn.destination.interest;
						cnt++;
					}
				}
				newInterest[i] /= cnt;
			}
			// Values are written back only after the full pass, so every point in a pass reads the
			// values of the previous pass.
			for(int i=0; i < points.Count; i++)
				points[i].interest = newInterest[i];
		}
	}

	void Start () 
	{
		player = GameObject.FindGameObjectWithTag("Player").transform;
		allAI = new List<AIControl>();
		points = new List<NavigationPoint>(navigationRoot.GetComponentsInChildren<NavigationPoint>());
		CreateInterest();
		planner = GameObject.FindWithTag("RoutePlanner").GetComponent<RoutePlanner>();
		prefabs = new GameObject[aiPrefabs.Length];
		odds = new float[aiPrefabs.Length];
		float totalRatio = 0f;
		for(int i=0; i < aiPrefabs.Length; i++)
		{
			prefabs[i] = aiPrefabs[i].prefab;
			odds[i] = aiPrefabs[i].ratio;
			totalRatio += odds[i];
		}
		for(int i=0; i < aiPrefabs.Length; i++)
		{
			odds[i] /= totalRatio;
		}
		odds[aiPrefabs.Length - 1] = 1f;
		int cnt = 0;
		for(int i=0; i < aiPrefabs.Length; i++)
		{
			if(points.Count == 0)
				break;
			for(int j=0; j < aiPrefabs[i].atLeast; j++)
			{
				SpawnCar(cnt, aiPrefabs[i].prefab);
				cnt++;
			}
		}
		// Numbering continues from the quota cars, so names and shutdown offsets keep rising even
		// when a SpawnCar call returns without spawning.
		for(int i=cnt; i < number; i++)
		{
			if(points.Count == 0)
				break;
			SpawnCar(i, (GameObject)Utils.PickRandom(prefabs, odds));
		}
	}

	/// <summary>
	/// Each spawn consumes a start point from points, so two cars never start on the same point;
	/// returns without spawning when no unblocked point or no unblocked neighbour is found.
	/// </summary>
	public void SpawnCar(int cnt, GameObject prefab)
	{
		NavigationPoint startPoint;
		do {
			startPoint = Utils.PickRandomAndRemove<NavigationPoint>(points);
		}
		while(startPoint.blocked && points.Count > 0);
		if(startPoint.blocked)
			return;
		NavigationConnection conn;
		var cScope = new List<NavigationConnection>(startPoint.neighbours);
		do
		{
			conn = Utils.PickRandomAndRemove(cScope);
		}
		while(cScope.Count > 0 && conn.destination.blocked);
		if(conn.destination.blocked)
			return;
		GameObject go = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
		go.name += " " + cnt;
		AIControl aic = go.GetComponentInChildren<AIControl>();
		allAI.Add(aic);
		Route route = planner.FindRoute(conn, 15, aic.routePlan);
		// The car is placed at the start of the first curve, lifted 0.3 units, and faces along the
		// curve's tangent.
		go.transform.position = route[0].curve.Evaluate(0) + Vector3.up * 0.3f;
		go.transform.forward = route[0].curve.Derivative(0);
		aic.SetRoute(route);
		aic.shutDownDistance = shutDownDistance + cnt*3;
	}
	
	void Update () 
	{
		foreach(var car in allAI)
		{
			float dist = (car.transform.position - player.position).magnitude;
			// Cars beyond their own shutdown distance are stopped, and idle cars within 100 units
			// are engaged.
			if(dist > car.shutDownDistance && car.running)
			{
				car.ShutDown();
			}
			else if(dist <= 100)
			{
				if(!car.running)
					car.Engage();
				if(dist < 50)
					car.SetWheels(true);
				else
					car.SetWheels(false);
			}		
			if(dist < 50)
				car.SetWheels(true);
			else
				car.SetWheels(false);	
		}
	}
}
