namespace Facebook.Unity
{
  /// <summary>
  /// Resulting delegate that is invoked through the Facebook SDK.
  /// </summary>
  /// <param name="result">Result.</param>
  public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
