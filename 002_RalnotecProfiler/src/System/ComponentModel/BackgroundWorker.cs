using System;
using System.ComponentModel;

namespace System.ComponentModel
{
    /// <summary>
    /// Carries the outcome of a background operation: its result, any error, and whether it was
    /// cancelled.
    /// </summary>
    public class RunWorkerCompletedEventArgs : EventArgs
    {
        readonly bool mCancelled;
        readonly Exception mError;
        readonly Object mResult;

        public RunWorkerCompletedEventArgs(Object aResult, Exception aError, bool aCancelled)
        {
            mResult    = aResult;
            mError     = aError;
            mCancelled = aCancelled;
        }
        public Object Result {
            get { return mResult; }
        }
        public bool Cancelled {
            get { return mCancelled; }
        }
        public Exception Error {
            get { return mError; }
        }
    }

    public class ProgressChangedEventArgs : EventArgs
    {
        readonly int mProgressPercent;
        readonly Object mUserState;

        public ProgressChangedEventArgs(int aProgressPercent, Object aUserState)
        {
            mProgressPercent = aProgressPercent;
            mUserState = aUserState;
        }
        public int ProgressPercentage {
            get { return mProgressPercent; }
        }
        public Object UserState { get { return mUserState; } }
    }

       
    /// <summary>
    /// Cancel comes from CancelEventArgs. Result is settable so the work handler can hand back a
    /// value.
    /// </summary>
    public class DoWorkEventArgs : CancelEventArgs
    {
        readonly Object mArgument;

        public DoWorkEventArgs(Object aArgument)
        {
            mArgument = aArgument;
        }
        public Object Argument { get { return mArgument; } }
        public Object Result { get; set; }
    }
}
