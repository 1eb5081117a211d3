/*
 * A PrintImage counts as empty when it is null or its id is null or empty.
 */
namespace Seldavio.Services.Printing.Common
{
    public static class PrintImageExtensions
    {
        public static bool IsNullOrEmpty(this PrintImage image)
        {
            return string.IsNullOrEmpty(image?.ImageId);
        }
    }
}
