/*
 * Static helpers that turn node-number text into integer lists and back, and that hand out display
 * colors from a fixed 20-entry palette. The palette is parsed from HexColors once, on first
 * access, and then cached. GetNextColor steps a shared static index through it and wraps back to
 * the start. ResetColorScale makes the next call return the first color again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace WeldeFen.Base.Misc
{
    public static class Helper
    {
        /// <summary>
        /// Converts a string (e.g. "1-5, 7,92-110, 111") and returns a list of integers
        /// </summary>
        /// <param name="nodeList"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool ConvertStringToList(string nodeList, out List<int> list)
        {
            // The out list is always created, so null input yields an empty list and counts as
            // success.
            list = new List<int>();
            if (nodeList == null)
                return true;
            try
            {
                string[] parts = nodeList.Split(',');
                int lower;
                int upper;
                // Each comma-separated part is either a single number or an inclusive range a-b in
                // either order: "1-3, 7" gives 1, 2, 3, 7 and "5-3" gives 3, 4, 5. int.Parse
                // accepts the spaces around parts, and duplicates are kept.
                foreach (string part in parts)
                {
                    // '-' always splits, so a negative number leaves an empty left piece that
                    // fails to parse. Three or more pieces, as in "1-2-3", take the else branch
                    // and only the first piece is parsed.
                    string[] rangeParts = part.Split('-');
                    if (rangeParts.Length == 2)
                    {
                        lower = (int.Parse(rangeParts[0]) < int.Parse(rangeParts[1])) ? int.Parse(rangeParts[0]) : int.Parse(rangeParts[1]);
                        upper = (int.Parse(rangeParts[0]) < int.Parse(rangeParts[1])) ? int.Parse(rangeParts[1]) : int.Parse(rangeParts[0]);
                        for (int i = lower; i <= upper; i++)
                            list.Add(i);
                    }
                    else
                    {

                        list.Add(int.Parse(rangeParts[0]));
                    }
                }
            }
            catch
            {
                // Any parse failure, including an empty string, returns false. Numbers added
                // before the failing part stay in the list.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Converts a list of integers into a string (e.g. "1,2,3,4,6,8,9,10,31")
        /// </summary>
        /// <param name="list"></param>
        /// <param name="nodeList"></param>
        /// <returns></returns>
        public static bool ConvertListToString(List<int> list, out string nodeList)
        {
            // Writes a plain comma list with no ranges or spaces, so [1, 2, 3] gives "1,2,3". Null
            // gives false with an empty string, and an empty list gives true with an empty string.
            nodeList = "";
            if (list == null)
                return false;
            try
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0)
                        nodeList += ",";
                    nodeList += list[i].ToString();
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        private static string[] _hexColors = { "#f44336","#e81e63", "#9c27b0", "#673ab7", "#3f51b5", "#2196f3", "#03a9f4", "#00bcd4", "#009688", "#4caf50", "#8bc34a", "#cddc39", "#ffeb3b", "#ffc107", "#ff9800", "#ff5722", "#795548", "#9e9e9e", "#607d8b", "#000000" };
        public static string[] HexColors { get => _hexColors; }
        private static Color[] _colorPallette;
        public static Color[] ColorPallette
        {
            get
            {
                // Built on first access only; later calls return the same array.
                if (_colorPallette == null)
                {
                    var colors = new List<Color>();
                    for (int i = 0; i < HexColors.Length; i++)
                    {
                        colors.Add(ColorTranslator.FromHtml(HexColors[i]));
                    }
                    _colorPallette = colors.ToArray();
                }
                return _colorPallette;
            }
        }

        /// <summary>
        /// Starts at -1 so that the first GetNextColor call returns entry 0.
        /// </summary>
        private static int _currentColorIndex = -1;

        public static Color GetNextColor()
        {
            _currentColorIndex++;
            // After the 20th color the index wraps back to 0.
            if (_currentColorIndex >= _hexColors.Length)
                _currentColorIndex = 0;
            return ColorPallette[_currentColorIndex];
        }

        public static void ResetColorScale()
        {
            _currentColorIndex = -1;
        }
    }
}
