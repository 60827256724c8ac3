using System.Drawing;

namespace Renraro.Model
{
    /// <summary>
    /// Metadata sent with a file.
    /// </summary>
    public class ContentStoreFileMetadata
    {
        /// <summary>
        /// Name of the file.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Token of the file's version.
        /// </summary>
        public string SyncToken { get; set; }

        /// <summary>
        /// Point of interest in an image; none is sent as 0,0.
        /// </summary>
        public PointF? PointOfInterest { get; set; }
    }
}
