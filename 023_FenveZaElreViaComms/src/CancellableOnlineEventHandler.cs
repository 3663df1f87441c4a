namespace FenveZa.ElreVia.Comms
{
  using _3S.ElreVia.Core.Online;

  /// <summary>
  /// Due to the way this application handles forwarding and connection, we need to be able to cancel the online event through our own plugin.
  /// </summary>
  /// <param name="sender">The object that fired the event.</param>
  /// <param name="e">Event data.</param>
  public delegate void CancellableOnlineEventHandler(object sender, OnlineCancelEventArgs e);
}
