/*
 * Holds a link with an id, title, URL and a flag for whether removal is allowed. Its setters raise
 * PropertyChanged only when a value really changes. It serves as a context menu item that is never
 * a separator.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Seldavio.UI.Wpf.Controls;

namespace Seldavio
{
  public class UserDataLink : INotifyPropertyChanged, IWpfContextMenuItem
  {
    private long id;
    private string title;
    private string url;
    private bool allowRemove = true;

    public UserDataLink()
    {
      Random rand = new Random();
      this.id = (long) ((double) rand.NextDouble() * (double) long.MaxValue);
      this.title = "";
      this.url = "http://";
    }

    /// <summary>
    /// allowRemove keeps its field default of true.
    /// </summary>
    public UserDataLink(long id, string title, string url)
    {
      this.id = id;
      this.title = title;
      this.url = url;
    }

    public UserDataLink(long id, string title, string url, bool allowRemove)
    {
      this.id = id;
      this.title = title;
      this.url = url;
      this.allowRemove = allowRemove;
    }

    /// <summary>
    /// Copies every value, including Id. The new instance has no PropertyChanged subscribers.
    /// </summary>
    public UserDataLink Copy()
    {
      return new UserDataLink(this.Id, this.Title, this.Url, this.AllowRemove);
    }

    public long Id
    {
      get => this.id;
      set
      {
        // Each setter returns early on an equal value, so bindings get no event for it. Strings
        // are compared by value.
        if (this.id == value)
          return;
        this.id = value;
        this.NotifyPropertyChanged(nameof (Id));
      }
    }

    public string Title
    {
      get => this.title;
      set
      {
        if (this.title == value)
          return;
        this.title = value;
        this.NotifyPropertyChanged(nameof (Title));
      }
    }

    public string Url
    {
      get => this.url;
      set
      {
        if (this.url == value)
          return;
        this.url = value;
        this.NotifyPropertyChanged(nameof (Url));
      }
    }

    public bool AllowRemove
    {
      get => this.allowRemove;
      set
      {
        if (this.allowRemove == value)
          return;
        this.allowRemove = value;
        this.NotifyPropertyChanged(nameof (AllowRemove));
      }
    }

    bool IWpfContextMenuItem.IsSeparator => false;

    public event PropertyChangedEventHandler PropertyChanged;

    private void NotifyPropertyChanged(string info)
    {
      // The handler is copied into a local first, so an unsubscribe between the null check and the
      // call cannot leave it null.
      PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
      if (propertyChanged == null)
        return;
      propertyChanged(this, new PropertyChangedEventArgs(info));
    }
  }
}
