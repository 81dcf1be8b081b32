namespace Garribex.MilliK.Events
{
    /// <summary>
    /// Answer state when files would be overwritten.
    /// </summary>
    public enum OverwriteAction
    {
        OverwriteNone,            //No overwrite in progress
        NoOverwriteOnce,          //No current overwrite only
        OverwriteOnce,            //Overwrite current only
        OverwriteAll              //Overwrite all remaining files
    }
}
