/*
 * HTTP verbs for Facebook SDK requests: GET, POST and DELETE.
 */
namespace Facebook.Unity
{
  /// <summary>
  /// Http method types.
  /// </summary>
  public enum HttpMethod
  {
    GET,
    POST,
    DELETE,
  }
}
