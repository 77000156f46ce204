using System.IO;
using System.Threading.Tasks;
using PCLStorage;

namespace Prinemex.PCL.Core.Utils
{
    /// <summary>
    /// Various file extension helpers
    /// </summary>
    public static class IFileExtensions
    {
        /// <summary>
        /// Gets the path to the containing folder.
        /// </summary>
        /// <returns>The containing folder path.</returns>
        public static string ContainingFolderPath(this IFile file)
        {
            // If the path has no separator, LastIndexOf returns -1 and Remove throws.
            return file.Path.Remove (file.Path.LastIndexOf (PortablePath.DirectorySeparatorChar));
        }

        /// <summary>
        /// Gets the containing folder.
        /// </summary>
        /// <returns>The containing folder.</returns>
        public static Task<IFolder> ContainingFolder(this IFile file)
        {
            // The returned task resolves through the shared file system; the path is not checked
            // before the lookup.
            return FileSystem.Current.GetFolderFromPathAsync (file.ContainingFolderPath ());
        }

        /// <summary>
        /// Gets the last path component.
        /// </summary>
        /// <returns>The last path component.</returns>
        /// <param name="file">File.</param>
        public static string LastPathComponent(this IFile file)
        {
            return file.Path.LastPathComponent ();
        }

        /// <summary>
        /// Gets the line count of a TEXT file.
        /// </summary>
        /// <returns>The line count.</returns>
        /// <param name="file">File.</param>
        public static async Task<int> LineCount(this IFile file)
        {
            // The reader uses its default encoding; disposing it also closes the stream that was
            // opened.
            using (var reader = new StreamReader(await file.OpenAsync(PCLStorage.FileAccess.Read))) {
                int count = 0;
                // A file with a final line break is not counted one line higher, e.g. "a\nb\n"
                // gives 2 lines.
                while (reader.ReadLine () != null) {
                    count++;
                }

                return count;
            }
        }
    }
}
