/*
 * Carries the count of bytes extracted so far and the total byte count.
 */
namespace Prinemex.PCL.Core.Utils
{
    public struct DecompressProgressInformation
    {
        public long BytesExtracted;
        public long TotalBytes;
    }
}
