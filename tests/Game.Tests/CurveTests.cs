using UnityEngine;
using Xunit;

public class CurveTests
{
	[Fact]
	public void CurvesMeasureTheirArcLengthAndReparameterizeToEvenSpeed()
	{
		// A quarter circle of radius 10 as the standard cubic approximation.
		float k = 0.5523f * 10f;
		Curve arc = new Bezier(new Vector3(10, 0, 0), new Vector3(10, 0, k), new Vector3(k, 0, 10), new Vector3(0, 0, 10));
		Assert.InRange(arc.length, 15.70f, 15.72f);
		Vector3 half = arc.Evaluate(arc.Reparameterize(0.5f, 12));
		Assert.InRange(Vector3.Angle(half, new Vector3(1, 0, 1)), 0f, 0.2f);

		// Control points bunched at one end: the parameter is not the distance, the reparameterisation is.
		Curve straight = new Bezier(Vector3.zero, new Vector3(0, 0, 20), new Vector3(0, 0, 20), new Vector3(0, 0, 30));
		Assert.InRange(straight.length, 29.99f, 30.01f);
		Assert.NotEqual(15f, straight.Evaluate(0.5f).z, 1);
		Assert.Equal(15f, straight.Evaluate(straight.Reparameterize(0.5f, 10)).z, 1);

		CompoundedCurve path = new CompoundedCurve();
		path.Add(new Line(Vector3.zero, new Vector3(10, 0, 0)));
		path.Add(new Line(new Vector3(10, 0, 0), new Vector3(10, 0, 10)));
		Assert.Equal(20f, path.length, 3);
		Vector3 p = path.Evaluate(path.Reparameterize(0.75f, 10));
		Assert.Equal(10f, p.x, 3);
		Assert.Equal(5f, p.z, 3);
		Assert.Equal(Vector3.forward, path.Derivative(0.9f).normalized);
	}
}
