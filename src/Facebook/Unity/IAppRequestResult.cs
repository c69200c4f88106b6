namespace Facebook.Unity
{
  using System.Collections.Generic;

  /// <summary>
  /// Result containing the results of an app request.
  /// </summary>
  public interface IAppRequestResult : IResult
  {
    /// <summary>
    /// Gets the request ID.
    /// </summary>
    /// <value>The ID.</value>
    string RequestID { get; }

    /// <summary>
    /// Gets the to.
    /// </summary>
    /// <value>To.</value>
    IEnumerable<string> To { get; }
  }
}
