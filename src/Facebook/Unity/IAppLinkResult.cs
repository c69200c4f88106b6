namespace Facebook.Unity
{
  using System.Collections.Generic;

  /// <summary>
  /// Result of an app link operation.
  /// </summary>
  public interface IAppLinkResult : IResult
  {
    /// <summary>
    /// Gets the deferred url.
    /// </summary>
    /// <value>The url.</value>
    string Url { get; }

    /// <summary>
    /// Gets the target url.
    /// </summary>
    /// <value>The target url.</value>
    string TargetUrl { get; }

    /// <summary>
    /// Gets the referer information.
    /// </summary>
    /// <value>The referer.</value>
    string Ref { get; }

    /// <summary>
    /// Gets the extras.
    /// </summary>
    /// <value>The extras.</value>
    IDictionary<string, object> Extras { get; }
  }
}
