/*
 * Pairs a TrafficLightVisual with a connection and a number. The comparer orders pairs by the
 * connection's turn count in ascending order, so a sort puts the most negative count first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

struct VisualConnectionPair {
	public int number;
	public TrafficLightVisual visual;
	public TrafficLightConnection connection;

	public VisualConnectionPair(TrafficLightVisual tlv, TrafficLightConnection tlc, int n) {
		visual = tlv;
		connection = tlc;
		number = n;
	}
}

class OrderVCPairs : IComparer<VisualConnectionPair> {
	public int Compare(VisualConnectionPair lhs, VisualConnectionPair rhs) {
		return lhs.connection.counterClockWiseCount.CompareTo(rhs.connection.counterClockWiseCount);
	}
}
