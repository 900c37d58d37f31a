using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Shapes;

namespace Helpers
{
    public class CountLineControlHelper
    {
        public CountLineControlHelper()
        {
        }

        #region Public Static API
        /// <summary>
        /// Appends one NormalData per point and, unless maxMidPointsReached is set, one midpoint
        /// per segment (Count - 1 of them). Neither list is cleared first, and null or single-point
        /// input adds nothing.
        /// </summary>
        public static void CalculateNormalsArrowsAndMidPoints(PointCollection rawPoints, ref List<NormalData> normals, ref PointCollection midPoints, bool maxMidPointsReached)
        {
            if ((rawPoints != null) && (rawPoints.Count >= 2))
            {
                for (int i = 0; i < rawPoints.Count; ++i)
                {

                    Line normal = null;
                    // End vertices have only one neighbouring segment, so their direction is that
                    // segment turned a quarter turn: PI minus Atan2(dx, dy) gives cosine and sine
                    // of (-dy, dx) over its length. Example: points (0,0) and (100,0) give dx
                    // -100, dy 0 and direction (0,-1), so the normal runs from (0,0) to
                    // (0.5,-49.5). The last vertex uses the same orientation, so both ends point
                    // to the same side.
                    if ((i == 0) || (i == (rawPoints.Count - 1)))
                    {
                        double angle = Math.PI;
                        normal = new Line();
                        normal.X1 = rawPoints[i].X;
                        normal.Y1 = rawPoints[i].Y;
                        if (i == (rawPoints.Count - 1))
                        {
                            angle -= Math.Atan2((rawPoints[i - 1].X - rawPoints[i].X), (rawPoints[i - 1].Y - rawPoints[i].Y));
                        }
                        else
                        {
                            angle -= Math.Atan2((rawPoints[i].X - rawPoints[i + 1].X), (rawPoints[i].Y - rawPoints[i + 1].Y));
                        }
                        normal.X2 = rawPoints[i].X + 50 * Math.Cos(angle) + 0.5;
                        normal.Y2 = rawPoints[i].Y + 50 * Math.Sin(angle) + 0.5;
                    }
                    else
                    {
                        normal = CalculateIndividualNormal(rawPoints[i - 1], rawPoints[i], rawPoints[i + 1]);
                    }
                    double normalDeltaX = (normal.X2 - normal.X1);
                    double normalDeltaY = (normal.Y2 - normal.Y1);
                    // The wings step back a fifth of the normal from the tip and a fifth sideways
                    // each way. For a normal delta of (0,-50) ending at (0.5,-49.5), the arrow is
                    // (10.5,-39.5), the tip, then (-9.5,-39.5).
                    double arrowFactor = 0.2;
                    PointCollection arrowPoints = new PointCollection();
                    arrowPoints.Add(new Point(normal.X2 + (-normalDeltaX - normalDeltaY) * arrowFactor, normal.Y2 + (-normalDeltaY + normalDeltaX) * arrowFactor));
                    arrowPoints.Add(new Point(normal.X2, normal.Y2));
                    arrowPoints.Add(new Point(normal.X2 + (-normalDeltaX + normalDeltaY) * arrowFactor, normal.Y2 + (-normalDeltaY - normalDeltaX) * arrowFactor));

                    NormalData data = new NormalData();
                    data.arrowPoints = arrowPoints;
                    data.normalLine = normal;

                    normals.Add(data);

                    if (i < (rawPoints.Count - 1) && (maxMidPointsReached == false))
                    {
                        Point midPoint = new Point();
                        midPoint.X = (rawPoints[i].X + rawPoints[i + 1].X) / 2.0;
                        midPoint.Y = (rawPoints[i].Y + rawPoints[i + 1].Y) / 2.0;
                        midPoints.Add(midPoint);
                    }

                }
            }
        }
        /// <summary>
        /// Pairs a normal line with its arrowhead points; the calculation replaces both default
        /// instances.
        /// </summary>
        public class NormalData
        {
            public Line normalLine = new Line();
            public PointCollection arrowPoints = new PointCollection();
        }

        #endregion Public Static API

        #region Implementation
        /// <summary>
        /// Points 50 units along the bisector of the unit vectors towards both neighbours, with the
        /// cross product's sign choosing the side. Example: before (0,0), current (100,0) and after
        /// (100,100) give bisector (-0.5,0.5), crossZ 1 and a factor of about 0.01414, ending near
        /// (135.36,-35.36).
        /// </summary>
        private static Line CalculateIndividualNormal(Point before, Point current, Point after)
        {
            Line normal = new Line();
            double lineBefore_x = before.X - current.X;
            double lineBefore_y = before.Y - current.Y;
            double lineAfter_x = after.X - current.X;
            double lineAfter_y = after.Y - current.Y;
            normal.X1 = current.X; normal.Y1 = current.Y;

            double f = Math.Sqrt((lineAfter_x * lineAfter_x + lineAfter_y * lineAfter_y));
            lineAfter_x = lineAfter_x / f;
            lineAfter_y = lineAfter_y / f;

            double g = Math.Sqrt((lineBefore_x * lineBefore_x + lineBefore_y * lineBefore_y));

            lineBefore_x = lineBefore_x / g;
            lineBefore_y = lineBefore_y / g;
            double normalDeltaX = 0.5 * lineBefore_x + 0.5 * lineAfter_x;
            double normalDeltaY = 0.5 * lineBefore_y + 0.5 * lineAfter_y;

            double crossZ = (lineAfter_x * lineBefore_y - lineAfter_y * lineBefore_x);
            if (crossZ != 0)
            {
                crossZ = crossZ / Math.Abs(crossZ);
            }
            // The bisector length divided by 50, signed by the turn, so dividing by it yields a
            // 50-unit vector.
            double normaleFactor = 0;
            if (crossZ != 0)
            {
                normaleFactor = Math.Sqrt(normalDeltaX * normalDeltaX + normalDeltaY * normalDeltaY) * 0.01 / (crossZ * 0.5);
            }
            else
            {
                normaleFactor = Math.Sqrt(normalDeltaX * normalDeltaX + normalDeltaY * normalDeltaY) * 0.01;
            }
            // On a straight run the two unit vectors are opposite, so the bisector and factor are
            // zero; the vertex then uses the perpendicular of the following segment, as end
            // vertices do.
            if (normaleFactor != 0)
            {
                normalDeltaX = normalDeltaX / normaleFactor;
                normalDeltaY = normalDeltaY / normaleFactor;
                normal.X2 = current.X - normalDeltaX;
                normal.Y2 = current.Y - normalDeltaY;
            }
            else
            {
                double angle = Math.PI;
                angle -= Math.Atan2((current.X - after.X), (current.Y - after.Y));
                normal.X2 = current.X + 50 * Math.Cos(angle) + 0.5;
                normal.Y2 = current.Y + 50 * Math.Sin(angle) + 0.5;
            }

            return normal;
        }
        #endregion Implementation
    }
}
