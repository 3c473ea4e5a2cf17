// Stand-in for Microsoft.WindowsCE.Forms.SystemSettings of the .NET Compact Framework, with only the
// member this program calls: it holds the screen orientation (the Windows Forms ScreenOrientation
// enum) and turns no screen.
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public static class SystemSettings
    {
        private static ScreenOrientation _screenOrientation = ScreenOrientation.Angle0;

        /// <summary>
        /// The orientation last set; Angle0 until then.
        /// </summary>
        public static ScreenOrientation ScreenOrientation
        {
            get { return _screenOrientation; }
            set { _screenOrientation = value; }
        }
    }
}
