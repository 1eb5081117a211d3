/*
 * A status that counts as disposed once its timeout has passed, 3000 ms by default, so the status
 * service drops it from its stack on a later update.
 */
namespace Seldavio.UI.Wpf.ClientStatus;

using System;
using Seldavio.Document.Model;
using Seldavio.Toolbox;

public sealed class ShortLivedStatusUpdate : IClientStatus
{
  public ShortLivedStatusUpdate(
    TString text,
    SeldavioDocument.DocumentHandle handle,
    int millisecondsTimeout = 3000)
  {
    this.text = text;
    this.handle = handle;
    this.disposedAt = DateTime.Now.AddMilliseconds(millisecondsTimeout);
  }

  private readonly TString text;
  private readonly SeldavioDocument.DocumentHandle handle;
  private readonly DateTime disposedAt;

  SeldavioDocument.DocumentHandle IClientStatus.Handle => handle;

  /// <summary>
  /// Checked against the current local time on each read.
  /// </summary>
  bool IClientStatus.IsDisposed => disposedAt < DateTime.Now;

  TString IClientStatus.Text => text;
}
