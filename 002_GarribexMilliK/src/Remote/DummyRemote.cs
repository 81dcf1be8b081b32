namespace Garribex.MilliK.Remote
{
  /// <summary>
  /// Dummy class for the IRemote class
  /// </summary>
  public class DummyRemote : IRemote
  {
    #region Construction and destruction

    /// <summary>
    /// Default constructor
    /// </summary>
    public DummyRemote()
    {
    }
    #endregion

    #region Public interfaces
    /// <summary>
    /// Gets or sets whether the application is in remote mode
    /// </summary>
    public bool IsRemote { get; set; }

    /// <summary>
    /// Gets or sets the command for the next check
    /// </summary>
    public CommandDetails Command { get; set; }
    #endregion

    #region IRemote Members
    /// <summary>
    /// Gets whether the application is in remote mode
    /// </summary>
    /// <returns>True if commands are required remotely</returns>
    public bool GetIsRemote()
    {
      // IsRemote and Command are set directly through the properties, so remote mode is whatever
      // the caller last assigned.
      return this.IsRemote;
    }

    /// <summary>
    /// Resets the remote details to show that the app is local
    /// </summary>
    public void SetLocal()
    {
      // Only the flag is cleared, and any pending Command is left in place.
      this.IsRemote = false;
    }

    /// <summary>
    /// Gets whether there is a pending command
    /// </summary>
    /// <returns>True if a command is available</returns>
    public bool GetIsCommand()
    {
      // Nothing clears Command here, so GetCommand returns the same command on every check until
      // the property is set to null.
      return (this.Command != null);
    }

    /// <summary>
    /// Gets the first command in the pending list
    /// </summary>
    /// <returns>The command details</returns>
    public CommandDetails GetCommand()
    {
      return this.Command;
    }

    /// <summary>
    /// Sends a response back to the calling application
    /// </summary>
    /// <param name="response">The response to send</param>
    public void SetResponse(CommandDetails command, string response)
    {
      // Ignore
    }
    #endregion
  }
}
