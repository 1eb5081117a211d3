/*
 * Compares DataIds by their segment sequences and hashes them by their joined string. A shared
 * Instance is exposed because the constructor is private.
 */
using Seldavio.Toolbox.Objects;
using System.Linq;

namespace Seldavio.Toolbox
{
    public sealed class DataIdComparer : EqualityComparerBase<DataId>
    {
        #region Constructor
        private DataIdComparer() : base() { }
        #endregion

        #region Methods
        protected override bool AreNonNullEqual(DataId x, DataId y) => x.Path.SequenceEqual(y.Path);
        protected override int GetNonNullHashCode(DataId obj) => obj.GetHashCode();
        #endregion

        #region Statics
        public static DataIdComparer Instance = new DataIdComparer();
        #endregion
    }
}
