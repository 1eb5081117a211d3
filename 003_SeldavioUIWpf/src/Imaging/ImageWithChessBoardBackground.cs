/*
 * Shows an image over a chessboard pattern, so transparent areas show up as a checkered
 * background. It forwards Source, Stretch and the init calls to the inner Image.
 */
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.WorkInProgress;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Seldavio.UI.Wpf.Imaging
{
    [Simplify("Se notering på ChessBoardBackground")]
    public sealed class ImageWithChessBoardBackground : Grid
    {
        private readonly Image innerImage;
        public ImageWithChessBoardBackground()
        {
            // One star row and one star column make a single cell that fills the grid, so both
            // children take up the same area.
            RowDefinitions.Add(new() { Height = new(1, GridUnitType.Star) });
            ColumnDefinitions.Add(new() { Width = new(1, GridUnitType.Star) });
            this.AddElement(new ChessBoardBackground(), 0, 0);
            // The image is added after the background, which puts it on top of the chessboard.
            this.innerImage = this.AddElement(new Image(), 0, 0);
        }

        public ImageSource? Source
        {
            get => innerImage.Source;
            set => innerImage.Source = value;
        }

        /// <summary>
        /// Initialization batches the inner Image's property changes, not the grid's.
        /// </summary>
        public void BeginInit() => innerImage.BeginInit();

        public void EndInit() => innerImage.EndInit();

        public Stretch Stretch
        {
            get => innerImage.Stretch;
            set => innerImage.Stretch = value;
        }
    }
}
