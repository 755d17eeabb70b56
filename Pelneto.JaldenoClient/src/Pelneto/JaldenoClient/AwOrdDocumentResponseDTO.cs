/*
 * Holds the identifiers, MIME type, file name and path of one retrieved document as read-only
 * values that are set once by the constructor.
 */
namespace Pelneto.JaldenoClient
{
    public class AwOrdDocumentResponseDTO
    {
        public string RepositoryUniqueId { get; }
        public string HomeCommunityId { get; }
        public string DocumentUniqueId { get; }
        public string NewDocumentUniqueId { get; }
        public string NewRepositoryUniqueId { get; }
        public string MimeType { get; }
        public string FileName { get; }
        public string FullPath { get; }

        public AwOrdDocumentResponseDTO(string repositoryUniqueId, string homeCommunityId, string documentUniqueId, string newDocumentUniqueId, string newRepositoryUniqueId, string mimeType, string fileName, string fullPath)
        {
            // The six identifier and MIME properties are never null: a null argument becomes an
            // empty string, so readers can compare or concatenate them without checks.
            RepositoryUniqueId = repositoryUniqueId ?? string.Empty;
            HomeCommunityId = homeCommunityId ?? string.Empty;
            DocumentUniqueId = documentUniqueId ?? string.Empty;
            NewDocumentUniqueId = newDocumentUniqueId ?? string.Empty;
            NewRepositoryUniqueId = newRepositoryUniqueId ?? string.Empty;
            MimeType = mimeType ?? string.Empty;
            // FileName and FullPath are stored exactly as passed and may therefore be null.
            FileName = fileName;
            FullPath = fullPath;
        }
    }
}
