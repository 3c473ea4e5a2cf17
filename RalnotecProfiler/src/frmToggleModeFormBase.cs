/*
 * Lets a form cycle through a fixed set of display modes when the user taps. The constructor fills
 * _AllowedDisplayModes with four modes, and that order is the cycle order. A tap goes to
 * NextDisplayModeClicked, which plays the tap sound through _frmMain and then calls
 * SwitchDisplayMode. SwitchDisplayMode asks GetNextMode for the mode after _displayMode and passes
 * it to SetDisplayMode. Nothing here assigns _displayMode, so a derived form's SetDisplayMode has
 * to store the mode for the next tap to move on.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralnotec.Profiler.DAL;


namespace Ralnotec.Profiler
{
    public class frmToggleModeFormBase : Form
    {
        /// <summary>
        /// The constructor never adds max, so GetNextMode cannot return it.
        /// </summary>
        protected enum eDisplayMode
        {
            TextBasic = 0,
            TextAdvanced = 1,
            Chart = 2,
            Radial = 3,
            max = 4,
        }

        protected frmMain _frmMain;
        protected IShowForm _originatingForm;
        protected DeviceRecording _deviceRecording;
        protected eDisplayMode _displayMode;
        protected List<eDisplayMode> _AllowedDisplayModes;
        

        protected void NextDisplayModeClicked()
        {
            // _frmMain is dereferenced without a null check, so it must be assigned before the
            // first tap.
            _frmMain.PlayTapSound();
            this.SwitchDisplayMode();
        }

        protected void SwitchDisplayMode()
        {
            eDisplayMode newMode = this.GetNextMode(_displayMode);
            this.SetDisplayMode(newMode);
        }

        /// <summary>
        /// Cycles through _AllowedDisplayModes in list order and wraps from the last entry back to
        /// the first. A mode missing from the list has IndexOf -1, so it moves to the first entry.
        /// Radial is passed over while IsRadialModeAllowed says no.
        /// </summary>
        protected eDisplayMode GetNextMode(eDisplayMode currMode)
        {
            eDisplayMode nextMode;

            int indexOfCurrMode = _AllowedDisplayModes.IndexOf(currMode);
            indexOfCurrMode++;
            // With the four default entries, Chart at index 2 becomes 3, which is Radial. If
            // Radial is refused, the recursive call turns 3 into 4 % 4 = 0 and returns TextBasic.
            indexOfCurrMode %= _AllowedDisplayModes.Count;

            nextMode = _AllowedDisplayModes[indexOfCurrMode];
            if (nextMode == eDisplayMode.Radial && !IsRadialModeAllowed())
                nextMode = GetNextMode(nextMode);
            
            return nextMode;
        }


        public frmToggleModeFormBase()
        {
            List<eDisplayMode> retval = new List<eDisplayMode>();
            retval.Add(eDisplayMode.TextBasic);
            retval.Add(eDisplayMode.TextAdvanced);
            retval.Add(eDisplayMode.Chart);
            retval.Add(eDisplayMode.Radial);
            _AllowedDisplayModes = retval;
        }

        protected virtual bool IsRadialModeAllowed()
        {
            return false;
        }

        protected virtual void SetDisplayMode(eDisplayMode mode)
        {            

        }

        protected virtual void ResetDisplay()
        {
        }

    }
}
