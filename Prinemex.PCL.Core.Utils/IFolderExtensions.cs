using System.Threading.Tasks;
using PCLStorage;

namespace Prinemex.PCL.Core.Utils
{
    /// <summary>
    /// Various folder extension helpers
    /// </summary>
    public static class IFolderExtensions
    {
        /// <summary>
        /// Gets the path to the containing folder.
        /// </summary>
        /// <returns>The containing folder path.</returns>
        public static string ContainingFolderPath(this IFolder folder)
        {
            int lastSepIndex = folder.Path.LastIndexOf (PortablePath.DirectorySeparatorChar);
            // A separator at index 0 or no separator returns the path unchanged, so for "/root"
            // the result is "/root", not "/".
            return lastSepIndex > 0 ? folder.Path.Remove (lastSepIndex) : folder.Path;
        }

        /// <summary>
        /// Gets the containing folder.
        /// </summary>
        /// <returns>The containing folder.</returns>
        public static Task<IFolder> ContainingFolder(this IFolder folder)
        {
            return FileSystem.Current.GetFolderFromPathAsync (folder.ContainingFolderPath ());
        }

        /// <summary>
        /// Gets the last path component.
        /// </summary>
        /// <returns>The last path component.</returns>
        /// <param name="folder">The folder.</param>
        public static string LastPathComponent(this IFolder folder)
        {
            return folder.Path.LastPathComponent ();
        }
    }
}
