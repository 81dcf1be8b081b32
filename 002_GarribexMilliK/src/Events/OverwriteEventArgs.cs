using System;

namespace Garribex.MilliK.Events
{
  /// <summary>
  /// Class to represent an overwrite event raised by a file operation
  /// </summary>
  public class OverwriteEventArgs : EventArgs
  {
    #region Construction and destruction
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="name">The name of the file being overwritten</param>
    /// <param name="action">The default action to take</param>
    public OverwriteEventArgs(string name, OverwriteAction action)
    {
      // The action passed here is only a default, because the Action setter lets an event handler
      // replace it. Name has no setter.
      this.name = name;
      this.action = action;
    }
    #endregion

    #region Public interfaces
    /// <summary>
    /// Gets the name of the file being overwritten
    /// </summary>
    public string Name
    {
      get { return this.name; }
    }

    /// <summary>
    /// Gets or sets the overwrite action
    /// </summary>
    public OverwriteAction Action
    {
      get { return this.action; }
      set { this.action = value; }
    }
    #endregion

    #region Private data
    /// <summary>
    /// The name of the file being overwritten
    /// </summary>
    public string name;
    /// <summary>
    /// The default action
    /// </summary>
    private OverwriteAction action;
    #endregion
  }
}
