/*
 * Works out a Category text from three integer dependency properties, S, F and P. Each change to
 * one of them calls OnSFPChanged. S equal to 1 always gives "1". Otherwise the four F/P pairs made
 * from 1 and 2 each map to one label. Any other combination leaves Category as it was. Category
 * has an empty change callback, so setting it only updates bindings.
 */
using Seldavio.UI.Wpf;
using System.Windows;
using System.Windows.Controls;

namespace Seldavio
{
  public partial class CategoryControl : UserControl
  {
    public CategoryControl()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// With the defaults of 0 for S, F and P, no rule matches, so Category keeps its default "-"
    /// until valid values arrive.
    /// </summary>
    public static readonly DependencyProperty SProperty = DependencyProperty.Register(nameof (S), typeof (int), typeof (CategoryControl), new PropertyMetadata(0, new PropertyChangedCallback(CategoryControl.OnSPropertyChanged)));
    public static readonly DependencyProperty FProperty = DependencyProperty.Register(nameof (F), typeof (int), typeof (CategoryControl), new PropertyMetadata(0, new PropertyChangedCallback(CategoryControl.OnFPropertyChanged)));
    public static readonly DependencyProperty PProperty = DependencyProperty.Register(nameof (P), typeof (int), typeof (CategoryControl), new PropertyMetadata(0, new PropertyChangedCallback(CategoryControl.OnPPropertyChanged)));
    public static readonly DependencyProperty CategoryProperty = DependencyProperty.Register(nameof (Category), typeof (string), typeof (CategoryControl), new PropertyMetadata("-", new PropertyChangedCallback(CategoryControl.OnCategoryPropertyChanged)));

    public int S
    {
      get => (int) this.GetValue(CategoryControl.SProperty);
      set => this.SetValue(CategoryControl.SProperty, value);
    }

    public int F
    {
      get => (int) this.GetValue(CategoryControl.FProperty);
      set => this.SetValue(CategoryControl.FProperty, value);
    }

    public int P
    {
      get => (int) this.GetValue(CategoryControl.PProperty);
      set => this.SetValue(CategoryControl.PProperty, value);
    }

    public string Category
    {
      get => (string) this.GetValue(CategoryControl.CategoryProperty);
      set => this.SetValue(CategoryControl.CategoryProperty, value);
    }

    /// <summary>
    /// The three callbacks are identical and only forward to the instance's recomputation.
    /// </summary>
    private static void OnSPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      CategoryControl categoryControl = o as CategoryControl;
      if (categoryControl == null)
        return;
      categoryControl.OnSFPChanged();
    }

    private static void OnFPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      CategoryControl categoryControl = o as CategoryControl;
      if (categoryControl == null)
        return;
      categoryControl.OnSFPChanged();
    }

    private static void OnPPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      CategoryControl categoryControl = o as CategoryControl;
      if (categoryControl == null)
        return;
      categoryControl.OnSFPChanged();
    }

    private static void OnCategoryPropertyChanged(
      DependencyObject o,
      DependencyPropertyChangedEventArgs e)
    {
    }

    /// <summary>
    /// Each property set recomputes separately, so setting S, F and P one after another can assign
    /// labels in between. Example: with S=0, F=1 and P=2, the result is "2-3". Setting S to 1 then
    /// gives "1" whatever F and P are.
    /// </summary>
    private void OnSFPChanged()
    {
      if (this.S == 1)
      {
        this.Category = "1";
      }
      else
      {
        if (this.F == 1 && this.P == 1)
        {
          this.Category = "1-2";
          return;
        }
        if (this.F == 1 && this.P == 2)
        {
          this.Category = "2-3";
          return;
        }
        if (this.F == 2 && this.P == 1)
        {
          this.Category = "3";
          return;
        }
        // F or P outside 1 and 2 reaches this check and returns, keeping the previous Category.
        if (this.F != 2 || this.P != 2)
          return;
        this.Category = "4";
      }
    }
  }
}
