/*
 * Converts the application's CursorKind values to WinForms Cursor objects through a static table
 * that the static constructor fills once. Most kinds map to built-in Cursors members, while the
 * two grab kinds load .cur files embedded in this assembly. Each call returns the shared instance
 * from the table, and a kind missing from it falls back to Cursors.Default.
 */
using System.Windows.Forms;

namespace Visualization.Drawing.TwoD.WinFormsGui
{
    public static class CursorConverter
    {
        /// <summary>
        /// Shared by all callers; the Cursor objects in it are created once and are not disposed
        /// here.
        /// </summary>
        static readonly MapDictionary<CursorKind, Cursor> cursorMap;

        /// <summary>
        /// Checks ContainsKey first, so an unmapped kind yields Cursors.Default instead of reaching
        /// the indexer.
        /// </summary>
        public static Cursor ToCursor(CursorKind cursorInfo)
        {
            if (!cursorMap.ContainsKey(cursorInfo))
            {
                return Cursors.Default;
            }

            return cursorMap[cursorInfo];
        }

        /// <summary>
        /// Runs before the first ToCursor call. If loading either embedded cursor fails, the
        /// exception surfaces as a TypeInitializationException, and the class stays unusable for
        /// the rest of the process.
        /// </summary>
        static CursorConverter()
        {
            var dictionary = new MapDictionary<CursorKind, Cursor>();
            
            dictionary.Add(CursorKind.CursorAppStarting, Cursors.AppStarting);
            dictionary.Add(CursorKind.CursorArrow, Cursors.Arrow);
            dictionary.Add(CursorKind.CursorCross, Cursors.Cross);
            dictionary.Add(CursorKind.CursorHand, Cursors.Hand);
            dictionary.Add(CursorKind.CursorHelp, Cursors.Help);
            dictionary.Add(CursorKind.CursorHSplit, Cursors.HSplit);
            dictionary.Add(CursorKind.CursorIBeam, Cursors.IBeam);
            dictionary.Add(CursorKind.CursorNo, Cursors.No);
            dictionary.Add(CursorKind.CursorNoMove2D, Cursors.NoMove2D);
            dictionary.Add(CursorKind.CursorNoMoveHoriz, Cursors.NoMoveHoriz);
            dictionary.Add(CursorKind.CursorNoMoveVert, Cursors.NoMoveVert);
            dictionary.Add(CursorKind.CursorPanEast, Cursors.PanEast);
            dictionary.Add(CursorKind.CursorPanNE, Cursors.PanNE);
            dictionary.Add(CursorKind.CursorPanNorth, Cursors.PanNorth);
            dictionary.Add(CursorKind.CursorPanNW, Cursors.PanNW);
            dictionary.Add(CursorKind.CursorPanSE, Cursors.PanSE);
            dictionary.Add(CursorKind.CursorPanSouth, Cursors.PanSouth);
            dictionary.Add(CursorKind.CursorPanSW, Cursors.PanSW);
            dictionary.Add(CursorKind.CursorPanWest, Cursors.PanWest);
            dictionary.Add(CursorKind.CursorSizeAll, Cursors.SizeAll);
            dictionary.Add(CursorKind.CursorSizeNESW, Cursors.SizeNESW);
            dictionary.Add(CursorKind.CursorSizeNS, Cursors.SizeNS);
            dictionary.Add(CursorKind.CursorSizeNWSE, Cursors.SizeNWSE);
            dictionary.Add(CursorKind.CursorSizeWE, Cursors.SizeWE);
            dictionary.Add(CursorKind.CursorUpArrow, Cursors.UpArrow);
            dictionary.Add(CursorKind.CursorVSplit, Cursors.VSplit);
            dictionary.Add(CursorKind.CursorWaitCursor, Cursors.WaitCursor);
            // Cursor(Type, string) looks the resource up in CursorConverter's assembly, qualified
            // by its namespace, so the files must be embedded as
            // Visualization.Drawing.TwoD.WinFormsGui.Resources.CursorHand.cur and
            // Visualization.Drawing.TwoD.WinFormsGui.Resources.CursorHandClosed.cur.
            dictionary.Add(CursorKind.CursorMoveGrab, new Cursor(typeof(CursorConverter), "Resources.CursorHand.cur"));
            dictionary.Add(CursorKind.CursorMoveGrabbed, new Cursor(typeof(CursorConverter), "Resources.CursorHandClosed.cur"));
            

            cursorMap = dictionary;
        }
    }
}
