/*
 * Turns slider curve shapes into point lists. A three-point circular arc becomes a sampled
 * polyline, and a B-spline control polygon becomes a chain of Bézier control points. The arc path
 * runs CalculateCircleProperties to get centre, radius, start angle and signed sweep, takes a
 * point count from CalculateAutoPointCount or the caller, then samples with GenerateArcPoints. The
 * B-spline path splits the input at doubled points, refines each piece by knot insertion until
 * every interior knot's multiplicity equals the degree, and joins the resulting Bézier pieces with
 * doubled points again. ConvertBSplineToBezier writes that result into a slider in place and
 * restores its length. All methods are static and share no state; only the slider's curve points
 * and the working lists inside knot insertion are modified.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System;
using System.Linq;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Osu;
using osu.Helpers;

namespace osu.GameModes.Edit.Forms
{

    /// <summary>
    /// Holds the three points that define a circular slider: start A, a point B that fixes which
    /// way the arc bends, and end C.
    /// </summary>
    internal struct ArcPoints
    {
        public Vector2 A;
        public Vector2 B;
        public Vector2 C;

        public ArcPoints(Vector2 a, Vector2 b, Vector2 c)
        {
            A = a;
            B = b;
            C = c;
        }
    }

    class PerfectCurveHelper
    {
        /// <summary>
        /// Takes the first three curve points as A, B and C. With fewer than three, A and B are
        /// both the first point and C is the last. Because A equals B, CalculateCircleProperties
        /// gets d = 0 and returns null, so the arc helpers fall back to a straight line.
        /// </summary>
        public static ArcPoints GetABCFromSlider(SliderOsu slider)
        {

            if (slider.sliderCurvePoints.Count < 3)
            {

                return new ArcPoints(
                    slider.sliderCurvePoints[0],
                    slider.sliderCurvePoints[0],
                    slider.sliderCurvePoints[slider.sliderCurvePoints.Count - 1]
                );
            }

            return new ArcPoints(
                                slider.sliderCurvePoints[0],
                                slider.sliderCurvePoints[1],
                                slider.sliderCurvePoints[2]
                             );


        }

        /// <summary>
        /// 计算圆的属性
        /// </summary>
        public static CircleArcData? CalculateCircleProperties(Vector2 A, Vector2 B, Vector2 C)
        {
            // 计算外接圆圆心
            float d = 2 * (A.X * (B - C).Y + B.X * (C - A).Y + C.X * (A - B).Y);

            // 检查三点是否共线
            if (Math.Abs(d) < 1e-10)
            {
                // 共线时返回null
                return null;
            }

            // 计算圆心坐标
            float aSq = A.LengthSquared();
            float bSq = B.LengthSquared();
            float cSq = C.LengthSquared();

            // Circumcentre from the determinant formula, divided by d. Example: A=(1,0), B=(0,1),
            // C=(-1,0) give d = 2*(1*1 + 0 + (-1)*(-1)) = 4. Every squared length is 1, so the
            // centre comes out at (0,0).
            Vector2 center = new Vector2(
                (aSq * (B.Y - C.Y) + bSq * (C.Y - A.Y) + cSq * (A.Y - B.Y)) / d,
                (aSq * (C.X - B.X) + bSq * (A.X - C.X) + cSq * (B.X - A.X)) / d
            );

            // 计算半径
            Vector2 vA = A - center;
            Vector2 vC = C - center;
            // Radius is measured to A; B and C lie at the same distance up to float rounding.
            float radius = vA.Length();

            // 计算起始和结束角度
            double thetaStart = Math.Atan2(vA.Y, vA.X);
            // Atan2 returns angles in (-π, π]; in the example thetaStart = 0 and thetaEnd = π.
            double thetaEnd = Math.Atan2(vC.Y, vC.X);

            // 确保 thetaEnd 大于 thetaStart
            while (thetaEnd < thetaStart)
            {
                // After this loop the counter-clockwise sweep from A to C lies in [0, 2π). Without
                // it, a sweep crossing the ±π seam would come out negative.
                thetaEnd += 2 * Math.PI;
            }

            // 确定弧的方向：1 为逆时针，-1 为顺时针
            int direction = 1;
            double thetaRange = thetaEnd - thetaStart;

            // 检查B点是否在AC弧的同侧
            Vector2 orthoAtoC = new Vector2(C.Y - A.Y, -(C.X - A.X));
            // orthoAtoC is the A-to-C chord turned a quarter turn, and the sign of its dot product
            // with B-A tells which side of the chord B lies on. In the example, (0,2)·(-1,1) = 2,
            // so direction stays 1 and the sweep of π passes through (0,1).
            if (Vector2.Dot(orthoAtoC, B - A) < 0)
            {
                direction = -direction;
                // With B on the other side, the arc runs the other way round and covers the
                // complementary angle. With B=(0,-1) in the example, the sweep becomes 2π-π = π
                // with direction -1.
                thetaRange = 2 * Math.PI - thetaRange;
            }

            // Only the start angle is stored; GenerateArcPoints adds Direction*ThetaRange*progress
            // to it to reach every point, including C.
            return new CircleArcData
            {
                Centre = center,
                Radius = radius,
                ThetaRange = thetaRange,
                ThetaStart = thetaStart,
                Direction = direction
            };
        }

        /// <summary>
        /// 计算自动片段数量
        /// </summary>
        private static int CalculateAutoPointCount(CircleArcData arc)
        {
            // 根据误差阈值动态计算片段数
            const float tolerance = 0.1f;

            // 公式：2*acos(1 - tolerance / radius)
            // 计算单边角度（弧度）
            if (2 * arc.Radius <= tolerance)
            {
                // For radii up to half the tolerance, tolerance/radius is at least 2. The Acos
                // argument below would then fall to -1 or less, so this return keeps that step
                // defined.
                return 2; // 退化为直线
            }
            // A chord spanning angle θ leaves a gap of radius*(1-cos(θ/2)) to the arc; setting
            // that gap equal to tolerance gives the widest step allowed. Example: radius 100 gives
            // 2*acos(0.999) ≈ 0.0894 rad. A sweep of π then gives ceil(35.1) = 36, which is used
            // directly as the point count.
            double singleSegmentAngle = 2 * System.Math.Acos(1 - tolerance / arc.Radius);
            // 总片段数 = 总角度 / 单边角度
            int pointsNeeded = (int)System.Math.Ceiling(arc.ThetaRange / singleSegmentAngle);

            // 至少需要2个端点
            return System.Math.Max(2, pointsNeeded);
        }

        /// <summary>
        /// 生成圆弧上的点
        /// </summary>
        private static List<Vector2> GenerateArcPoints(CircleArcData arc, int numPoints)
        {
            List<Vector2> points = new List<Vector2>(numPoints);

            for (int i = 0; i < numPoints; i++)
            {
                // progress runs from 0 to 1 inclusive, so the first point sits at A's angle and
                // the last at the end of the sweep. Every caller passes at least 2, which keeps
                // the divisor nonzero.
                double progress = (double)i / (numPoints - 1);
                // Example: 3 points, start 0, sweep π, direction 1 give angles 0, π/2 and π;
                // direction -1 gives 0, -π/2 and -π.
                double angle = arc.ThetaStart + arc.Direction * progress * arc.ThetaRange;

                // 圆上点的坐标：center + radius * (cos(angle), sin(angle))
                Vector2 pointOnCircle = new Vector2(
                    (float)System.Math.Cos(angle),
                    (float)System.Math.Sin(angle)
                ) * arc.Radius;

                // Points are rebuilt from Centre and Radius, so the endpoints match A and C only
                // up to float rounding.
                points.Add(arc.Centre + pointOnCircle);
            }

            return points;
        }

        // 自动计算点数
        public static List<Vector2> CircularArcAutoPointCount(Vector2 A, Vector2 B, Vector2 C)
        {
            // Same as CircularArcToPiecewiseLinear with a count below 2: the tolerance rule always
            // picks the count.
            var arcOpt = CalculateCircleProperties(A, B, C);
            if (arcOpt == null)
            {
                // Collinear or coincident inputs give only the two endpoints, and B is dropped.
                return new List<Vector2>() { A, C }; // 退化为直线
            }

            CircleArcData arc = arcOpt.Value;
            int pointCount = CalculateAutoPointCount(arc);
            return GenerateArcPoints(arc, pointCount);
        }

        /// <summary>
        /// 将圆弧转换为分段线性贝塞尔曲线
        /// </summary>
        /// <param name="A">起点</param>
        /// <param name="B">中间点</param>
        /// <param name="C">终点</param>
        /// <param name="numPoints">分段点数</param>
        /// <returns>圆弧上的分段点列表</returns>
        public static List<Vector2> CircularArcToPiecewiseLinear(Vector2 A, Vector2 B, Vector2 C, int numPoints)
        {
            // 计算圆的属性
            var arcOpt = CalculateCircleProperties(A, B, C);
            if (arcOpt == null)
            {
                return new List<Vector2>() { A, C }; // 退化为直线
            }

            CircleArcData arc = arcOpt.Value;

            // 检查是否需要自动计算点数
            if (numPoints < 2) // 小于2表示自动计算
            {
                // Any count of 2 or more is used as given, with no upper limit.
                numPoints = CalculateAutoPointCount(arc);
            }

            return GenerateArcPoints(arc, numPoints);
        }

        // 将B样条控制点转换为分段Bezier控制点
        public static List<Vector2> BSplineToBezierControlPoints(List<Vector2> points, int degree)
        {
            const float BSPLINE_KNOT_TOLERANCE = 1e-5f;

            if (points == null || points.Count == 0)
            {
                return new List<Vector2>();
            }

            // Two or fewer points are returned as a copy, since they are already a line or a
            // single point.
            if (points.Count <= 2)
            {
                return new List<Vector2>(points);
            }

            // The degree is clamped to 1 through Count-1, because a clamped spline needs more
            // points than its degree. For example, 4 points with degree 4 are processed as degree
            // 3.
            degree = Math.Max(1, Math.Min(degree, points.Count - 1));

            List<Vector2> bezierPoints = new List<Vector2>(points);
            // Example: 4 points at degree 2 produce knots [0,0,0,0.5,1,1,1].
            List<double> knots = CreateClampedUniformBSplineKnots(bezierPoints.Count, degree);

            List<double> breakpoints = new List<double>();
            // Collects the distinct interior knot values. The clamped end knots are skipped
            // because they already have multiplicity degree+1.
            for (int i = 0; i < knots.Count; i++)
            {
                double knot = knots[i];
                if (knot <= BSPLINE_KNOT_TOLERANCE || knot >= 1.0f - BSPLINE_KNOT_TOLERANCE)
                {
                    continue;
                }

                bool exists = false;
                for (int j = 0; j < breakpoints.Count; j++)
                {
                    if (Math.Abs(breakpoints[j] - knot) < BSPLINE_KNOT_TOLERANCE)
                    {
                        exists = true;
                        break;
                    }
                }

                if (!exists)
                {
                    breakpoints.Add(knot);
                }
            }

            // Raising every interior knot to multiplicity equal to the degree cuts the spline into
            // Bézier pieces of degree+1 control points, with neighbouring pieces sharing one
            // point. In the example, 0.5 is inserted once, giving 5 points.
            for (int i = 0; i < breakpoints.Count; i++)
            {
                double knot = breakpoints[i];
                while (CountKnotMultiplicity(knots, knot) < degree)
                {
                    InsertBSplineKnot(bezierPoints, knots, degree, knot);
                }
            }

            List<Vector2> result = new List<Vector2>();
            // At full multiplicity the count is degree*pieces + 1. Otherwise the refined points
            // are returned as they are, without doubled joins.
            if ((bezierPoints.Count - 1) % degree != 0)
            {
                List<Vector2> fallback = new List<Vector2>();
                fallback.AddRange(bezierPoints);
                return fallback;
            }

            // Example: (5-1)/2 = 2 pieces, made of points 0..2 and 2..4.
            int segmentCount = (bezierPoints.Count - 1) / degree;
            for (int i = 0; i < segmentCount; i++)
            {
                int segmentStart = i * degree;
                if (i == 0)
                {
                    for (int j = 0; j <= degree; j++)
                    {
                        result.Add(bezierPoints[segmentStart + j]);
                    }
                }
                else
                {
                    // Each later piece repeats its first point, which is also the previous piece's
                    // last, so joins show up as doubled points. The example yields [p0, p1, m, m,
                    // p2, p3], and SplitConsecutiveDuplicateSegments reads the doubled m as a
                    // break.
                    result.Add(bezierPoints[segmentStart]);
                    for (int j = 1; j <= degree; j++)
                    {
                        result.Add(bezierPoints[segmentStart + j]);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds pointCount+degree+1 knots: degree+1 zeros, degree+1 ones, and evenly spaced
        /// values in between. For 4 points at degree 2, the single interior knot is (3-2)/(3-2+1) =
        /// 0.5.
        /// </summary>
        private static List<double> CreateClampedUniformBSplineKnots(int pointCount, int degree)
        {
            int lastIndex = pointCount - 1;
            int lastKnot = lastIndex + degree + 1;
            List<double> knots = new List<double>(lastKnot + 1);

            for (int i = 0; i <= lastKnot; i++)
            {
                if (i <= degree)
                {
                    knots.Add(0.0);
                }
                else if (i >= lastIndex + 1)
                {
                    knots.Add(1.0);
                }
                else
                {
                    knots.Add((float)(i - degree) / (lastIndex - degree + 1));
                }
            }

            return knots;
        }

        /// <summary>
        /// Counts knots within a tolerance of the value instead of exact matches, so values that
        /// went through float rounding still match.
        /// </summary>
        private static int CountKnotMultiplicity(List<double> knots, double knot)
        {
            const float BSPLINE_KNOT_TOLERANCE = 1e-5f;

            int count = 0;
            for (int i = 0; i < knots.Count; i++)
            {
                if (Math.Abs(knots[i] - knot) < BSPLINE_KNOT_TOLERANCE)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Binary search for the span with knots[span] ≤ knot &lt; knots[span+1], clamped to the
        /// range degree..lastIndex at both ends. In the example, 0.5 falls in span 3, between
        /// knots[3]=0.5 and knots[4]=1.
        /// </summary>
        private static int FindBSplineKnotSpan(List<double> knots, int pointCount, int degree, double knot)
        {
            int lastIndex = pointCount - 1;
            if (knot >= knots[lastIndex + 1])
            {
                return lastIndex;
            }

            if (knot <= knots[degree])
            {
                return degree;
            }

            int low = degree;
            int high = lastIndex + 1;
            int mid = (low + high) / 2;
            while (knot < knots[mid] || knot >= knots[mid + 1])
            {
                if (knot < knots[mid])
                {
                    high = mid;
                }
                else
                {
                    low = mid;
                }

                mid = (low + high) / 2;
            }

            return mid;
        }

        /// <summary>
        /// Inserts one knot and adds one control point: points up to span-degree stay as they are,
        /// later ones move up one index, and the ones in between are blended. It expects
        /// knots.Count == points.Count+degree+1 and keeps that relation.
        /// </summary>
        private static void InsertBSplineKnot(List<Vector2> points, List<double> knots, int degree, double knot)
        {
            int oldPointCount = points.Count;
            int lastIndex = oldPointCount - 1;
            int span = FindBSplineKnotSpan(knots, oldPointCount, degree, knot);
            int multiplicity = CountKnotMultiplicity(knots, knot);
            List<Vector2> newPoints = new List<Vector2>(oldPointCount + 1);

            for (int i = 0; i < oldPointCount + 1; i++)
            {
                newPoints.Add(Vector2.Zero);
            }

            for (int i = 0; i <= span - degree; i++)
            {
                newPoints[i] = points[i];
            }

            // Points from span-multiplicity onward move up by one index, which leaves room for the
            // blended points.
            for (int i = span - multiplicity; i <= lastIndex; i++)
            {
                newPoints[i + 1] = points[i];
            }

            // Example: knots [0,0,0,0.5,1,1,1], knot 0.5, degree 2 give span 3 and multiplicity 1,
            // so only i = 2 is blended. Its alpha is (0.5-0)/(1-0) = 0.5, giving [p0, p1,
            // (p1+p2)/2, p2, p3].
            for (int i = span - degree + 1; i <= span - multiplicity; i++)
            {
                double denominator = knots[i + degree] - knots[i];
                // A zero-length knot interval copies the earlier point instead of dividing by
                // zero.
                if (Math.Abs(denominator) < 1e-10)
                {
                    newPoints[i] = points[i - 1];
                    continue;
                }

                double alpha = (knot - knots[i]) / denominator;
                newPoints[i] = points[i - 1] * (float)(1.0 - alpha) + points[i] * (float)alpha;
            }

            points.Clear();
            points.AddRange(newPoints);
            // The knot goes right after the span, which keeps the list sorted and its length equal
            // to points+degree+1. The example becomes [0,0,0,0.5,0.5,1,1,1].
            knots.Insert(span + 1, knot);
        }




        // 转换方法
        public static void ConvertBSplineToBezier(SliderOsu slider, List<Vector2> originalPoints)
        {
            // 获取B样条的度数
            int degree = slider.BSplineDegree.HasValue ? slider.BSplineDegree.Value : 4; // 默认为4阶
            // The length is read before the points change and written back before the
            // recalculation, so the slider keeps its stored length on the new curve.
            double originalLength = slider.sliderLength;

            List<Vector2> bezierPoints = MultiSegmentBSplineToBezierControlPoints(originalPoints, degree);

            // An empty or one-point result leaves the slider unchanged.
            if (bezierPoints == null || bezierPoints.Count < 2)
            {
                return;
            }

            // Samples the original B-spline and the new Bézier chain into polylines and measures
            // how far they deviate from each other.
            List<Vector2> originalPath = MultiSegmentBSplineToPath(originalPoints, degree);
            List<Vector2> bezierPath = MultiSegmentBezierToPath(bezierPoints);
            GetSymmetricPolylineError(originalPath, bezierPath);

            slider.sliderCurvePoints.Clear();
            slider.sliderCurvePoints.AddRange(bezierPoints);
            slider.CurveType = CurveTypes.Bezier;
            slider.CurveTypeSavable = CurveTypes.Bezier;
            slider.BSplineDegree = null; // 清除B样条标识
            slider.sliderLength = originalLength;
            // Runs last so the recalculation sees the new points, curve type and restored length
            // together.
            slider.UpdateCalculations(true);
        }

        /// <summary>
        /// For each source vertex, finds the nearest distance to any target segment, then returns
        /// the largest of those distances. Null or empty input yields 0.
        /// </summary>
        private static float GetMaxPolylineError(List<Vector2> source, List<Vector2> target)
        {
            if (source == null || target == null || source.Count == 0 || target.Count == 0)
            {
                return 0;
            }

            float maxError = 0;
            for (int sourceIndex = 0; sourceIndex < source.Count; sourceIndex++)
            {
                float minDistance = float.MaxValue;
                for (int targetIndex = 1; targetIndex < target.Count; targetIndex++)
                {
                    float distance = DistanceToSegment(source[sourceIndex], target[targetIndex - 1], target[targetIndex]);
                    if (distance < minDistance)
                    {
                        minDistance = distance;
                    }
                }

                if (minDistance > maxError)
                {
                    maxError = minDistance;
                }
            }

            return maxError;
        }

        private static float GetSymmetricPolylineError(List<Vector2> a, List<Vector2> b)
        {
            // Taking both directions catches a path that strays from the other on either side.
            return Math.Max(GetMaxPolylineError(a, b), GetMaxPolylineError(b, a));
        }

        private static float DistanceToSegment(Vector2 point, Vector2 a, Vector2 b)
        {
            var ab = b - a;
            float lengthSq = ab.LengthSquared();
            if (lengthSq <= 0.000001f)
            {
                return Vector2.Distance(point, a);
            }

            // Projects the point onto the segment and clamps the projection to the segment's ends.
            // Example: point (1,1) with a=(0,0) and b=(2,0) gives t = 2/4 = 0.5, projection (1,0),
            // distance 1.
            float t = Vector2.Dot(point - a, ab) / lengthSq;
            t = Math.Max(0, Math.Min(1, t));
            var projection = a + ab * t;
            return Vector2.Distance(point, projection);
        }

        private static List<Vector2> MultiSegmentBSplineToPath(List<Vector2> points, int degree)
        {
            List<Vector2> path = new List<Vector2>();
            if (points == null || points.Count == 0)
            {
                return path;
            }

            // Each doubled-point piece is approximated on its own and the samples are
            // concatenated.
            List<List<Vector2>> segments = SplitConsecutiveDuplicateSegments(points);
            for (int s = 0; s < segments.Count; s++)
            {
                List<Vector2> segment = segments[s];
                if (segment == null || segment.Count == 0)
                {
                    continue;
                }

                List<Vector2> segmentPath = PathApproximator.ApproximateBSpline(segment, degree);
                if (segmentPath == null || segmentPath.Count == 0)
                {
                    continue;
                }

                if (path.Count == 0)
                {
                    path.AddRange(segmentPath);
                    continue;
                }

                for (int i = 0; i < segmentPath.Count; i++)
                {
                    // Compares only with the path's last point, so the join shared by two pieces
                    // is not repeated.
                    if (path[path.Count - 1] == segmentPath[i])
                    {
                        continue;
                    }

                    path.Add(segmentPath[i]);
                }
            }

            return path;
        }

        private static List<Vector2> MultiSegmentBSplineToBezierControlPoints(List<Vector2> points, int degree)
        {
            List<Vector2> bezierPoints = new List<Vector2>();
            if (points == null || points.Count == 0)
            {
                return bezierPoints;
            }

            List<List<Vector2>> segments = SplitConsecutiveDuplicateSegments(points);
            for (int s = 0; s < segments.Count; s++)
            {
                List<Vector2> segment = segments[s];
                if (segment == null || segment.Count == 0)
                {
                    continue;
                }

                List<Vector2> segmentControlPoints = BSplineToBezierControlPoints(segment, degree);
                if (segmentControlPoints == null || segmentControlPoints.Count == 0)
                {
                    continue;
                }

                if (bezierPoints.Count == 0)
                {
                    bezierPoints.AddRange(segmentControlPoints);
                    continue;
                }

                // A piece's first point is the previous piece's last, since the split copies it
                // into both pieces.
                Vector2 joinPoint = segmentControlPoints[0];
                if (bezierPoints[bezierPoints.Count - 1] != joinPoint)
                {
                    bezierPoints.Add(joinPoint);
                }
                // Together with the line above, this leaves the join point doubled in the output,
                // so the piece boundary survives for MultiSegmentBezierToPath.
                bezierPoints.Add(joinPoint);
                for (int i = 1; i < segmentControlPoints.Count; i++)
                {
                    bezierPoints.Add(segmentControlPoints[i]);
                }
            }

            return bezierPoints;
        }

        /// <summary>
        /// The Bézier counterpart of MultiSegmentBSplineToPath; pieces with fewer than two points
        /// are skipped, since no curve can be drawn through them.
        /// </summary>
        private static List<Vector2> MultiSegmentBezierToPath(List<Vector2> points)
        {
            List<Vector2> path = new List<Vector2>();
            if (points == null || points.Count == 0)
            {
                return path;
            }

            List<List<Vector2>> segments = SplitConsecutiveDuplicateSegments(points);
            for (int s = 0; s < segments.Count; s++)
            {
                List<Vector2> segment = segments[s];
                if (segment == null || segment.Count < 2)
                {
                    continue;
                }

                List<Vector2> segmentPath = OsuMathHelper.CreateBezier(segment);
                if (segmentPath == null || segmentPath.Count == 0)
                {
                    continue;
                }

                if (path.Count == 0)
                {
                    path.AddRange(segmentPath);
                    continue;
                }

                for (int i = 0; i < segmentPath.Count; i++)
                {
                    if (path[path.Count - 1] == segmentPath[i])
                    {
                        continue;
                    }

                    path.Add(segmentPath[i]);
                }
            }

            return path;
        }

        /// <summary>
        /// Splits a list at each repeated point, and the next piece begins with that same point.
        /// Example: [a,b,b,c] gives [a,b] and [b,c]; [a,b,b,b,c] gives [a,b], [b] and [b,c].
        /// </summary>
        private static List<List<Vector2>> SplitConsecutiveDuplicateSegments(List<Vector2> points)
        {
            List<List<Vector2>> segments = new List<List<Vector2>>();
            if (points == null || points.Count == 0)
            {
                return segments;
            }

            List<Vector2> current = new List<Vector2>();
            current.Add(points[0]);

            for (int i = 1; i < points.Count; i++)
            {
                // Only exactly equal neighbours count as a break; points that are merely close
                // stay in the same piece.
                if (points[i] == points[i - 1])
                {
                    if (current.Count > 0)
                    {
                        segments.Add(current);
                    }

                    current = new List<Vector2>();
                    current.Add(points[i]);
                }
                else
                {
                    current.Add(points[i]);
                }
            }

            if (current.Count > 0)
            {
                segments.Add(current);
            }

            return segments;
        }

    }
}
