namespace Dratelio.KWL.Core.IoC
{
    /// <summary>
    /// Upload progress information. Structure wich can be passed to event handlers
    /// </summary>
    public struct UploadProgressInformation
    {
        /// <summary>
        /// Both counts are in bytes.
        /// </summary>
        public long BytesUploaded;
        public long ContentLength;     
    }
}
