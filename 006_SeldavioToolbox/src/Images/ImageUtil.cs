/*
 * Produces a grayscale copy of encoded image bytes: the data are decoded into a bitmap, every
 * pixel is rewritten, and the result is re-encoded in the input's own format.
 */
using System.Drawing;
using System.IO;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.Toolbox.Images
{
	public static class ImageUtil
	{
		public static byte[] MakeGrayScale(this byte[] imageData)
		{
			FixLater.Optimze("Check if 'using' is sufficient of if 'Dispose' is required");

			byte[] result;
			using (MemoryStream ms = new MemoryStream(imageData))
			{
				Bitmap input = new Bitmap(ms);
				Bitmap output = new Bitmap(input.Width, input.Height);
				for (int i = 0; i < output.Width; i++)
				{
					for (int j = 0; j < output.Height; j++)
					{
						Color pixel = input.GetPixel(i, j);
						// Plain channel average, truncated: R=30, G=61, B=90 gives 181/3 = 60;
						// alpha is kept as it was.
						int luma = (pixel.R + pixel.G + pixel.B) / 3;
						output.SetPixel(i, j, Color.FromArgb(pixel.A, luma, luma, luma));
					}
				}

				using (MemoryStream ms2 = new MemoryStream())
				{
					output.Save(ms2, input.RawFormat);
					result = ms2.ToArray();
				}
			}

			return result;
		}
	}

}
