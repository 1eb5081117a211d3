/*
 * Indexes print image bytes by image id once at construction, so each later lookup is a dictionary
 * read.
 */
using Seldavio.Services.Printing.Common;
using Seldavio.Toolbox.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Seldavio.Printing.DevExpressPdf
{
  public sealed class ImageLookup
  {
    private readonly Dictionary<string, byte[]> dataById;

    public ImageLookup(
      IReadOnlyList<PrintImageData> imageData
      )
    {
      // ToDictionary throws if two entries share an Id.
      dataById = imageData.EnsureList().ToDictionary(x => x.Id, x => x.Data);
    }

    public bool TryGetData(string imageId, out byte[] data)
    {
      return dataById.TryGetValue(imageId, out data);
    }
  }
}
