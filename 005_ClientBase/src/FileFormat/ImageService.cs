/*
 * Removes an image view from a collection and deletes its immutable data when no data value still
 * uses it. Each call asks the injected delegate for a fresh snapshot of all data values and keys
 * it by id string. Values that hold the image's data id are grouped by their parent path and
 * checked for use, and only then is the image data removed from the manager.
 */
#region Using Directives

using Seldavio.Data.Contract;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox;
using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace Seldavio.Document.Model.FileFormat
{
  public class ImageService : IImageService
  {
    #region Private Fields

    private Func<IReadOnlyList<DataValue>> allDataValues;

    private IImmutableDataManager immutableDataManager;

    #endregion

    #region Constructor

    public ImageService(Func<IReadOnlyList<DataValue>> allDataValues, IImmutableDataManager immutableDataManager)
    {
      this.allDataValues = allDataValues;
      this.immutableDataManager = immutableDataManager;
    }

    #endregion

    #region Public Methods

    public OperationResult<ZenonEmpty> RemoveImage(IImageView image, IObservableCollection<IImageView> images)
    {
      // An image that is not in the collection counts as success, and nothing is changed.
      if (!((ICollection<IImageView>)images).Contains(image))
      {
        return OperationResultExtensions.AsSuccess(ZenonEmpty.Empty);
      }

      ((ICollection<IImageView>)images).Remove(image);

      // ToDictionary throws on duplicate keys, so the id strings in the snapshot must be unique.
      var dataLookup = this.allDataValues().ToDictionary(x => x.Id.ToString());

      var usages = dataLookup
        .Where(x => x.Value.Value is ImmutableDataId imageId && imageId == image.DataId)
        .Select(x =>
        {
          // The parent is the path without its last segment; for example, a three-segment path
          // gives the first two segments.
          var parentId = DataId.Create(x.Value.Id.Path.Take(x.Value.Id.Path.Count - 1).ToArray());

          if (string.Equals(parentId.ToString(), "LogoImage"))
          {
            dataLookup.TryGetValue(x.Value.Id.ToString(), out var logoValue);
            return (Parent: parentId, Value: (object)x.Value.Value, InUse: !ReferenceEquals(logoValue.Value, ImmutableDataId.Empty));
          }

          dataLookup.TryGetValue(parentId.ToString() + "#", out var indexValue);
          // Other parents count as in use unless their sibling entry, keyed by the parent id plus
          // "#", holds exactly the string Index=[-1].
          return (Parent: parentId, Value: (object)x.Value.Value, InUse: !Equals(indexValue.Value, "Index=[-1]"));
        })
        .ToArray();

      // All is true for an empty array, so an image that no value references is also removed from
      // the manager.
      if (usages.All(y => !y.InUse))
      {
        this.immutableDataManager.Remove(image.DataId);
      }

      return OperationResultExtensions.AsSuccess(ZenonEmpty.Empty);
    }

    #endregion
  }
}
