/*
 * Data record for one asset history entry; the repository stores these in the asset_history
 * collection of its updates database.
 */
using System;
namespace SyreLia.Storage
{
    public class AssetHistoryDTO
    {
        public string? Id { get; set; }
        public DateTime CreatedTs { get; set; }
        public string? Result { get; set; }
        public string? AssetType { get; set; }
        public string? AssetName { get; set; }
        public string? CardId { get; set; }
        public string? ServerName { get; set; }
    }
}
