/*
 * Computes the outline of the region two rays from a source reach before crossing barrier
 * polylines. The constructor orders the rays, and Calculate then finds each ray's nearest crossing
 * with any polyline. It builds an outline between the crossings from polyline vertices, filters
 * that outline with an angular sweep around the second ray's start, and closes it with the two ray
 * starts. Outline points run from the second ray's side to the first ray's side. Offset exposes
 * the outline, and X and Y are read from its first and last points.
 */
using System;
using System.Linq;
using System.Collections.Generic;


namespace LineArrayPlugin
{
	class CoverageArea : IVector2
	{
		Segment2D secondRay;

		readonly ICollection<PointPath> polylines;
		Segment2D firstRay;
		public CoverageArea(Segment2D firstRay, Segment2D secondRay, ICollection<PointPath> polylines)
		{
			Guard.NotNull(firstRay, "firstRay");
			Guard.NotNull(secondRay, "secondRay");
			Guard.NotNull(polylines, "polylines");
			this.polylines = polylines;
			// Ordering must come before Calculate, because every sweep, cast and end choice
			// depends on which ray is first.
			this.OrderRays(firstRay, secondRay);
			this.Calculate();
		}
		void OrderRays(Segment2D first, Segment2D second)
		{
			// check which is left hand and which is right
			firstRay = first;
			secondRay = second;
			double angle = Point2D.Angle(secondRay.End - secondRay.Start, firstRay.End - firstRay.Start);
			// When the angle Point2D.Angle gives for the second and first ray directions exceeds
			// π, the two are swapped, so argument order does not decide which ray is treated as
			// first.
			if (angle > Math.PI)
			{
				firstRay = second;
				secondRay = first;
			}
		}
		double y;
		double x;
		public double X
		{
			get { return x; }
		}
		public double Y
		{
			get { return y; }
		}
		PointList offset;
		public PointList Offset
		{
			get { return offset; }
		}
		void Calculate()
		{
			// With no polylines the outline is empty and X and Y keep 0.
			if (!polylines.Any())
			{
				offset = new PointList(new List<Point2D>());
				return;
			}

			var disallowedIntersection =
				this.FindSecondRayHit(polylines);
			var possibleIntersection =
				FindFirstRayHit(polylines);

			var intPoints =
				BuildOutline(possibleIntersection, disallowedIntersection);
			// An empty outline stays empty: this happens when no ray hits anything or a cast
			// failed. Otherwise X and Y are read before the ray starts are appended, and those two
			// appended points close the shape back through the source.
			if (intPoints.Count > 0)
			{
				x = intPoints.First().X;
				y = intPoints.Last().X;
				intPoints.Add(firstRay.Start);
				intPoints.Add(secondRay.Start);
			}

			offset = new PointList(intPoints);
		}
		/// <summary>
		/// Chooses among four builders: hits on different polylines, hits on the same polyline,
		/// only the first ray hit, or only the second ray hit. No hit at all gives an empty list.
		/// Each builder orders its points from the second ray's hit side to the first ray's.
		/// </summary>
		List<Point2D> BuildOutline(
			OptionalValue<RayHit> firstHit, 
			OptionalValue<RayHit> secondHit)
		{
			var hasInt1 = firstHit.HasValue;
			var hasInt2 = secondHit.HasValue;
			var areDifferent =
				hasInt1 && hasInt2 && 
				secondHit.Value.Path != firstHit.Value.Path;
			if (!hasInt1 && !hasInt2)
			{
				return new List<Point2D>();
			}
			return areDifferent
				? this.OutlineAcrossPaths(
					secondHit.Value, 
					firstHit.Value)
				: hasInt2 & hasInt1
					? OutlineOnPath(
						secondHit.Value, 
						firstHit.Value)
					: !hasInt2 ? this.OutlineFromFirstHit(
						firstHit.Value) 
					: OutlineFromSecondHit(secondHit.Value);
		}
		List<Point2D> OutlineAcrossPaths(
			RayHit startHit, 
			RayHit endHit)
		{
			var intersectionPoints =
				new List<Point2D>();
			intersectionPoints.Add(startHit.HitPoint);
			intersectionPoints.AddRange(CollectBetweenPaths(startHit, endHit));
			intersectionPoints.Add(endHit.HitPoint);
			return this.KeepVisible(intersectionPoints);
		}
		/// <summary>
		/// If both hits lie on the same edge, CollectPoints adds nothing, so the outline is just
		/// the two hit points before filtering.
		/// </summary>
		List<Point2D> OutlineOnPath(
			RayHit startHit, 
			RayHit endHit)
		{
			var intersectionPoints = 
				new List<Point2D>();
			intersectionPoints.Add(startHit.HitPoint);
			intersectionPoints.AddRange(CollectPoints(endHit, startHit));
			intersectionPoints.Add(endHit.HitPoint);
			return this.KeepVisible(intersectionPoints);
		}
		/// <summary>
		/// The polyline is walked from the end EndOnFirstRay picks back to the hit, so the list
		/// ends at the hit point. After filtering, the second ray is cast against the first
		/// remaining segment and the crossing is put in front. A failed cast drops the whole
		/// outline.
		/// </summary>
		List<Point2D> OutlineFromFirstHit(
			RayHit hit)
		{
			var intersectionPoints =
				new List<Point2D>();
			var nextPoly =
				EndOnFirstRay(hit);
			intersectionPoints.AddRange(CollectPoints(hit, nextPoly));
			intersectionPoints.Add(hit.HitPoint);
			intersectionPoints = this.KeepVisible(intersectionPoints);
			Point2D hitPoint = Point2D.Empty();
			if (!CastSecondRay(intersectionPoints, ref hitPoint)) 
			{
				return new List<Point2D>();
			}
			intersectionPoints.Insert(0, hitPoint);
			return intersectionPoints;
		}
		/// <summary>
		/// Mirrors OutlineFromFirstHit. The list starts at the second ray's hit and walks away
		/// along the polyline, and the first ray's crossing with the last remaining segment is
		/// appended.
		/// </summary>
		List<Point2D> OutlineFromSecondHit(
			RayHit hit)
		{
			var intersectionPoints =
				new List<Point2D>();
			var nextPoly =
				EndOnSecondRay(hit);
			intersectionPoints.Add(hit.HitPoint);
			intersectionPoints.AddRange(CollectPoints(nextPoly, hit));
			intersectionPoints = this.KeepVisible(intersectionPoints);
			Point2D hitPoint = Point2D.Empty();
			if (!this.CastFirstRay(intersectionPoints, ref hitPoint)) 
			{
				return new List<Point2D>();
			}
			intersectionPoints.Add(hitPoint);
			return intersectionPoints;
		}
		/// <summary>
		/// Tries a forward sweep first. If that returns nothing, the points are reversed in place,
		/// swept backwards, and the result is reversed again, so the output keeps the input's
		/// direction. Empty input comes back unchanged.
		/// </summary>
		List<Point2D> KeepVisible(List<Point2D> points)
		{
			if (points.Count > 0)
			{
				var toLeft =
					this.SweepVisible(points, 1);
				if (!toLeft.Any())
				{
					points.Reverse();
					toLeft = this.SweepVisible(points, -1);
					toLeft.Reverse();
				}
				points = toLeft;
			}
			return points;
		}
		/// <summary>
		/// Joins two walks: first along the second ray's polyline from its hit toward the end
		/// EndOnSecondRay picks, then along the first ray's polyline from the end EndOnFirstRay
		/// picks toward its hit. The two vertex runs are simply concatenated.
		/// </summary>
		List<Point2D> CollectBetweenPaths(
			RayHit startHit, 
			RayHit endHit)
		{
			var intersectionPoints =
				new List<Point2D>();

			var theField =
				startHit;
			var thePoly =
				EndOnSecondRay(startHit);
			intersectionPoints.AddRange(
				CollectPoints(thePoly, theField));

			theField = EndOnFirstRay(endHit);
			thePoly = endHit;
			intersectionPoints.AddRange(
				CollectPoints(thePoly, theField));

			return intersectionPoints;
		}
		/// <summary>
		/// Returns the vertices of first.Path strictly between the two edges, going from second's
		/// edge toward first's. For example, second on edge 2 and first on edge 5 gives Points 3,
		/// 4, 5; swapping them gives 5, 4, 3; equal edges give none. The indices Count−1 and −1
		/// from EndTowardsRay stretch the walk to the last or first vertex.
		/// </summary>
		static List<Point2D> CollectPoints(
			RayHit first, 
			RayHit second)
		{
			var poly = first.Path;
			var dir =  
				first.EdgeIndex > second.EdgeIndex 
					? 1 
					: -1;
			var start =
				dir == 1
					? second.EdgeIndex + 1
					: second.EdgeIndex;
			var end =
				dir == 1 
					? first.EdgeIndex + 1
					: first.EdgeIndex;
			var allPoints = 
				new List<Point2D>();
			for (
				int i = start; 
				i != end; 
				i += dir)
			{
				allPoints.Add(poly.Points[i]);
			}
			return allPoints;
		}
		/// <summary>
		/// Measures each point's angle around the second ray's start, relative to that ray's
		/// direction. The first point is always kept. A later point is kept only if its angle moves
		/// on in the sweep direction and stays below π. After a hidden run, the crossing with the
		/// sight line to the last kept point is inserted, but a crossing nearer the source than
		/// that point empties the result. A sweep that ends while hidden also returns empty.
		/// </summary>
		List<Point2D> SweepVisible(
			List<Point2D> points, 
			int direction)
		{
			var angList = Point2D.Angle(secondRay.End - secondRay.Start, points.First() - secondRay.Start);
			angList = this.NormalizeAngle(angList);
			var toLeft = new List<Point2D>();
			toLeft.Add(points.First());
			bool hasCont = false;
			for (int i = 1; i < points.Count; i++)
			{
				var ptOne = points[i - 1];
				var ptTwo = points[i];
				var angAct = Point2D.Angle(secondRay.End - secondRay.Start, ptTwo - secondRay.Start);
				angAct = this.NormalizeAngle(angAct);
				if (angAct * direction >= angList * direction &&
					angAct < Math.PI)
				{
					Point2D intPoint;
					if (hasCont && this.CutAtRay(ptOne, ptTwo, toLeft, out intPoint))
					{
						if (this.IsCloser(intPoint, toLeft))
						{
							return new List<Point2D>();
						}
						toLeft.Add(intPoint);
					}
					toLeft.Add(ptTwo);
					angList = angAct;
					hasCont = false;
				}
				else
				{
					hasCont = true;
				}
			}
			if (hasCont)
			{
				return new List<Point2D>();
			}
			return toLeft;
		}
		/// <summary>
		/// The sight line runs from the second ray's start to the last kept point. It is tested
		/// against the segment from ptOne to ptTwo.
		/// </summary>
		bool CutAtRay(Point2D ptOne, Point2D ptTwo, List<Point2D> points, out Point2D intPoint)
		{
			var polySeg =
				new LineIntersector(
					secondRay.Start,
					points.Last());

			var field =
				new LineIntersector(ptOne, ptTwo);

			intPoint = default(Point2D);

			return polySeg.Intersects(
				field,
				ref intPoint);
		}
		bool IsCloser(Point2D point, List<Point2D> points)
		{
			var distToStart = 
				secondRay.Start.DistanceTo(point);
			var distTOEnd =
				secondRay.Start.DistanceTo(points.Last());
			return distToStart < distTOEnd;
		}
		bool CastFirstRay(List<Point2D> points, ref Point2D hitPoint)
		{
			return this.CastRay(
				points,
				firstRay,
				1,
				ref hitPoint);
		}
		/// <summary>
		/// Direction 1 tests the last outline segment and −1 the first, so fewer than two points
		/// cannot be tested. A crossing counts only when ray.SideOf returns zero or more for it.
		/// </summary>
		bool CastRay(List<Point2D> points, Segment2D ray, int direction, ref Point2D hitPoint)
		{
			// invalid polyline
			if (points.Count < 2)
			{
				return false;
			}
			var indx =
				direction == 1 
					? points.Count - 1 
					: 1;
			var polySeg =
				new LineIntersector(points[indx], points[indx - 1]);
			var hitLine =
				new LineIntersector(
					ray.Start, 
					ray.End);
			var result = 
				polySeg.Intersects(
					hitLine,
					ref hitPoint);
			if (!result) 
			{
				return false;
			}
			// check if the hit point lies on the left hand 
			// or right hand of the line
			return ray.SideOf(hitPoint) >= 0.0;
		}
		bool CastSecondRay(List<Point2D> points, ref Point2D hitPoint)
		{
			return this.CastRay(
				points, 
				secondRay, 
				-1, 
				ref hitPoint);
		}
		RayHit EndOnSecondRay(RayHit hit)
		{
			return EndTowardsRay(
				hit, 
				secondRay, 
				1);
		}
		/// <summary>
		/// Chooses which polyline end to walk toward from the normalized angle of the hit edge's
		/// far vertex, Points[EdgeIndex+1]. For direction 1, an angle below π picks index Count−1
		/// and otherwise −1; direction −1 flips that test. Only EdgeIndex and Path of the returned
		/// RayHit are used.
		/// </summary>
		RayHit EndTowardsRay(
			RayHit hit, 
			Segment2D ray, 
			int direction)
		{
			var polyline = 
				hit.Path;
			var angle =
				Point2D.Angle(ray.End - ray.Start,
					polyline.Points[hit.EdgeIndex + 1] - ray.Start);
			angle = this.NormalizeAngle(angle);
			var next = angle * direction < Math.PI * direction
				? polyline.Points.Count - 1
				: -1;
			return new RayHit(
				next,
				Point2D.Empty(),
				polyline);
		}
		double NormalizeAngle(double angle)
		{
			// 10e-6 is 0.00001, added before wrapping at 2π. For example, 0 becomes 0.00001, and
			// 2π − 0.000004 wraps to 0.000006.
			return (angle + 10e-6) % (2 * Math.PI);
		}
		RayHit EndOnFirstRay(RayHit hit)
		{
			return EndTowardsRay(
				hit, 
				firstRay, 
				-1);
		}
		OptionalValue<RayHit> FindSecondRayHit(
			IEnumerable<PointPath> paths)
		{
			return this.FindHit(
				paths, 
				secondRay);
		}
		OptionalValue<RayHit> FindFirstRayHit(
			IEnumerable<PointPath> paths)
		{
			return this.FindHit(
				paths, 
				firstRay);
		}
		/// <summary>
		/// Keeps the crossing nearest the ray's start over every segment of every path, and the
		/// strict comparison keeps the earlier crossing on ties. It wraps null when nothing is
		/// crossed.
		/// </summary>
		OptionalValue<RayHit> FindHit(
			IEnumerable<PointPath> paths, 
			Segment2D ray)
		{
			var distance = double.MaxValue;
			RayHit intPoly = null;
			foreach (var jd in paths)
			{
				var segments =
					ToSegments(jd);
				for (int k = 0; k < segments.Count; k++)
				{
					var seg = segments[k];
					Point2D intPoint = default(Point2D);
					if (ray.Intersects(
						seg, 
						ref intPoint))
					{
						var dist =
							(ray.Start - intPoint).Length;
						if (dist < distance)
						{
							distance = dist;
							intPoly = 
								new RayHit(
									k,
									intPoint,
									jd);
						}
					}
				}
			}
			return new OptionalValue<RayHit>(intPoly);
		}
		/// <summary>
		/// n points give n−1 segments, and segment k joins Points[k] and Points[k+1], matching
		/// RayHit.EdgeIndex. A path with fewer than two points gives none.
		/// </summary>
		static List<Segment2D> ToSegments(PointPath path)
		{
			var lines = 
				new List<Segment2D>();
			for (int i = 0; i < path.Points.Count - 1; i++)
			{
				var line = new Segment2D(path.Points[i], path.Points[i + 1]);
				lines.Add(line);
			}
			return lines;
		}
	}
}
