/*
 * Shows the logo control and exposes the logo image as bytes loaded from the assembly's embedded
 * resources.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Seldavio.Toolbox.Binary;

namespace Seldavio
{
    public partial class SeldavioLogo : UserControl
    {

        public SeldavioLogo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loaded once, on first use, from the first manifest resource whose name ends with
        /// cedoclogo.png, ignoring case. It yields an empty array when no resource matches, so
        /// callers must handle zero length.
        /// </summary>
        private static readonly System.Lazy<byte[]> logoBytes = new System.Lazy<byte[]>(() =>
        {
            var asm = typeof(SeldavioLogo).Assembly;
            var name = asm.GetManifestResourceNames().Where(x => x.EndsWith("cedoclogo.png", StringComparison.OrdinalIgnoreCase))
                .FirstOrDefault();
            if (name != null)
            {
                var stream = asm.GetManifestResourceStream(name);
                return BinaryUtil.ReadAllBytes(stream);
            }
            else
            {
                return new byte[0];
            }
        });

        public static byte[] GetLogoImage()
        {
            return logoBytes.Value;
        }
    }
}
