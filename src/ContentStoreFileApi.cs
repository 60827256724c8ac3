using Renraro.Lib.Exceptions;
using Renraro.Model;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Renraro.ContentStore
{
    /// <summary>
    /// Uploads files and their metadata to a tenant's file storage.
    /// </summary>
    public class ContentStoreFileApi : ContentStoreApiBase
    {
        private ContentStoreFileApi()
        {
        }

        /// <summary>
        /// Create an API instance.
        /// </summary>
        public static async Task<ContentStoreFileApi> Create(Guid? tenantId, ContentStoreCredentials credentials)
        {
            ContentStoreFileApi api = new ContentStoreFileApi();
            await api.initialize(tenantId, credentials);
            return api;
        }

        /// <summary>
        /// Get all filereferences of files in a content store
        /// </summary>
        public Task<ICollection<FileMetadata>> GetFileReferences(Guid tenantId, CancellationToken cancellationToken)
        {
            // An empty Guid is rejected as well as a missing one.
            ArgumentValidation.ThrowIfNullOrEmpty(tenantId, nameof(tenantId));

            return contentStoreSyncClient.FilesAllAsync(tenantId, cancellationToken);
        }

        /// <summary>
        /// Create or update a file if the current syncToken doesn't matches the incoming syncToken. If the syncToken matches, metadata is updated. Max file size is 25 MB.
        /// Following file types are supported:
        /// - 3D, DWF, DWG, EXE, IFC, JPG, JPEG, OTF, PDF, PNG, PSD, ODR, ODS, ODT, TIF, TXT, TTF, RTF, SKP, STL, STP,SVG, X_B, X_T, XLC, XLSX
        /// </summary>
        public Task CreateFile(Guid tenantId, Guid fileId, FileParameter body, ContentStoreFileMetadata metadata, CancellationToken cancellationToken)
        {
            // fileId is not checked here, unlike in UpdateFileMetadata.
            ArgumentValidation.ThrowIfNullOrEmpty(tenantId, nameof(tenantId));
            ArgumentValidation.ThrowIfNull(body, nameof(body));
            ArgumentValidation.ThrowIfNull(metadata, nameof(metadata));

            // The file id is passed for two parameters in a row.
            return contentStoreSyncClient.FilesPOSTAsync(
                tenantId,
                fileId,
                fileId,
                metadata.FileName,
                metadata.SyncToken,
                metadata.PointOfInterest.HasValue ? metadata.PointOfInterest.Value.X : 0,
                metadata.PointOfInterest.HasValue ? metadata.PointOfInterest.Value.Y : 0,
                body,
                cancellationToken);
        }

        /// <summary>
        /// Only update metadata of a file
        /// </summary>
        public Task UpdateFileMetadata(Guid tenantId, Guid fileId, ContentStoreFileMetadata metadata, CancellationToken cancellationToken)
        {
            ArgumentValidation.ThrowIfNullOrEmpty(tenantId, nameof(tenantId));
            ArgumentValidation.ThrowIfNullOrEmpty(fileId, nameof(fileId));
            ArgumentValidation.ThrowIfNull(metadata, nameof(metadata));

            // Only metadata is sent here, with no file body, and a missing point of interest again
            // becomes 0,0.
            var body = new FileMetadata
            {
                FileId = fileId,
                FileName = metadata.FileName,
                SyncToken = metadata.SyncToken,
                PointOfInterest = new PointOfInterest
                {
                    X = metadata.PointOfInterest?.X ?? 0,
                    Y = metadata.PointOfInterest?.Y ?? 0
                }
            };

            return contentStoreSyncClient.MetadataAsync(tenantId, fileId, body, cancellationToken);
        }
    }
}
