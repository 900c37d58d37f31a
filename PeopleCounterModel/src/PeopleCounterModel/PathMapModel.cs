using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;
using DorlaTia.BlackfinCore;
using System.Windows.Threading;

namespace PeopleCounterModel
{
    /// <summary>
    /// This model provides dynamically generated path map and path maps for overlay
    /// on video display
    /// </summary>
    public class PathMapModel
    {
        /// <summary>
        /// BFins bitmap of path maps
        /// </summary>
        public WriteableBitmap Bmp { get; private set; }

        /// <summary>
        /// final path geometry for displaying
        /// </summary>
        public PathGeometry Path { get; private set; }

        /// <summary>
        /// final origin of path
        /// </summary>
        public Point Origin { get; private set; }

        /// <summary>
        /// count
        /// </summary>
        static int i = 0;


        /// <summary>
        /// initializes model
        /// </summary>
        public PathMapModel()
        {
        }

        /// <summary>
        /// updates the model with path map data
        /// </summary>
        /// <param name="list">the list of mapdatas</param>
        public void Update(List<PathMapData> list)
        {
            // All maps in the list are merged into one map first. The outline and the bitmap are
            // then both built from that single merged map.
            PathMapData tempMap = PathMapFunctions.CombineMaps(list);
            List<List<Point>> boundaries = PathMapFunctions.ProcessMap(tempMap);
            // When no boundaries come back, both outputs are cleared so nothing stale is drawn.
            // Origin keeps its previous value.
            if (null == boundaries)
            {
                Path = null;
                Bmp = null;
            }

            else
            {

                // Each map cell becomes 10 by 10 pixels. The bitmap and the outline must use the
                // same scale or they will not line up.
                double outlineScale = 10;

                // Y is negated because map Y grows upward while screen Y grows downward.
                Origin = new Point(tempMap.X, -tempMap.Y);

                // The origin passed here is moved down by the image height, so the outline is
                // anchored at the bottom edge of the bitmap. For example, a height of 12 cells at
                // scale 10 moves it by 120.
                Path = CreatePath(boundaries, new Point(Origin.X, Origin.Y + outlineScale * tempMap.Height), outlineScale);

                CreateBMP(tempMap, (int)outlineScale);
            }
        }

        /// <summary>
        /// creates the background image for the map, and walks through pathmap copying each pixel in the former
        /// </summary>
        /// <param name="map">the path map to draw</param>
        /// <param name="scale">the number of pixels per map cell</param>
        private void CreateBMP(PathMapData map, int scale)
        {
            if (scale <= 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            // A new bitmap is made only when the size changes. Otherwise the existing one is
            // overwritten, which keeps bindings to Bmp valid.
            if (null == Bmp || Bmp.Width != map.Width * scale || Bmp.Height != map.Height * scale)
            {
                Bmp = new WriteableBitmap(map.Width * scale, map.Height * scale, 96, 96, PixelFormats.Pbgra32, null);
            }

            // The stride uses 4 bytes per pixel. For example, a map 30 cells wide at scale 10
            // gives 300 pixels and 1200 bytes per row.
            int stride = ((map.Width * scale * 32) + 7) / 8;

            byte[] data = new byte[stride * map.Height * scale];

            byte[] pm = map.PathMap;

            int height = map.Height;
            int width = map.Width;

            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    // Values are boosted by 1.4 and capped at 255, so cell values from about 183
                    // upward show at full strength.
                    byte s = Convert.ToByte(Math.Min(255, 1.4 * pm[i * width + j]));
                    // The pixel format is premultiplied, so each colour channel is scaled by the
                    // alpha value s and never exceeds it.
                    byte blue = (byte)(6 * ((s) / 255.0));
                    byte green = (byte)(19 * ((s) / 255.0));
                    byte red = (byte)(255 * ((s) / 255.0));

                    for (int k = 0; k < scale; k++)
                    {
                        for (int l = 0; l < scale; l++)
                        {
                            // Rows are written bottom-up to match the flipped Y axis. Each cell is
                            // repeated into a scale by scale block of pixels.
                            int index = (((height - i - 1) * scale + k) * width * scale + j * scale + l);
                            data[index * 4 + 3] = s;
                            data[index * 4 + 2] = red;
                            data[index * 4 + 1] = green;
                            data[index * 4] = blue;
                        }
                    }
                }
            }

            Bmp.WritePixels(new Int32Rect(0, 0, width * scale, height * scale), data, stride, 0);
        }

        /// <summary>
        /// updates PathGeometry from boundries
        /// </summary>
        /// <param name="boundaries">the ouline set for the background image</param>
        /// <param name="origin">the origin of the path map</param>
        /// <param name="ImageScale">the scale of the path map to the background image, used to translate the cordinates of the boundries</param>
        private static PathGeometry CreatePath(List<List<Point>> boundaries, Point origin, double ImageScale)
        {
            PathGeometry path = new PathGeometry();
            path.FillRule = FillRule.Nonzero;

            if (null != boundaries)
            {

                foreach (List<Point> boundary in boundaries)
                {
                    // Putting the second-to-last point in front makes the first spline span wrap
                    // around. This assumes each boundary is closed, meaning its last point repeats
                    // the first, and has at least two points.
                    boundary.Insert(0, boundary[boundary.Count - 2]);
                    PathFigure boundaryFigure = new PathFigure();

                    PolyLineSegment boundarySeg = new PolyLineSegment();

                    // Each group of three neighbouring points gives one quadratic B-spline span,
                    // sampled at 5 points with t from 0 to 1 in steps of 0.25. Neighbouring spans
                    // share their end samples, so those points appear twice.
                    for (int i = 0; i < boundary.Count - 2; i++)
                    {
                        // This works out to origin.Y minus the scaled Y value, which flips Y into
                        // screen coordinates measured from the shifted origin.
                        Point p1 = new Point(origin.X + boundary[i].X * ImageScale, -(-origin.Y + boundary[i].Y * ImageScale));
                        Point p2 = new Point(origin.X + boundary[i + 1].X * ImageScale, -(-origin.Y + boundary[i + 1].Y * ImageScale));
                        Point p3 = new Point(origin.X + boundary[i + 2].X * ImageScale, -(-origin.Y + boundary[i + 2].Y * ImageScale));

                        for (int j = 0; j <= 4; j++)
                        {
                            double x = BSpline_Quad_Cal_num(p1.X, p2.X, p3.X, j / 4.0);
                            double y = BSpline_Quad_Cal_num(p1.Y, p2.Y, p3.Y, j / 4.0);
                            boundarySeg.Points.Add(new Point(x, y));
                        }
                    }

                    boundaryFigure.StartPoint = boundarySeg.Points[0];
                    // The first point is added again at the end so the figure closes. IsClosed is
                    // never set.
                    boundarySeg.Points.Add(boundaryFigure.StartPoint);
                    boundaryFigure.Segments.Add(boundarySeg);


                    path.Figures.Add(boundaryFigure);
                }
            }

            return path;
        }

        /// <summary>
        /// BSpline_Quad_Cal_num for creating curve
        /// </summary>
        /// <param name="p0">first control point</param>
        /// <param name="p1">second control point</param>
        /// <param name="p2">third control point</param>
        /// <param name="t">position along the curve, 0 to 1</param>
        /// <returns>the coordinate on the curve</returns>
        private static double BSpline_Quad_Cal_num(double p0, double p1, double p2, double t)
        {
            // This is the uniform quadratic B-spline basis. At t=0 the result is (p0+p1)/2 and at
            // t=1 it is (p1+p2)/2, so the curve runs between segment midpoints without passing
            // through the control points.
            return .5 * ((t * t - 2 * t + 1) * p0 - (2 * t * t - 2 * t - 1) * p1 + t * t * p2);
        }
    }
}
