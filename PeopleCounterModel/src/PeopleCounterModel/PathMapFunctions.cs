using DorlaTia.BlackfinCore;
using System;
using System.Collections.Generic;
using System.Windows;

namespace PeopleCounterModel
{
    /// <summary>
    /// Helpers that turn per-sensor path and hotspot maps into one normalised grid and then into
    /// outlines for drawing. All maps are row-major byte grids, with index y * width + x.
    /// </summary>
    public static class PathMapFunctions
    { 
        
        /// <summary>
        /// use 4 pixel as neighbours
        /// </summary>
        public const int Connect4 = 1;
        /// <summary>
        /// use 8 pixel as neigbours
        /// </summary>
        public const int Connect8 = 2;

        /// <summary>
        /// This function will used by any app, which have to view pathmap on gui.
        /// </summary>
        /// <param name="m_combinedMap">combined map object</param>
        /// <returns>list of list of points, points which makes closed roi</returns>
        public static List<List<Point>> ProcessMap(PathMapData m_combinedMap)
        {
            // Returns null both when there is no map and when the map has no InitNMap. Only the
            // hotspot map yields outlines; PathMap is just smoothed and enhanced in place.
            if (m_combinedMap == null)
            { return null; }
            // Blurring copies its input into a padded buffer before writing, so the same array can
            // be passed as input and output.
            if (m_combinedMap.PathMap != null)
            {
                // Smooth the Pathmap (blurring)
                PathMapFunctions.Blurring(m_combinedMap.PathMap, m_combinedMap.PathMap, m_combinedMap.Width, m_combinedMap.Height);
                // Enhance the contrast (gamma correction)
                PathMapFunctions.EnhanceContrast(m_combinedMap.PathMap, 2.3);
            }
            if (m_combinedMap.InitNMap != null)
            {   // Granulate the Hotspot (blurring)
                // The order of steps matters. Blur, threshold and cleaning leave a 0/255 mask.
                // Labelling needs a mask whose foreground is exactly 255, because 255 marks a
                // pixel that has no label yet.
                PathMapFunctions.Blurring(m_combinedMap.InitNMap, m_combinedMap.InitNMap, m_combinedMap.Width, m_combinedMap.Height);
                // Convert the map into binary by using THESHOLD(Clustering)
                byte m_nThreshold = PathMapFunctions.GetThreshold(m_combinedMap.InitNMap, m_combinedMap.Width, m_combinedMap.Height, 10);
                // With binary set to true, values above the threshold keep their grey level.
                // Dilate8 later rewrites every kept pixel and its neighbours as 255.
                PathMapFunctions.Threshold(m_combinedMap.InitNMap, m_nThreshold, true);
                // Remove isolated pixels within 8 neighbours
                PathMapFunctions.RemoveIsolatedPixel(m_combinedMap.InitNMap, m_combinedMap.Width, m_combinedMap.Height);
                // Delate the 1 pixel thickness(dilation)
                byte[] out_data = new byte[m_combinedMap.InitNMap.Length];
                // Dilate8 only ever writes 255, so its output must start all zero. That is why a
                // fresh array is allocated here rather than reusing InitNMap.
                PathMapFunctions.Dilate8(m_combinedMap.InitNMap, out_data, m_combinedMap.Width, m_combinedMap.Height);
                m_combinedMap.InitNMap = out_data;
                // Fill holes in clustered window(fill holes)
                PathMapFunctions.RemoveSinglePixelHole(m_combinedMap.InitNMap, m_combinedMap.Width, m_combinedMap.Height);
                // Region Labeling(Connected-component labeling)
                PathMapFunctions.RegionLabelling(m_combinedMap.InitNMap, m_combinedMap.Width, m_combinedMap.Height, PathMapFunctions.Connect4);
                // BorderTracing uses this second zeroed array to mark pixels already placed on an
                // outline.
                out_data = new byte[m_combinedMap.InitNMap.Length];
                // Returns ROIs for drawing (border tracing)
                return PathMapFunctions.BorderTracing(m_combinedMap.InitNMap, out_data, m_combinedMap.Width, m_combinedMap.Height, PathMapFunctions.Connect8);
            }
            return null;
        }

        /// <summary>
        /// this function will be used, by any app, which will  collect all maps and took a combined map out of it.
        /// </summary>
        /// <param name="m_maps">list of map, to combine</param>
        /// <returns>merged map</returns>
        public static PathMapData CombineMaps(List<PathMapData> m_maps)
        {
            // An empty list gives null. A null list throws here.
            if (m_maps.Count == 0)
            {
                return null;
            }

            // The combined map takes the ID of the first map only.
            PathMapData m_combinedMap = new PathMapData(m_maps[0].ID);

            // first find the combined map width height
            short start_x = m_maps[0].X;
            // Map positions are in units where one grid cell spans 10 units. For example, a map at
            // X = 30 with Width = 5 covers X 30 to 80.
            short end_x = m_maps[0].X;
            short start_y = m_maps[0].Y;
            short end_y = m_maps[0].Y;
            foreach (var m_map in m_maps)
            {
                // The sum is computed as int, but it is stored back into a short, so extents past
                // 32767 wrap.
                if (m_map.X + (m_map.Width * 10) > end_x)
                    end_x = (short)(m_map.X + (m_map.Width * 10));
                if (m_map.Y + (m_map.Height * 10) > end_y)
                    end_y = (short)(m_map.Y + (m_map.Height * 10));
                if (m_map.X < start_x)
                    start_x = m_map.X;
                if (m_map.Y < start_y)
                    start_y = m_map.Y;
            }
            // Example: maps at X = 0 (Width 5) and X = 30 (Width 5). This gives start_x = 0 and
            // end_x = 80, so the combined Width is 8 cells.
            m_combinedMap.Width = (short)((end_x - start_x) / 10);
            m_combinedMap.Height = (short)((end_y - start_y) / 10);
            m_combinedMap.X = start_x;
            // Y is set to the largest bottom edge (end_y), not to start_y. Offsets below are still
            // measured from start_y.
            m_combinedMap.Y = end_y;

            // Allocate memory for combnied path map and init n map.
            m_combinedMap.PathMap = new byte[m_combinedMap.Width * m_combinedMap.Height];
            // Both grids are always allocated, even when no input map carries a PathMap or an
            // InitNMap. Cells that no map covers stay 0.
            m_combinedMap.InitNMap = new byte[m_combinedMap.Width * m_combinedMap.Height];

            byte[] m_pPathMapRealOut = m_combinedMap.PathMap;
            byte[] m_pInitMapRealOut = m_combinedMap.InitNMap;
            foreach (var m_map in m_maps)
            {
                byte[] m_pPathMap = m_map.PathMap;
                byte[] m_pInitMap = m_map.InitNMap;
                // start_y and start_x are minimums, so the differences are never negative.
                // Dividing by 10 converts units to cells; an offset that is not a multiple of 10
                // is truncated toward the lower cell.
                int start_row_num = (Math.Abs(start_y - m_map.Y)) / 10;
                int start_col_num = (Math.Abs(start_x - m_map.X)) / 10;
                int width = m_map.Width;
                int height = m_map.Height;
                for (int i = 0; i < height; i++)
                {
                    for (int j = 0; j < width; j++)
                    {
                        // Where maps overlap, the map later in the list overwrites earlier values.
                        if (m_map.PathMap != null)
                        {
                            byte m_nValue = m_pPathMap[i * width + j];
                            // Each map is scaled by its own maximum, so every sensor spans 0 to
                            // 255 regardless of its raw counts. A maximum of 0 blanks that map
                            // instead of dividing by zero.
                            if (m_map.PathFmax == 0)
                                m_nValue = 0;
                            else
                                m_nValue = (byte)(255d * m_nValue / m_map.PathFmax);
                            // Example: a raw value of 30 with PathFmax = 60 becomes 255 * 30 / 60
                            // = 127.5, which is truncated to 127.
                            m_pPathMapRealOut[(i + start_row_num) * m_combinedMap.Width + j + start_col_num] = m_nValue;
                        }
                        if (m_map.InitNMap != null)
                        {
                            byte m_nValue = m_pInitMap[i * width + j];
                            if (m_map.InitNFmax == 0)
                                m_nValue = 0;
                            else
                                m_nValue = (byte)(255d * m_nValue / m_map.InitNFmax);
                            m_pInitMapRealOut[(i + start_row_num) * m_combinedMap.Width + j + start_col_num] = m_nValue;
                        }
                    }
                }
            }
            return m_combinedMap;
        }

        /// <summary>
        /// This function will be used by any app which has to enhance the contrast of map.
        /// </summary>
        /// <param name="data">byte array of map</param>
        /// <param name="gamma">gamma value how much contrast must be enhances, value is the fraction of 255. 255 values are allow to rewrite on given data.</param>
        public static void EnhanceContrast(byte[] data, double gamma)
        {
            // An exponent of 1/gamma with gamma > 1 lifts dark values while 0 and 255 stay fixed.
            // With gamma 2.3, input 64 gives (64/255)^(1/2.3) * 255 ≈ 139.8. Convert.ToByte rounds
            // this to 140 rather than truncating it. Values are changed in place.
            for (int i = 0; i < data.Length; i++)
                data[i] = Convert.ToByte(Math.Pow((float)data[i] / 255, 1.0 / gamma) * 255);
        }

        /// <summary>
        /// This function will used by any app which have to blur a given map.
        /// </summary>
        /// <param name="pInData">input data, which will used as input to process</param>
        /// <param name="pOutData">out data, where new processed map would be saved, now these map data will used for any "combine map" or "display map on gui" with "processing map".</param>
        /// <param name="width">width of map</param>
        /// <param name="height">height of map</param>
        public static void Blurring(byte[] pInData, byte[] pOutData, int width, int height)
        {
            // The buffer has a one-cell border on every side, so the 3x3 kernel can read
            // neighbours of edge pixels without bounds checks.
            double[] tmpData = new double[(width + 2) * (height + 2)];

            for (int i = 1; i < height + 1; i++)
            {
                for (int j = 1; j < width + 1; j++)
                {
                    tmpData[i * (width + 2) + j] = pInData[(i - 1) * width + j - 1];
                }
            }	//center

            // The top and bottom border rows copy the nearest image row. The columns loop after it
            // then copies the left and right edges, including the corners, so edge pixels are
            // blurred against their own replicated values.
            for (int i = 0; i < width + 2; i++)
            {
                tmpData[i] = tmpData[i + width + 2];
                tmpData[i + (height + 1) * (width + 2)] = tmpData[i + height * (width + 2)];
            }//top, bottom line

            for (int i = 0; i < height + 2; i++)
            {
                tmpData[i * (width + 2) + 0] = tmpData[i * (width + 2) + 1];
                tmpData[(i + 1) * (width + 2) - 1] = tmpData[(i + 1) * (width + 2) - 2];
            }//left, right line

            byte max = 0;
            byte value = 0;

            // Kernel weights are 1 2 1 / 2 4 2 / 1 2 1, which sum to 16. A uniform area therefore
            // keeps its value before the stretch below.
            for (int i = 1; i < height + 1; i++)
            {
                for (int j = 1; j < width + 1; j++)
                {
                    double a = tmpData[(i - 1) * (width + 2) + j - 1];
                    double b = 2 * tmpData[(i - 1) * (width + 2) + j];
                    double c = tmpData[(i - 1) * (width + 2) + j + 1];
                    double d = 2 * tmpData[i * (width + 2) + j - 1];
                    double e = 4 * tmpData[i * (width + 2) + j];
                    double f = 2 * tmpData[i * (width + 2) + j + 1];
                    double g = tmpData[(i + 1) * (width + 2) + j - 1];
                    double h = 2 * tmpData[(i + 1) * (width + 2) + j];
                    double ig = tmpData[(i + 1) * (width + 2) + j + 1];
                    value = (byte)((a + b + c + d + e + f + g + h + ig) / 16);
                    pOutData[(i - 1) * width + j - 1] = value;
                    max = max > value ? max : value;
                }
            }

            // The result is stretched so its brightest pixel becomes 255. For example, a uniform
            // map of 100 ends up all 255. An all-zero map stays zero, because max is 0 and the
            // division is skipped.
            if (max > 0)
            {
                for (int i = 0; i < width * height; i++)
                    pOutData[i] = (byte)(pOutData[i] / (double)(max) * 255);
            }
        }

        /// <summary>
        /// This function is used by any app which performes Thresholding operation
        /// the operation will used by functions, where input map has to convert in  binary
        /// </summary>
        /// <param name="pData">target outpur byte array</param>
        ///<param name="xSize">width of map</param>
        ///<param name="ySize">height of map</param>
        /// <returns>threshold value</returns>
        public static byte GetThreshold(byte[] pData, int xSize, int ySize, double m_nThreRejectRate)
        {
            // Builds a histogram, then walks it accumulating intensity mass (count * level). The
            // threshold is the level where that mass first exceeds m_nThreRejectRate percent of
            // the total. Level 0 adds no mass.
            int[] histogram = new int[256];
            byte max;
            //Get Histogram
            for (int y = 0; y < xSize * ySize; y++)
            {
                byte nData = pData[y];
                histogram[nData]++;
            }

            max = 0;
            double total_weight = 0;
            //CUMS summation
            long Stotal = 0;
            // Stotal is 0 for an all-zero map. Then total_weight / Stotal is NaN, the comparison
            // is never true, and the method returns 0.
            for (int i = 0; i < histogram.Length; i++)
            {
                Stotal += histogram[i] * i;
            }

            for (int i = 0; i < histogram.Length; i++)
            {
                total_weight += histogram[i] * i;
                // The test below passes when total_weight minus half of this bin's mass still
                // exceeds the target, meaning the crossing falls in the first half of the bin; in
                // that case the level below is taken. Example: target 100, mass 90 before a bin
                // adding 40 (total_weight = 130). 130 - 20 = 110 > 100, so i - 1 is returned.
                if (total_weight / Stotal > m_nThreRejectRate / 100.0)
                {
                    if (((total_weight + total_weight) - (histogram[i] * i)) > (2 * (int)((m_nThreRejectRate / 100.0) * Stotal)))
                    {
                        max = (byte)(i - 1);
                        break;
                    }
                    else
                    {
                        max = (byte)i;
                        break;
                    }
                }
            }
            return max;
        }
        
        /// <summary>
        /// this is threshold operation, where input map has to convert in byte (binary)
        /// </summary>
        public static void Threshold(byte[] data, byte value, bool binary)
        {
            // Values equal to the threshold are cleared as well. With binary false, survivors
            // become 255; with binary true, they keep their value.
            for (int i = 0; i < data.Length; i++)
                data[i] = (data[i] <= value) ? (byte)0 : (binary ? data[i] : (byte)255);
        }

        /// <summary>
        /// operation where noice are removed, Isolated pixel removed.
        /// </summary>
        public static void RemoveIsolatedPixel(byte[] pData, int xSize, int ySize)
        {
            // This works in place and in raster order. A neighbour cleared earlier in the same
            // pass already counts as empty, so a pair of touching pixels can be removed in turn.
            for (int y = 0; y < ySize; y++)
            {
                for (int x = 0; x < xSize; x++)
                {
                    if (pData[y * xSize + x] != 0)
                    {
                        // Bits of the 8 neighbours are ORed together. Any non-zero neighbour keeps
                        // the pixel.
                        byte Temp = 0;
                        if (y > 0)
                        {
                            if (x < xSize - 1)
                            {
                                Temp |= pData[(y - 1) * xSize + x + 1];
                            }

                            Temp |= pData[(y - 1) * xSize + x];

                            if (x > 0)
                            {
                                Temp |= pData[(y - 1) * xSize + x - 1];
                            }
                        }

                        if (x < xSize - 1)
                        {
                            Temp |= pData[y * xSize + x + 1];
                        }

                        if (x > 0)
                        {
                            Temp |= pData[y * xSize + x - 1];
                        }

                        if (y < ySize - 1)
                        {
                            if (x < xSize - 1)
                            {
                                Temp |= pData[(y + 1) * xSize + x + 1];
                            }

                            Temp |= pData[(y + 1) * xSize + x];

                            if (x > 0)
                            {
                                Temp |= pData[(y + 1) * xSize + x - 1];
                            }
                        }

                        if (Temp == 0)
                        {
                            pData[y * xSize + x] = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Delate 1 pixel thickness.
        /// </summary>
        public static void Dilate8(byte[] pData, byte[] pOutData, int xSize, int ySize)
        {
            // Each set pixel paints its 3x3 block as 255 in pOut. Pixels are never cleared, so
            // pOut must start zeroed for the result to be a pure dilation.
            for (int y = 0; y < ySize; y++)
            {
                for (int x = 0; x < xSize; x++)
                {
                    if (pData[y * xSize + x] != 0)
                    {
                        //8 연결까지 채움
                        if (y > 0)
                        {
                            if (x < xSize - 1)
                            {
                                pOutData[(y - 1) * xSize + x + 1] = 255;
                            }

                            pOutData[(y - 1) * xSize + x] = 255;

                            if (x > 0)
                            {
                                pOutData[(y - 1) * xSize + x - 1] = 255;
                            }
                        }

                        if (x < xSize - 1)
                        {
                            pOutData[y * xSize + x + 1] = 255;
                        }

                        pOutData[y * xSize + x] = 255;

                        if (x > 0)
                        {
                            pOutData[y * xSize + x - 1] = 255;
                        }

                        if (y < ySize - 1)
                        {
                            if (x < xSize - 1)
                            {
                                pOutData[(y + 1) * xSize + x + 1] = 255;
                            }

                            pOutData[(y + 1) * xSize + x] = 255;

                            if (x > 0)
                            {
                                pOutData[(y + 1) * xSize + x - 1] = 255;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// op, where single pixel hole would be removed from window, which are generates by threshoding.
        /// </summary>
        public static void RemoveSinglePixelHole(byte[] pData, int xSize, int ySize)
        {
            // Fills a background pixel when all of its 4-neighbours inside the grid are set. At
            // the image edge, fewer neighbours are checked, so an edge gap surrounded by
            // foreground inside the image is filled too.
            for (int y = 0; y < ySize; y++)
            {
                for (int x = 0; x < xSize; x++)
                {
                    if (pData[y * xSize + x] == 0)
                    {
                        // With a 0/255 mask, the AND stays 0xFF only when every checked neighbour
                        // is 255. This works in place, so a filled pixel counts as set for pixels
                        // that come after it.
                        byte Temp = 0xFF;
                        if (y > 0)
                        {
                            Temp &= pData[(y - 1) * xSize + x];
                        }

                        if (x < xSize - 1)
                        {
                            Temp &= pData[y * xSize + x + 1];
                        }

                        if (x > 0)
                        {
                            Temp &= pData[y * xSize + x - 1];
                        }

                        if (y < ySize - 1)
                        {
                            Temp &= pData[(y + 1) * xSize + x];
                        }

                        if (Temp != 0)
                        {
                            pData[y * xSize + x] = 0xFF;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// in this function, the connected regions of a given map get a common label each.
        /// </summary>
        public static void RegionLabelling(byte[] pData, int xSize, int ySize, int option)
        {
            // Two-pass labelling. The first pass gives provisional labels and records pairs of
            // labels that touch. The pairs are then merged into sets, and each set is rewritten to
            // its smallest label.
            List<KeyValuePair<int, int>> ConnectionList = new List<KeyValuePair<int, int>>();
            List<Dictionary<int, object>> LinkedList = new List<Dictionary<int, object>>();
            // Provisional labels start at 60 and step by 10: 60, 70, up to 250. The byte cast
            // wraps after that, so the 21st label becomes 260 → 4.
            int init_red_val = 50;
            int threshold = 10;

            for (int y = 0; y < ySize; y++)
            {
                for (int x = 0; x < xSize; x++)
                {
                    // Only 255 means unlabelled foreground. Neighbours that are 0 or 255 are
                    // skipped as label sources.
                    if (pData[y * xSize + x] != 0)
                    {
                        // do labelling
                        int TopY = y > 0 ? (y - 1) : 0;
                        int TopX = x > 0 ? (x - 1) : 0;
                        // EndX is only read when x < xSize - 1, so the xSize fallback is never
                        // used as an index.
                        int EndX = x < xSize - 1 ? (x + 1) : xSize;

                        switch (option)
                        {
                            case Connect4:
                                byte[] labels = new byte[2];
                                labels[0] = y > 0 ? pData[TopY * xSize + x] : (byte)0;
                                labels[1] = x > 0 ? pData[y * xSize + TopX] : (byte)0;

                                Dictionary<int, object> SameList = new Dictionary<int, object>();

                                for (int i = 0; i < 2; i++)
                                {
                                    // When both neighbours carry labels, the last one found is
                                    // written. Their equality is recorded below for the merge
                                    // pass.
                                    if (labels[i] != 0 && 255 != labels[i])
                                    {
                                        pData[y * xSize + x] = labels[i];
                                        if (!SameList.ContainsKey(labels[i]))
                                            SameList.Add(labels[i], null);

                                    }
                                }

                                if (SameList.Count == 0)
                                {
                                    pData[y * xSize + x] = (byte)(init_red_val += threshold);
                                }
                                else
                                    if (SameList.Count > 1)
                                {
                                    foreach (int key1 in SameList.Keys)
                                    {
                                        foreach (int key2 in SameList.Keys)
                                        {
                                            if (key2 > key1)
                                            {
                                                ConnectionList.Add(new KeyValuePair<int, int>(key1, key2));
                                            }
                                        }
                                    }
                                }
                                break;

                            case Connect8:
                                byte[] labels8 = new byte[4];
                                labels8[0] = y > 0 ? pData[TopY * xSize + x] : (byte)0;
                                labels8[1] = y > 0 && x > 0 ? pData[TopY * xSize + TopX] : (byte)0;
                                labels8[2] = x > 0 ? pData[y * xSize + TopX] : (byte)0;
                                labels8[3] = y > 0 && x < xSize - 1 ? pData[TopY * xSize + EndX] : (byte)0;

                                Dictionary<int, object> SameList8 = new Dictionary<int, object>();

                                for (int i = 0; i < 4; i++)
                                {
                                    if (labels8[i] != 0 && 255 != labels8[i])
                                    {
                                        pData[y * xSize + x] = labels8[i];
                                        if (!SameList8.ContainsKey(labels8[i]))
                                            SameList8.Add(labels8[i], null);
                                    }
                                }

                                if (SameList8.Count == 0)
                                {
                                    pData[y * xSize + x] = (byte)(init_red_val += threshold);
                                }
                                else
                                    if (SameList8.Count > 1)
                                {
                                    foreach (int key1 in SameList8.Keys)
                                    {
                                        foreach (int key2 in SameList8.Keys)
                                        {
                                            if (key2 > key1)
                                            {
                                                ConnectionList.Add(new KeyValuePair<int, int>(key1, key2));
                                            }
                                        }
                                    }
                                }

                                break;
                        }
                    }
                }
            }

            foreach (KeyValuePair<int, int> Pair in ConnectionList)
            {
                int target1 = Pair.Key;
                int target2 = Pair.Value;

                List<int> list1 = new List<int>();
                List<int> list2 = new List<int>();

                // The index is a byte, so it wraps past 255 sets. With labels limited to byte
                // values, far fewer sets can exist.
                for (byte j = 0; j < LinkedList.Count; j++)
                {
                    Dictionary<int, object> link = LinkedList[j];
                    if (link.ContainsKey(target1))
                        list1.Add(j);

                    if (link.ContainsKey(target2))
                        list2.Add(j);
                }

                if (list1.Count == 0 && list2.Count == 0)
                {
                    Dictionary<int, object> newLink = new Dictionary<int, object>();
                    newLink.Add(target1, null);
                    newLink.Add(target2, null);

                    LinkedList.Add(newLink);
                }
                else if (list1.Count != 0 && list2.Count == 0)
                {
                    // Only the first set holding a label is extended. Sets are merged whenever
                    // both labels are already present, so a label is expected to sit in one set.
                    Dictionary<int, object> link1 = LinkedList[list1[0]];
                    if (!link1.ContainsKey(target1))
                        link1.Add(target1, null);

                    if (!link1.ContainsKey(target2))
                        link1.Add(target2, null);

                }
                else if (list1.Count == 0 && list2.Count != 0)
                {
                    Dictionary<int, object> link2 = LinkedList[list2[0]];
                    if (!link2.ContainsKey(target1))
                        link2.Add(target1, null);

                    if (!link2.ContainsKey(target2))
                        link2.Add(target2, null);
                }
                else if (list1.Count > 0 && list2.Count > 0)
                {
                    // Both labels are already known. If they sit in different sets, the second set
                    // is folded into the first and removed.
                    if (list1[0] != list2[0])
                    {
                        Dictionary<int, object> link1 = LinkedList[list1[0]];
                        Dictionary<int, object> link2 = LinkedList[list2[0]];

                        foreach (int AddKey in link2.Keys)
                        {
                            if (!link1.ContainsKey(AddKey))
                            {
                                link1.Add(AddKey, null);
                            }
                        }
                        LinkedList.Remove(link2);
                    }
                }
            }

            // Each set is applied with a full scan of the grid, rewriting all of its labels to the
            // smallest one. Labels not in any set stay as they are.
            while (LinkedList.Count > 0)
            {
                Dictionary<int, object> link = LinkedList[LinkedList.Count - 1];
                List<int> list = new List<int>();

                foreach (int key in link.Keys)
                    list.Add(key);

                list.Sort();

                for (int y = 0; y < ySize; y++)
                {
                    for (int x = 0; x < xSize; x++)
                    {
                        int Value = pData[y * xSize + x];
                        if (link.ContainsKey(Value))
                        {
                            pData[y * xSize + x] = (byte)list[0];
                        }
                    }
                }
                LinkedList.RemoveAt(LinkedList.Count - 1);
            }
        }

        /// <summary>
        /// the borders of the labelled blobs are traced, and the points of each traced line are saved as a closed roi.
        /// </summary>
        public static List<List<Point>> BorderTracing(byte[] pData, byte[] pOut, int xSize, int ySize, int option)
        {
            // Traces one outline per outer border and per inner hole border. Each outline is a
            // list of pixel coordinates that trace around the region. pOut marks traced pixels as
            // 255 and must start zeroed.
            List<Point> ROI = new List<Point>();
            List<List<Point>> ROI_List = new List<List<Point>>();
            List<int> id_list = new List<int>();

            int target_id = 0;
            Point StartPoint = new Point(0, 0);
            Point CurPoint = new Point(0, 0);
            // Directions for 4-connectivity are 0 right, 1 up, 2 left, 3 down. For 8-connectivity,
            // 0 is right and each step turns 45° counterclockwise, so 7 is down-right.
            int dir = option == Connect4 ? 3 : 7;

            for (int y = 0; y < ySize; y++)
            {
                for (int x = 0; x < xSize; x++)
                {
                    // In raster order, the first pixel seen with a new label is that region's
                    // top-left pixel. Tracing its outer border starts there.
                    byte id = pData[y * xSize + x];
                    if (id != 0)
                    {
                        // 이전에 찾지 않은 id 임
                        if (!id_list.Contains(id))
                        {
                            CurPoint = new Point(x, y);
                            StartPoint = CurPoint;
                            ROI.Clear();
                            ROI.Add(StartPoint);

                            target_id = id;
                            dir = option == Connect4 ? 3 : 7;
                        }
                        // 같은 id 임
                        else
                        {
                            // Pixels already on a traced outline are skipped. This stops the same
                            // border from being traced again.
                            if (pOut[y * xSize + x] != 0)
                            {
                                continue;
                            }
                            
                            // 단일 픽셀 OBJECT일 수 있음.

                            byte[] vals_4con = new byte[4];
                            // Outside the grid counts as 255, not background. A pixel on the image
                            // edge therefore only starts a new trace when it touches a real 0
                            // pixel, which marks a hole border.
                            vals_4con[0] = x < xSize - 1 ? pData[y * xSize + x + 1] : (byte)255;
                            vals_4con[1] = y > 0 ? pData[(y - 1) * xSize + x] : (byte)255;
                            vals_4con[2] = x > 0 ? pData[y * xSize + x - 1] : (byte)255;
                            vals_4con[3] = y < ySize - 1 ? pData[(y + 1) * xSize + x] : (byte)255;
                            bool bFound_4 = false;
                            for (byte i = 0; i < 4; i++)
                            {
                                if (vals_4con[i] == 0)
                                {
                                    bFound_4 = true;
                                    // The start direction depends on which side the background
                                    // lies, so the search below begins just past the background
                                    // neighbour.
                                    switch (i)
                                    {
                                        case 0:
                                            dir = 2;
                                            break;
                                        case 1:
                                            dir = 4;
                                            break;
                                        case 2:
                                            dir = 6;
                                            break;
                                        case 3:
                                            dir = 0;
                                            break;
                                    }
                                    CurPoint = new Point(x, y);

                                    StartPoint = CurPoint;
                                    ROI.Clear();
                                    ROI.Add(StartPoint);
                                    target_id = id;

                                    break;
                                }
                            }

                            if (!bFound_4)
                                continue;
                        }

                        // A single isolated pixel finds no neighbour on the first pass and stops.
                        // The removal after the loop then leaves its outline empty.
                        bool loopBreak = false;
                        do
                        {
                            StartPoint = CurPoint;
                            int nStartX = (int)StartPoint.X;
                            int nStartY = (int)StartPoint.Y;

                            int TopX = nStartX > 0 ? (nStartX - 1) : 0;
                            int TopY = nStartY > 0 ? (nStartY - 1) : 0;
                            int EndX = nStartX < xSize - 1 ? (nStartX + 1) : xSize;
                            int EndY = nStartY < ySize - 1 ? (nStartY + 1) : ySize;

                            switch (option)
                            {
                                case Connect4:
                                    byte[] vals = new byte[4];
                                    // Neighbours outside the grid read as 0, which never matches
                                    // target_id.
                                    vals[0] = nStartX < xSize - 1 ? pData[nStartY * xSize + EndX] : (byte)0;
                                    vals[1] = nStartY > 0 ? pData[TopY * xSize + nStartX] : (byte)0;
                                    vals[2] = nStartX > 0 ? pData[nStartY * xSize + TopX] : (byte)0;
                                    vals[3] = nStartY < ySize - 1 ? pData[EndY * xSize + nStartX] : (byte)0;

                                    bool bFound = false;
                                    // The search begins one step clockwise from the last move, at
                                    // (dir + 3) % 4, and then sweeps counterclockwise. This keeps
                                    // the trace hugging the border. Example: after moving up (1),
                                    // it checks right (0) first.
                                    int start_dir = (byte)(dir + 3) % 4;
                                    for (int i = 0; i < 4; i++)
                                    {
                                        start_dir %= 4;
                                        if (vals[start_dir] == target_id)
                                        {
                                            bFound = true;
                                            switch (start_dir)
                                            {
                                                case 0:
                                                    ROI.Add(new Point(EndX, nStartY));
                                                    break;
                                                case 1:
                                                    ROI.Add(new Point(nStartX, TopY));
                                                    break;
                                                case 2:
                                                    ROI.Add(new Point(TopX, nStartY));
                                                    break;
                                                case 3:
                                                    ROI.Add(new Point(nStartX, EndY));
                                                    break;
                                            }

                                            Point pp = ROI[ROI.Count - 1];
                                            CurPoint = pp;
                                            dir = start_dir;
                                            break;
                                        }
                                        else
                                            start_dir++;
                                    }
                                    if (!bFound)
                                    { 
                                        loopBreak = true; 
                                    }

                                    break;
                                case Connect8:
                                    byte[] vals8 = new byte[8];
                                    vals8[0] = nStartX < xSize - 1 ? pData[nStartY * xSize + EndX] : (byte)0;
                                    vals8[1] = nStartX < xSize - 1 && nStartY > 0 ? pData[TopY * xSize + EndX] : (byte)0;
                                    vals8[2] = nStartY > 0 ? pData[TopY * xSize + nStartX] : (byte)0;
                                    vals8[3] = nStartX > 0 && nStartY > 0 ? pData[TopY * xSize + TopX] : (byte)0;
                                    vals8[4] = nStartX > 0 ? pData[nStartY * xSize + TopX] : (byte)0;
                                    vals8[5] = nStartX > 0 && nStartY < ySize - 1 ? pData[EndY * xSize + TopX] : (byte)0;
                                    vals8[6] = nStartY < ySize - 1 ? pData[EndY * xSize + nStartX] : (byte)0;
                                    vals8[7] = nStartX < xSize - 1 && nStartY < ySize - 1 ? pData[EndY * xSize + EndX] : (byte)0;
                                    
                                    // Moore tracing: after a diagonal move (odd dir), the search
                                    // begins two steps back, and after a straight move, one step
                                    // back. Example: dir 2 (up) begins at 1 (up-right).
                                    int start_dir_8 = (byte)((dir % 2) != 0 ? (dir + 6) % 8 : (dir + 7) % 8);
                                    bool bFoundHere = false;
                                    for (int i = 0; i < 8; i++)
                                    {
                                        start_dir_8 %= 8;
                                        if (vals8[start_dir_8] == target_id)
                                        {
                                            bFoundHere = true;
                                            switch (start_dir_8)
                                            {
                                                case 0:
                                                    ROI.Add(new Point(EndX, nStartY));
                                                    break;
                                                case 1:
                                                    ROI.Add(new Point(EndX, TopY));
                                                    break;
                                                case 2:
                                                    ROI.Add(new Point(nStartX, TopY));
                                                    break;
                                                case 3:
                                                    ROI.Add(new Point(TopX, TopY));
                                                    break;
                                                case 4:
                                                    ROI.Add(new Point(TopX, nStartY));
                                                    break;
                                                case 5:
                                                    ROI.Add(new Point(TopX, EndY));
                                                    break;
                                                case 6:
                                                    ROI.Add(new Point(nStartX, EndY));
                                                    break;
                                                case 7:
                                                    ROI.Add(new Point(EndX, EndY));
                                                    break;
                                            }
                                            Point pp = ROI[ROI.Count - 1];
                                            CurPoint = pp;
                                            dir = start_dir_8;
                                            break;
                                        }
                                        else
                                            start_dir_8++;
                                    }
                                    if (!bFoundHere)
                                    {
                                        loopBreak = true;
                                        // continue jumps to the loop condition, where loopBreak
                                        // ends the trace.
                                        continue;
                                    }
                                        
                                    break;
                            }
                        } while (!loopBreak && (ROI.Count < 3 || (StartPoint != ROI[0] && CurPoint != ROI[1])));

                        // The last point added repeats an earlier point on the closed outline, so
                        // it is dropped.
                        ROI.RemoveAt(ROI.Count - 1);

                        List<Point> pRoi = new List<Point>();
                        // A copy is stored because ROI is cleared and reused for the next outline.
                        pRoi.AddRange(ROI);
                        ROI_List.Add(pRoi);

                        for (int i = 0; i < ROI.Count; i++)
                        {
                            Point p = ROI[i];
                            int px = (int)p.X;
                            int py = (int)ROI[i].Y;
                            pOut[py * xSize + px] = 255;
                        }

                        // The label is recorded so that later pixels of the same region only start
                        // traces on unmarked hole borders.
                        id_list.Add(target_id);
                        CurPoint = new Point(0, 0);
                    }
                }
            }
            return ROI_List;
        }
    }
}
