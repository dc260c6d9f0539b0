/*
 * Holds an ordered list of 3D points that is treated as a closed loop, because NextCartesianPoint
 * wraps the last index back to point 0. It computes a signed area by splitting the loop into a fan
 * of triangles in the loop's own plane. It also sorts four-point loops into horizontal or vertical
 * layouts using Z tolerances, and finds shared, narrow or nearly parallel edges through GeomUtil3D
 * and GeomUtil2D. PreparePlaneInfo fills the three axis fields, and PlannarX, PlannarY and
 * ToCartesianPoint read them, so it must succeed before those run. To2DPolyLoop and To3DPolyLoop
 * call it themselves.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System;
using System.Collections.Concurrent;


namespace AlriDex.Geometory {
	[DataContract]
	public class PolyLoop {
		/// <summary>
		/// In-plane unit axis pointing from point 0 toward the first point at least 0.001 away from
		/// it; set by PreparePlaneInfo and null before that runs.
		/// </summary>
		private CartesianPoint _xAxis;

		/// <summary>
		/// Second in-plane axis, the product of the unit X and Z axes, so points in the plane can
		/// be given 2D coordinates.
		/// </summary>
		private CartesianPoint _yAxis;

		/// <summary>
		/// Unit normal of the plane found by PreparePlaneInfo.
		/// </summary>
		private CartesianPoint _zAxis;

		/// <summary>
		/// Holds the last value computed by the Area getter; nothing in this class reads it back.
		/// </summary>
		private double _area;

		/// <summary>
		/// Only the points are serialized; the axes are not, so after deserialization
		/// PreparePlaneInfo must run again before the planar accessors are used.
		/// </summary>
		[DataMember]
		public List<CartesianPoint> CartesianPoints { get; set; } = new List<CartesianPoint>();

		public PolyLoop() {

		}
		public CartesianPoint XAxis { get { return _xAxis; } }
		public CartesianPoint YAxis { get { return _yAxis; } }
		public CartesianPoint ZAxis { get { return _zAxis; } }
		/// <summary>
		/// The area is signed and is recomputed on every read; a loop with fewer than 3 points
		/// gives 0.
		/// </summary>
		public double Area {
			get {
				if(CartesianPoints.Count < 3) {
					return 0;
				}
				_area = calcArea(CartesianPoints);
				return _area;
			}
		}

		public int Count {
			get {
				return CartesianPoints.Count;
			}
		}

		/// <summary>
		/// Returns the same loop so calls can chain, as in loop.add(a).add(b).add(c).
		/// </summary>
		public PolyLoop add(CartesianPoint p) {
			CartesianPoints.Add(p);
			return this;
		}
		/// <summary>
		/// For a four-point vertical rectangle the result is horizontal length (XY only, rounded to
		/// 2 places) times height (rounded to 2 places), rounded to 1 place. For
		/// (0,0,0),(0,0,3),(4,0,3),(4,0,0) the second branch matches, giving s1=4, s2=3 and a
		/// result of 12.0. Any other loop gets the absolute signed area.
		/// </summary>
		public double AreaByVerticalRectangle {
			get {
				if(!IsVerticalRectangle) {
					return Math.Abs(Area);
				}
				if(CartesianPoints.Count != 4) {
					return Math.Abs(Area);
				}
				double s1 = 0, s2 = 0;

				// Whichever neighbour of point 0 shares its Z gives the horizontal side; the other
				// neighbour gives the height. If neither branch matches, s1 and s2 stay 0 and the
				// result is 0.
				if(Math.Round(CartesianPoints[0].Z, 4) == Math.Round(CartesianPoints[1].Z, 4)) {
					s1 = Math.Round(Math.Sqrt((CartesianPoints[0].X - CartesianPoints[1].X) * (CartesianPoints[0].X - CartesianPoints[1].X) + (CartesianPoints[0].Y - CartesianPoints[1].Y) * (CartesianPoints[0].Y - CartesianPoints[1].Y)), 2, MidpointRounding.AwayFromZero);
					s2 = Math.Round(Math.Abs(CartesianPoints[0].Z - CartesianPoints[2].Z), 2, MidpointRounding.AwayFromZero);
				} else if(Math.Round(CartesianPoints[0].Z, 4) == Math.Round(CartesianPoints[3].Z, 4)) {
					s1 = Math.Round(Math.Sqrt((CartesianPoints[0].X - CartesianPoints[3].X) * (CartesianPoints[0].X - CartesianPoints[3].X) + (CartesianPoints[0].Y - CartesianPoints[3].Y) * (CartesianPoints[0].Y - CartesianPoints[3].Y)), 2, MidpointRounding.AwayFromZero);
					s2 = Math.Round(Math.Abs(CartesianPoints[0].Z - CartesianPoints[1].Z), 2, MidpointRounding.AwayFromZero);
				}

				return Math.Round(s1 * s2, 1, MidpointRounding.AwayFromZero);
			}
		}

		/// <summary>
		/// Point 0 is the origin. The offset to the first distinct point gives axis u, the next
		/// non-collinear point gives normal n, and v = u×n completes the frame. Each triangle
		/// (0,k,k+1) is projected onto (u,v) and its area is added or subtracted according to its
		/// 2D winding. For the square (0,0,0),(1,0,0),(1,1,0),(0,1,0): u=(1,0,0), n=(0,0,1),
		/// v=(0,-1,0), both triangles have a 2D cross of -1, and the area is +1.
		/// </summary>
		public static double calcArea(IList<CartesianPoint> pointList) {
			if(pointList.Count < 3) {
				return 0;
			}


			double area = 0;
			double cp11 = 0, cp12 = 0, cp13 = 0, cp21 = 0, cp22 = 0, cp23 = 0, cp31 = 0, cp32 = 0, cp33 = 0, cp41d = 0;
			int c = 1;
			//
			//	Find first nonzero cross product
			//
			// Loop will always terminate, has to happen for some point.
			while(true) {
				// Every point equals point 0 exactly, so there is no direction and no area.
				if(c == pointList.Count) {
					return 0;
				}

				cp11 = pointList[c].X - pointList[0].X;
				cp12 = pointList[c].Y - pointList[0].Y;
				cp13 = pointList[c].Z - pointList[0].Z;
				c++;
				// The test is for exactly zero, with no tolerance, unlike the 0.001 used by
				// PreparePlaneInfo.
				if(cp11 * cp11 + cp12 * cp12 + cp13 * cp13 != 0)
					break;
			}
			//
			//	Find second such mutually perpendicular cross product
			//
			while(true) {
				// The search resumes after the point used for u; if every remaining point is
				// collinear with u, the loop has no area.
				if(c == pointList.Count) {
					return 0;
				}

				cp21 = pointList[c].X - pointList[0].X;
				cp22 = pointList[c].Y - pointList[0].Y;
				cp23 = pointList[c].Z - pointList[0].Z;
				cp31 = cp12 * cp23 - cp13 * cp22;
				cp32 = cp13 * cp21 - cp11 * cp23;
				cp33 = cp11 * cp22 - cp12 * cp21;
				cp41d = (double)Math.Sqrt(cp31 * cp31 + cp32 * cp32 + cp33 * cp33);
				c++;
				if(cp41d != 0)
					break;
			}
			// Normalizes n so the derived in-plane axis has unit length.
			cp31 = cp31 / cp41d;
			cp32 = cp32 / cp41d;
			cp33 = cp33 / cp41d;

			// Normalizes u so projections onto it are true lengths.
			double d_cp11 = (double)Math.Sqrt(cp11 * cp11 + cp12 * cp12 + cp13 * cp13);

			double d_cp11_1 = cp11 / d_cp11;
			double d_cp12_1 = cp12 / d_cp11;
			double d_cp13_1 = cp13 / d_cp11;
			//
			//	3. Get new cartesian point
			//
			double cp43, cp42, cp41;

			// Components of u×n: a unit vector in the plane, perpendicular to u.
			cp43 = d_cp11_1 * cp32 - d_cp12_1 * cp31;
			cp42 = d_cp13_1 * cp31 - d_cp11_1 * cp33;
			cp41 = d_cp12_1 * cp33 - d_cp13_1 * cp32;


			// Fan of triangles from point 0; signed areas let non-convex loops cancel correctly.
			for(int k = 1; k <= pointList.Count - 2; k++) {
				var tci_01x = pointList[k].X - pointList[0].X;
				var tci_01y = pointList[k].Y - pointList[0].Y;
				var tci_01z = pointList[k].Z - pointList[0].Z;

				// 2D coordinates of point k in the (u,v) frame; the third component is set to
				// zero.
				cp11 = tci_01x * d_cp11_1 + tci_01y * d_cp12_1 + tci_01z * d_cp13_1;
				cp12 = tci_01x * cp41 + tci_01y * cp42 + tci_01z * cp43;
				cp13 = 0;

				var cp_11_p = cp11 * cp11 + cp12 * cp12 + cp13 * cp13;


				var tci_02x = pointList[k + 1].X - pointList[0].X;
				var tci_02y = pointList[k + 1].Y - pointList[0].Y;
				var tci_02z = pointList[k + 1].Z - pointList[0].Z;

				cp21 = tci_02x * d_cp11_1 + tci_02y * d_cp12_1 + tci_02z * d_cp13_1;
				cp22 = tci_02x * cp41 + tci_02y * cp42 + tci_02z * cp43;
				cp23 = 0;

				var cp_21_p = cp21 * cp21 + cp22 * cp22 + cp23 * cp23;

				// Reduces to cp11*cp22 - cp12*cp21, the 2D cross product, whose sign gives the
				// triangle's winding.
				var cp_13_23 = cp11 * (cp22 - cp12) - (cp21 - cp11) * cp12;

				var fdot = cp11 * cp21 + cp12 * cp22 + cp13 * cp23;

				// By Lagrange's identity, |a|²|b|² - (a·b)² equals |a×b|², so half its root is the
				// triangle's area. Triangles with |a×b|² at or below 0.001, meaning area under
				// about 0.016, are skipped.
				if(0.001 < Math.Abs(cp_11_p * cp_21_p - fdot * fdot)) {
					// A positive 2D cross subtracts and a negative one adds, which fixes the sign
					// convention shown in the square example.
					if(0 < cp_13_23) {
						area -= Math.Sqrt(cp_11_p * cp_21_p - Math.Pow(fdot, 2)) / 2;
					} else {
						area += Math.Sqrt(cp_11_p * cp_21_p - Math.Pow(fdot, 2)) / 2;
					}
				}
			}
			return area;
		}
		/// <summary>
		/// Compares every Z against the first point's Z, not its neighbour's, within ±0.01; an
		/// empty or single-point loop counts as horizontal.
		/// </summary>
		public bool IsHorizontal() {
			double bef_Z = 0;
			bool first = true;
			foreach(CartesianPoint p in CartesianPoints) {
				if(first) {
					bef_Z = p.Z;
					first = false;
				} else {
					if(p.Z < bef_Z - 0.01 || bef_Z + 0.01 < p.Z) {
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Rejects flat loops, where every Z is within 0.01 of the first, and anything that is not
		/// four points. It then accepts two layouts: either edges 0-1 and 2-3 are vertical, with
		/// 0,3 at one Z and 1,2 at another, or edges 0-3 and 2-1 are vertical, with 0,1 and 2,3
		/// sharing Z. Equality comes from CartesianPoint.EQ.
		/// </summary>
		public bool IsVerticalRectangle {
			get {
				double bef_Z = 0;
				bool first = true;
				bool ret = true;
				foreach(CartesianPoint p in CartesianPoints) {
					if(first) {
						bef_Z = p.Z;
						first = false;
					} else {
						if(p.Z < bef_Z - 0.01 || bef_Z + 0.01 < p.Z) {
							ret = false;
							break;
						}
					}
				}
				// ret still true here means the loop is flat.
				if(ret) {
					return false;
				}
				if(CartesianPoints.Count != 4) {
					return false;
				}
				// The second layout is tried only when points 0 and 1 do not form a vertical pair.
				if(CartesianPoint.EQ(CartesianPoints[0].X, CartesianPoints[1].X) && CartesianPoint.EQ(CartesianPoints[0].Y, CartesianPoints[1].Y) && !CartesianPoint.EQ(CartesianPoints[0].Z, CartesianPoints[1].Z)) {
					if(CartesianPoint.EQ(CartesianPoints[2].X, CartesianPoints[3].X) && CartesianPoint.EQ(CartesianPoints[2].Y, CartesianPoints[3].Y) && !CartesianPoint.EQ(CartesianPoints[2].Z, CartesianPoints[3].Z) && CartesianPoint.EQ(CartesianPoints[0].Z, CartesianPoints[3].Z) && CartesianPoint.EQ(CartesianPoints[1].Z, CartesianPoints[2].Z)) {
						return true;
					}
				} else if(CartesianPoint.EQ(CartesianPoints[0].X, CartesianPoints[3].X) && CartesianPoint.EQ(CartesianPoints[0].Y, CartesianPoints[3].Y) && !CartesianPoint.EQ(CartesianPoints[0].Z, CartesianPoints[3].Z) && CartesianPoint.EQ(CartesianPoints[2].X, CartesianPoints[1].X) && CartesianPoint.EQ(CartesianPoints[2].Y, CartesianPoints[1].Y) && !CartesianPoint.EQ(CartesianPoints[2].Z, CartesianPoints[1].Z) && CartesianPoint.EQ(CartesianPoints[0].Z, CartesianPoints[1].Z) && CartesianPoint.EQ(CartesianPoints[2].Z, CartesianPoints[3].Z)) {
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Uses the same two layouts as IsVerticalRectangle but skips the ±0.01 flatness pre-check,
		/// so the result rests only on CartesianPoint.EQ.
		/// </summary>
		public bool IsRegularRectangle() {
			if(CartesianPoints.Count != 4) {
				return false;
			}
			if(CartesianPoint.EQ(CartesianPoints[0].X, CartesianPoints[1].X) && CartesianPoint.EQ(CartesianPoints[0].Y, CartesianPoints[1].Y) && !CartesianPoint.EQ(CartesianPoints[0].Z, CartesianPoints[1].Z)) {
				if(CartesianPoint.EQ(CartesianPoints[2].X, CartesianPoints[3].X) && CartesianPoint.EQ(CartesianPoints[2].Y, CartesianPoints[3].Y) && !CartesianPoint.EQ(CartesianPoints[2].Z, CartesianPoints[3].Z) && CartesianPoint.EQ(CartesianPoints[0].Z, CartesianPoints[3].Z) && CartesianPoint.EQ(CartesianPoints[1].Z, CartesianPoints[2].Z)) {
					return true;
				}
			} else if(CartesianPoint.EQ(CartesianPoints[0].X, CartesianPoints[3].X) && CartesianPoint.EQ(CartesianPoints[0].Y, CartesianPoints[3].Y) && !CartesianPoint.EQ(CartesianPoints[0].Z, CartesianPoints[3].Z) && CartesianPoint.EQ(CartesianPoints[2].X, CartesianPoints[1].X) && CartesianPoint.EQ(CartesianPoints[2].Y, CartesianPoints[1].Y) && !CartesianPoint.EQ(CartesianPoints[2].Z, CartesianPoints[1].Z) && CartesianPoint.EQ(CartesianPoints[0].Z, CartesianPoints[1].Z) && CartesianPoint.EQ(CartesianPoints[2].Z, CartesianPoints[3].Z)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the end point of edge i, wrapping at the end: with 4 points, i=3 gives point 0,
		/// and so does any larger i.
		/// </summary>
		public CartesianPoint NextCartesianPoint(int i) {
			if(i + 1 <= CartesianPoints.Count - 1) {
				return CartesianPoints[i + 1];
			} else {
				return CartesianPoints[0];
			}
		}
		/// <summary>
		/// True when every listed edge, from point i to its successor, is no longer than the limit;
		/// an empty list gives true.
		/// </summary>
		public bool SelectedEdgesIsShort(IEnumerable<int> edgeStartPointIndexList, double shortCheckMaxLength) {
			foreach(int i in edgeStartPointIndexList) {
				if(shortCheckMaxLength < GeomUtil3D.Distance(CartesianPoints[i], NextCartesianPoint(i))) {
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Takes the two longest edges (List.Sort is unstable, so ties may pick either). When
		/// GeomUtil3D.IntersectLines returns 0 for them, every other edge must be at most 5 long. A
		/// loop with fewer than two points makes distanceList[1] throw.
		/// </summary>
		public bool IsNarrowRect(out int l1Index, out int l2Index) {
			var distanceList = new List<KeyValuePair<int, double>>();
			for(int i = 0; i <= CartesianPoints.Count - 1; i++) {
				distanceList.Add(new KeyValuePair<int, double>(i, GeomUtil3D.Distance(CartesianPoints[i], NextCartesianPoint(i))));
			}
			distanceList.Sort((a, b) => b.Value.CompareTo(a.Value));
			l1Index = distanceList[0].Key;
			l2Index = distanceList[1].Key;
			CartesianPoint outP = new CartesianPoint();
			if(GeomUtil3D.IntersectLines(out outP, CartesianPoints[l1Index], NextCartesianPoint(l1Index), CartesianPoints[l2Index], NextCartesianPoint(l2Index)) == 0) {
				// Indices of all edges except the two longest ones.
				var othresEdgeList = Enumerable.Range(0, CartesianPoints.Count).ToList();
				othresEdgeList.Remove(l1Index);
				othresEdgeList.Remove(l2Index);
				return SelectedEdgesIsShort(othresEdgeList, 5);
			}
			return false;
		}
		/// <summary>
		/// Walks the other loop's edges in order and asks this loop for an overlapping edge; the
		/// first pair found is returned. Both indices name edge starts, so the edge runs from that
		/// point to its successor.
		/// </summary>
		public bool HasSameEdge(PolyLoop loop, out int shareEdgeIndexOnThis, out int shareEdgeIndexOnOther) {
			int fse = -1;
			for(int i = 0; i < loop.CartesianPoints.Count; i++) {
				fse = findSharedEdge(loop.CartesianPoints[i], loop.NextCartesianPoint(i));
				if(fse != -1) {
					shareEdgeIndexOnThis = fse;
					shareEdgeIndexOnOther = i;
					return true;
				}
			}
			shareEdgeIndexOnThis = -1;
			shareEdgeIndexOnOther = -1;
			return false;
		}

		/// <summary>
		/// Returns false, leaving p1 and p2 untouched, when every Z matches the first by
		/// CartesianPoint.EQ or there are fewer than 2 points. Otherwise it starts from points 0
		/// and 1 and, for r from 2 to Count-2 (the last point is never visited), may replace p1 or
		/// p2 with point r according to the GeomUtil2D.PointOnLine tests with tolerance 0.1.
		/// </summary>
		public bool GetHorizontalEdge2(ref CartesianPoint p1, ref CartesianPoint p2) {
			double bef_Z = 0;
			bool first = true;
			bool ret = true;
			foreach(CartesianPoint p in CartesianPoints) {
				if(first) {
					bef_Z = p.Z;
					first = false;
				} else {
					if(!CartesianPoint.EQ(p.Z, bef_Z)) {
						ret = false;
						break;
					}
				}
			}
			if(ret) {
				return false;
			}
			if(CartesianPoints.Count < 2) {
				return false;
			}


			p1 = CartesianPoints[0];
			p2 = CartesianPoints[1];
			if(CartesianPoints.Count == 2) {
				return true;
			}
			for(int r = 2; r < CartesianPoints.Count - 1; r++) {
				if(!GeomUtil2D.PointOnLine(p1, p2, CartesianPoints[r], 0.1)) {
					if(GeomUtil2D.PointOnLine(CartesianPoints[r], p1, p2, 0.1)) {
						p1 = CartesianPoints[r];
					} else if(GeomUtil2D.PointOnLine(p1, CartesianPoints[r], p2, 0.1)) {
						p2 = CartesianPoints[r];
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Uses the same flatness and four-point layout tests as IsVerticalRectangle. On success it
		/// returns new points built from the edge whose ends share a Z: points 0 and 3 in the first
		/// layout, and points 3 and 2 in the second. On failure the outputs are default points.
		/// </summary>
		public bool GetHorizontalEdge(out CartesianPoint p1, out CartesianPoint p2) {
			p1 = new CartesianPoint();
			p2 = new CartesianPoint();

			if(CartesianPoints.Count < 2) {
				return false;
			}
			double bef_Z = 0;
			bool first = true;
			bool flat = true;
			foreach(CartesianPoint p in CartesianPoints) {
				if(first) {
					bef_Z = p.Z;
					first = false;
				} else {
					if(p.Z < bef_Z - 0.01 || bef_Z + 0.01 < p.Z) {
						flat = false;
						break;
					}
				}
			}
			if(flat) {
				return false;
			}

			if(CartesianPoints.Count != 4) {
				return false;
			}
			//四角形だったら。

			if(CartesianPoint.EQ(CartesianPoints[0].X, CartesianPoints[1].X) && CartesianPoint.EQ(CartesianPoints[0].Y, CartesianPoints[1].Y) && !CartesianPoint.EQ(CartesianPoints[0].Z, CartesianPoints[1].Z)) {
				if(CartesianPoint.EQ(CartesianPoints[2].X, CartesianPoints[3].X) && CartesianPoint.EQ(CartesianPoints[2].Y, CartesianPoints[3].Y) && !CartesianPoint.EQ(CartesianPoints[2].Z, CartesianPoints[3].Z) && CartesianPoint.EQ(CartesianPoints[0].Z, CartesianPoints[3].Z) && CartesianPoint.EQ(CartesianPoints[1].Z, CartesianPoints[2].Z)) {
					p1 = new CartesianPoint(CartesianPoints[0]);
					p2 = new CartesianPoint(CartesianPoints[3]);
					return true;
				}
			} else if(CartesianPoint.EQ(CartesianPoints[0].X, CartesianPoints[3].X) && CartesianPoint.EQ(CartesianPoints[0].Y, CartesianPoints[3].Y) && !CartesianPoint.EQ(CartesianPoints[0].Z, CartesianPoints[3].Z) && CartesianPoint.EQ(CartesianPoints[2].X, CartesianPoints[1].X) && CartesianPoint.EQ(CartesianPoints[2].Y, CartesianPoints[1].Y) && !CartesianPoint.EQ(CartesianPoints[2].Z, CartesianPoints[1].Z) && CartesianPoint.EQ(CartesianPoints[0].Z, CartesianPoints[1].Z) && CartesianPoint.EQ(CartesianPoints[2].Z, CartesianPoints[3].Z)) {
				p1 = new CartesianPoint(CartesianPoints[3]);
				p2 = new CartesianPoint(CartesianPoints[2]);
				return true;
			}
			return false;
		}

		/// <summary>
		///	find the edge that overlaps the line p1-p2
		///	return edge offset that start from :0, or -1
		/// </summary>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		public int findSharedEdge(CartesianPoint p1, CartesianPoint p2) {
			if(0 < CartesianPoints.Count) {
				for(int r = 0; r < CartesianPoints.Count; r++) {
					if(GeomUtil3D.LineOverlap(CartesianPoints[r], NextCartesianPoint(r), p1, p2)) {
						return r;
					}
				}
			}
			return -1;
		}


		/// <summary>
		///	1. calc vector from l1p1 to l1p2
		///	2. calc vector from l2p1 to l2p2
		///	3. compare toward of vector normalized
		///	4. check distance from line1 to l2p1. distance < nearLength
		/// if false return
		///	5. projection line2 to line1
		///	mixed range line1 and line2(projected)
		///		if nothing return false
		/// </summary>
		/// <param name="l1p1"></param>
		/// <param name="l1p2"></param>
		/// <param name="l2p1"></param>
		/// <param name="l2p2"></param>
		/// <param name="outP1"></param>
		/// <param name="outP2"></param>
		/// <param name="nearLength"></param>
		/// <returns></returns>
		
		public bool IsNearlyParallelEdge(CartesianPoint l1p1, CartesianPoint l1p2, CartesianPoint l2p1, CartesianPoint l2p2, out CartesianPoint outP1, out CartesianPoint outP2, double nearLength = 1) {
			outP1 = null;
			outP2 = null;

			// 1. calc vector from l1p1 to l1p2
			// 2. calc vector from l2p1 to l2p2
			CartesianPoint lv1u1 = GeomUtil3D.GetUnitVector(new CartesianPoint(l1p2.X - l1p1.X, l1p2.Y - l1p1.Y, l1p2.Z - l1p1.Z));
			CartesianPoint lv2u2 = GeomUtil3D.GetUnitVector(new CartesianPoint(l2p2.X - l2p1.X, l2p2.Y - l2p1.Y, l2p2.Z - l2p1.Z));

			// 3. compare toward of vector normalized
			if((0 <= lv1u1.X && 0 <= lv2u2.X) || (lv1u1.X < 0 && lv2u2.X < 0)) {
				if(0.01 < Math.Abs(lv1u1.X - lv2u2.X) || 0.01 < Math.Abs(lv1u1.Y - lv2u2.Y) || 0.01 < Math.Abs(lv1u1.Z - lv2u2.Z)) {
					return false;
				}
			} else {
				if(0.01 < Math.Abs(lv1u1.X + lv2u2.X) || 0.01 < Math.Abs(lv1u1.Y + lv2u2.Y) || 0.01 < Math.Abs(lv1u1.Z + lv2u2.Z)) {
					return false;
				}
			}


			// Edges that already overlap are rejected, so only separate edges that lie close
			// together count.
			if(GeomUtil3D.LineOverlap(l1p1, l1p2, l2p1, l2p2)) {
				return false;
			}


			// 4. check distance from line1 to l2p1. distance < nearLength
			if(nearLength < GeomUtil3D.DistanceWithLine(l1p1, l1p2, l2p1))
				return false;

			// 5. projection line2 to line1
			outP1 = GeomUtil3D.FootPointToLine(l1p1, l1p2, l2p1);
			outP2 = GeomUtil3D.FootPointToLine(l1p1, l1p2, l2p2);

			//	mixed range line1 and line2(projected)
			//		if nothing return false
			return GeomUtil3D.LineSegmentOnLineSegment(l1p1, l1p2, outP1, outP2, nearLength);
		}

		/// <summary>
		/// Checks every edge, including the closing one on its own, for 2D overlap in the same
		/// direction as p1→p2; an empty loop gives false.
		/// </summary>
		public bool IsOnSameDirectionEdge(CartesianPoint p1, CartesianPoint p2) {
			if(0 < CartesianPoints.Count) {
				for(int r = 0; r < CartesianPoints.Count - 1; r++) {
					if(GeomUtil2D.LineOverlap(CartesianPoints[r], CartesianPoints[r + 1], p1, p2) && GeomUtil2D.IsSameDirection(CartesianPoints[r], CartesianPoints[r + 1], p1, p2)) {
						return true;
					}
				}
				if(GeomUtil2D.LineOverlap(CartesianPoints[CartesianPoints.Count - 1], CartesianPoints[0], p1, p2) && GeomUtil2D.IsSameDirection(CartesianPoints[CartesianPoints.Count - 1], CartesianPoints[0], p1, p2)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// An empty loop gives 0. The flag reads the other way from MaxZ's, but it still takes the
		/// first point as the start value.
		/// </summary>
		public double MinZ {
			get {
				double minZ = 0;
				bool first = false;
				foreach(CartesianPoint p in CartesianPoints) {
					if(!first) {
						minZ = p.Z;
						first = true;
					} else {
						if(p.Z < minZ) {
							minZ = p.Z;
						}
					}
				}
				return minZ;
			}
		}
		/// <summary>
		/// An empty loop gives 0.
		/// </summary>
		public double MaxZ {
			get {
				double maxZ = 0;
				bool first = true;
				foreach(CartesianPoint p in CartesianPoints) {
					if(first) {
						maxZ = p.Z;
						first = false;
					} else {
						if(maxZ < p.Z) {
							maxZ = p.Z;
						}
					}
				}
				return maxZ;
			}
		}


		/// <summary>
		/// Moves p along the normal onto the plane through origin; the normal need not be unit
		/// length because r is divided by its squared length t. For example, p=(0,0,5), normal
		/// (0,0,2) and origin 0 give r=-10, t=4 and the result (0,0,0).
		/// </summary>
		public CartesianPoint GetProjectXYZtoPlane(CartesianPoint p, CartesianPoint normal, CartesianPoint origin) {
			double r = normal.X * (origin.X - p.X) + normal.Y * (origin.Y - p.Y) + normal.Z * (origin.Z - p.Z);
			double t = normal.X * normal.X + normal.Y * normal.Y + normal.Z * normal.Z;
			return new CartesianPoint(p.X + r / t * normal.X, p.Y + r / t * normal.Y, p.Z + r / t * normal.Z);

		}


		/// <summary>
		/// Needs at least three points. X comes from the first point 0.001 or more from point 0,
		/// and Z from the next later point whose product with X has length 0.001 or more. Both are
		/// normalized, and Y is the product of the unit X and Z. It returns false when either
		/// search runs out of points.
		/// </summary>
		public bool PreparePlaneInfo() {
			int n = 0;
			double i_cp11 = 0;
			double i_cp41 = 0;
			while(true) {
				n++;
				if(n >= CartesianPoints.Count) {
					return false;
				}
				_xAxis = new CartesianPoint(CartesianPoints[n].X - CartesianPoints[0].X, CartesianPoints[n].Y - CartesianPoints[0].Y, CartesianPoints[n].Z - CartesianPoints[0].Z);
				i_cp11 = Length(_xAxis);
				if(i_cp11 >= 0.001 || n >= CartesianPoints.Count) {
					break;
				}
			}
			CartesianPoint u;
			while(true) {
				n++;
				if(n >= CartesianPoints.Count) {
					return false;
				}
				CartesianPoint w = new CartesianPoint(CartesianPoints[n].X - CartesianPoints[0].X, CartesianPoints[n].Y - CartesianPoints[0].Y, CartesianPoints[n].Z - CartesianPoints[0].Z);
				u = GeomUtil3D.OuterProduct(_xAxis, w);
				i_cp41 = Length(u);
				if(i_cp41 >= 0.001 || n >= CartesianPoints.Count)
					break;
			}
			if(n == CartesianPoints.Count) {
				return false;
			}
			_zAxis = new CartesianPoint(u.X / i_cp41, u.Y / i_cp41, u.Z / i_cp41);
			_xAxis = new CartesianPoint(_xAxis.X / i_cp11, _xAxis.Y / i_cp11, _xAxis.Z / i_cp11);
			_yAxis = GeomUtil3D.OuterProduct(_xAxis, _zAxis);
			return true;
		}

		/// <summary>
		/// Distance of point index from point 0 along the X axis; PreparePlaneInfo must have
		/// returned true first.
		/// </summary>
		public double PlannarX(int index) {
			return (CartesianPoints[index].X - CartesianPoints[0].X) * _xAxis.X + (CartesianPoints[index].Y - CartesianPoints[0].Y) * _xAxis.Y + (CartesianPoints[index].Z - CartesianPoints[0].Z) * _xAxis.Z;
		}
		public double PlannarY(int index) {
			return (CartesianPoints[index].X - CartesianPoints[0].X) * _yAxis.X + (CartesianPoints[index].Y - CartesianPoints[0].Y) * _yAxis.Y + (CartesianPoints[index].Z - CartesianPoints[0].Z) * _yAxis.Z;
		}

		/// <summary>
		/// Inverse of PlannarX and PlannarY: point 0 plus x along X and y along Y, so any component
		/// along the normal is lost.
		/// </summary>
		public CartesianPoint ToCartesianPoint(double x, double y) {
			return new CartesianPoint(x * _xAxis.X + y * _yAxis.X + CartesianPoints[0].X, x * _xAxis.Y + y * _yAxis.Y + CartesianPoints[0].Y, x * _xAxis.Z + y * _yAxis.Z + CartesianPoints[0].Z);
		}
		/// <summary>
		/// Returns null when no plane can be found, such as with fewer than 3 points or all points
		/// collinear within 0.001.
		/// </summary>
		public List<CartesianPoint> To2DPolyLoop() {
			if(!PreparePlaneInfo())
				return null;
			List<CartesianPoint> ret = new List<CartesianPoint>();
			for(int i = 0; i < CartesianPoints.Count; i++) {
				ret.Add(new CartesianPoint(PlannarX(i), PlannarY(i), 0));
			}
			return ret;
		}
		/// <summary>
		/// The Z of each input point is ignored; coordinates must be in this loop's own frame, as
		/// produced by To2DPolyLoop.
		/// </summary>
		public List<CartesianPoint> To3DPolyLoop(List<CartesianPoint> list2D) {
			if(!PreparePlaneInfo())
				return null;
			List<CartesianPoint> ret = new List<CartesianPoint>();
			for(int i = 0; i < list2D.Count; i++) {
				ret.Add(ToCartesianPoint(list2D[i].X, list2D[i].Y));
			}
			return ret;
		}
		/// <summary>
		/// Straight-line distance in 3D.
		/// </summary>
		public double Distance(CartesianPoint lp1, CartesianPoint lp2) {
			return (double)Math.Sqrt((lp1.X - lp2.X) * (lp1.X - lp2.X) + (lp1.Y - lp2.Y) * (lp1.Y - lp2.Y) + (lp1.Z - lp2.Z) * (lp1.Z - lp2.Z));
		}
		/// <summary>
		/// Length of a point treated as a vector from the origin.
		/// </summary>
		public double Length(CartesianPoint lp1) {
			return (double)Math.Sqrt(lp1.X * lp1.X + lp1.Y * lp1.Y + lp1.Z * lp1.Z);
		}
	}

}
