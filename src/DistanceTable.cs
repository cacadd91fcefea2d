/*
 * Caches the distance between every pair of entries, recomputing all of them at most once per
 * frame on the first query.
 */
using System.Collections.Generic;
using UnityEngine;

public class DistanceTable {
	private List<DistanceEntry> allObjects;

	private Dictionary<DistanceEntry, Dictionary<DistanceEntry, float>> table;

	private int lastFrame = -1;

	public DistanceTable(List<DistanceEntry> distanceObjects) {
		// Copied, so later changes to the caller's list are not seen; a duplicate entry makes Add
		// throw in BuildTable.
		allObjects = new List<DistanceEntry>(distanceObjects);
		BuildTable();
	}

	private void BuildTable () {
		table = new Dictionary<DistanceEntry, Dictionary<DistanceEntry, float>>();
		foreach (DistanceEntry entry in allObjects) {
			table.Add(entry, new Dictionary<DistanceEntry, float>());
			foreach (DistanceEntry entry2 in allObjects) {
				// ignore identical entry
				if (entry == entry2) {
					continue;
				}

				table[entry].Add(entry2, 0);
			}
		}
	}

	private void CalculateDistanceTable () {
		if (lastFrame != Time.frameCount) {
			lastFrame = Time.frameCount;

			// Each unordered pair is measured once and written both ways; 4 entries take 6
			// distance calls.
			for (int i = 0; i < allObjects.Count - 1; i++) {

				for (int j = i + 1; j < allObjects.Count; j++) {
					float dist = Vector3.Distance(allObjects[i].position, allObjects[j].position);
					table[allObjects[i]][allObjects[j]] = dist;
					table[allObjects[j]][allObjects[i]] = dist;
				}
			}
		}
	}

	public float GetDistance(DistanceEntry a, DistanceEntry b) {
		CalculateDistanceTable();
		return table[a][b];
	}

	public Dictionary<DistanceEntry, float> GetDistanceOverview(DistanceEntry a) {
		CalculateDistanceTable();
		// The inner dictionary itself is returned, so its values are overwritten when a later
		// frame recalculates.
		return table[a];
	}
}
